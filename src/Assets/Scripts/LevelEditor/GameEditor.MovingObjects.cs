/*
 * Draws two immediate-mode GUI window bodies for a level editor: one that sets up coloured moving
 * objects entering from the top or bottom of the board, and one that picks one of three bosses.
 * Both are redrawn on every GUI pass, and each widget writes its result straight back into
 * GameEditor fields, so these fields are the only state that lasts between frames. Leaving a
 * window is done by setting and clearing screen flags such as movingObjectScreen, extraScreen,
 * attackScreen and objectiveScreen. The three per-boss windows pass the numbers 1 to 3 to
 * BossWindow.
 */
using UnityEngine;
public partial class GameEditor : MonoBehaviour
{
	#region ObjectsMovinginBoard
	/// <summary>
	/// windowID is unused. The pattern `field = GUI.Toggle(...)` inside an if both saves the new
	/// toggle state and gates the nested controls, so a row's fields are only drawn while its box
	/// is ticked.
	/// </summary>
	void MovingObjectWindow (int windowID)
	{

	
		if (MovingObjFromTop=GUI.Toggle (new Rect (5f,5f,150f,20f), MovingObjFromTop, "MovingObjectFromTop")) {
			// The viewport is 240x150 over 580x170 content, so the user must scroll sideways to
			// reach the AddMove field at x 450 to 475. scrollPosition is kept in a field so the
			// offset survives to the next frame.
			scrollPosition = GUI.BeginScrollView (new Rect (0,30,240,150), scrollPosition, new Rect(0,0,580,170));
			// With a 21-pixel row step the seven rows start at y 0, 21, 42, 63, 84, 105 and 126.
			// The last one ends at 146, inside the 170-pixel content height.
			int yPos = 0, lineHeight = 21;
			// Icons go in a column at x 95, between the toggles (x 0 to 95) and the Count label (x
			// 120). Resources.Load runs again on every GUI pass.
			GUI.DrawTexture(new Rect(95,yPos,20,20),Resources.Load("ImagesForCreator/robot1", typeof(Texture2D)) as Texture2D);yPos+=lineHeight;
			GUI.DrawTexture(new Rect(95,yPos,20,20),Resources.Load("ImagesForCreator/robot2", typeof(Texture2D)) as Texture2D);yPos+=lineHeight;
			GUI.DrawTexture(new Rect(95,yPos,20,20),Resources.Load("ImagesForCreator/robot3", typeof(Texture2D)) as Texture2D);yPos+=lineHeight;
			GUI.DrawTexture(new Rect(95,yPos,20,20),Resources.Load("ImagesForCreator/robot4", typeof(Texture2D)) as Texture2D);yPos+=lineHeight;
			GUI.DrawTexture(new Rect(95,yPos,20,20),Resources.Load("ImagesForCreator/robot5", typeof(Texture2D)) as Texture2D);yPos+=lineHeight;
			GUI.DrawTexture(new Rect(95,yPos,20,20),Resources.Load("ImagesForCreator/robot6", typeof(Texture2D)) as Texture2D);yPos+=lineHeight;
			GUI.DrawTexture(new Rect(95,yPos,20,20),Resources.Load("ImagesForCreator/robot7", typeof(Texture2D)) as Texture2D);
			
			// yPos is reset so that each colour toggle lines up with the robot icon drawn in the
			// same row above.
			yPos=0;
			// Indexes 0 to 6 pair with the seven colour labels, so each top-side array must hold
			// at least seven entries. Count and AddMove accept at most 3 characters and Interval
			// at most 99, and all of them are kept as raw strings, not parsed here.
			if (topMovingObj[0]=GUI.Toggle (new Rect (0,yPos,95,20), topMovingObj[0], "Blue")) {
				GUI.Label(new Rect(120,yPos,50,20),"Count");
				topMovingObjCount[0]=GUI.TextField (new Rect(160,yPos,25,20), topMovingObjCount[0],3);
				GUI.Label(new Rect(200,yPos,60,20),"Interval");
				topMovingObjInterval[0]=GUI.TextField (new Rect(250,yPos,125,20), topMovingObjInterval[0],99);
				GUI.Label(new Rect(390,yPos,60,20),"AddMove");
				topMovingObjAddMove[0]=GUI.TextField (new Rect(450,yPos,25,20), topMovingObjAddMove[0],3);
			}yPos+=lineHeight;
			if (topMovingObj[1]=GUI.Toggle (new Rect (0,yPos,95,20), topMovingObj[1], "Orange")) {
				GUI.Label(new Rect(120,yPos,50,20),"Count");
				topMovingObjCount[1]=GUI.TextField (new Rect(160,yPos,25,20), topMovingObjCount[1],3);
				GUI.Label(new Rect(200,yPos,60,20),"Interval");
				topMovingObjInterval[1]=GUI.TextField (new Rect(250,yPos,125,20), topMovingObjInterval[1],99);
				GUI.Label(new Rect(390,yPos,60,20),"AddMove");
				topMovingObjAddMove[1]=GUI.TextField (new Rect(450,yPos,25,20), topMovingObjAddMove[1],3);
			}yPos+=lineHeight;
			if (topMovingObj[2]=GUI.Toggle (new Rect (0,yPos,95,20), topMovingObj[2], "Purple")) {
				GUI.Label(new Rect(120,yPos,50,20),"Count");
				topMovingObjCount[2]=GUI.TextField (new Rect(160,yPos,25,20), topMovingObjCount[2],3);
				GUI.Label(new Rect(200,yPos,60,20),"Interval");
				topMovingObjInterval[2]=GUI.TextField (new Rect(250,yPos,125,20), topMovingObjInterval[2],99);
				GUI.Label(new Rect(390,yPos,60,20),"AddMove");
				topMovingObjAddMove[2]=GUI.TextField (new Rect(450,yPos,25,20), topMovingObjAddMove[2],3);
			}yPos+=lineHeight;
			if (topMovingObj[3]=GUI.Toggle (new Rect (0,yPos,95,20), topMovingObj[3], "Yellow")) {
				GUI.Label(new Rect(120,yPos,50,20),"Count");
				topMovingObjCount[3]=GUI.TextField (new Rect(160,yPos,25,20), topMovingObjCount[3],3);
				GUI.Label(new Rect(200,yPos,60,20),"Interval");
				topMovingObjInterval[3]=GUI.TextField (new Rect(250,yPos,125,20), topMovingObjInterval[3],99);
				GUI.Label(new Rect(390,yPos,60,20),"AddMove");
				topMovingObjAddMove[3]=GUI.TextField (new Rect(450,yPos,25,20), topMovingObjAddMove[3],3);
			}yPos+=lineHeight;
			if (topMovingObj[4]=GUI.Toggle (new Rect (0,yPos,95,20), topMovingObj[4], "Green")) {
				GUI.Label(new Rect(120,yPos,50,20),"Count");
				topMovingObjCount[4]=GUI.TextField (new Rect(160,yPos,25,20), topMovingObjCount[4],3);
				GUI.Label(new Rect(200,yPos,60,20),"Interval");
				topMovingObjInterval[4]=GUI.TextField (new Rect(250,yPos,125,20), topMovingObjInterval[4],99);
				GUI.Label(new Rect(390,yPos,60,20),"AddMove");
				topMovingObjAddMove[4]=GUI.TextField (new Rect(450,yPos,25,20), topMovingObjAddMove[4],3);
			}yPos+=lineHeight;
			if (topMovingObj[5]=GUI.Toggle (new Rect (0,yPos,95,20), topMovingObj[5], "Red")) {
				GUI.Label(new Rect(120,yPos,50,20),"Count");
				topMovingObjCount[5]=GUI.TextField (new Rect(160,yPos,25,20), topMovingObjCount[5],3);
				GUI.Label(new Rect(200,yPos,60,20),"Interval");
				topMovingObjInterval[5]=GUI.TextField (new Rect(250,yPos,125,20), topMovingObjInterval[5],99);
				GUI.Label(new Rect(390,yPos,60,20),"AddMove");
				topMovingObjAddMove[5]=GUI.TextField (new Rect(450,yPos,25,20), topMovingObjAddMove[5],3);
			}yPos+=lineHeight;
			if (topMovingObj[6]=GUI.Toggle (new Rect (0,yPos,95,20), topMovingObj[6], "Pink")) {
				GUI.Label(new Rect(120,yPos,50,20),"Count");
				topMovingObjCount[6]=GUI.TextField (new Rect(160,yPos,25,20), topMovingObjCount[6],3);
				GUI.Label(new Rect(200,yPos,60,20),"Interval");
				topMovingObjInterval[6]=GUI.TextField (new Rect(250,yPos,125,20), topMovingObjInterval[6],99);
				GUI.Label(new Rect(390,yPos,60,20),"AddMove");
				topMovingObjAddMove[6]=GUI.TextField (new Rect(450,yPos,25,20), topMovingObjAddMove[6],3);
			}
	
			// EndScrollView stays inside the same branch as BeginScrollView. Moving it outside
			// would leave an unmatched End call whenever the section toggle is off.
			GUI.EndScrollView ();
		}
	
		// Mirrors the top section, shifted right by 240 pixels and reading the bottom-side arrays.
		// It has its own scrollPosition2, so the two panes scroll independently.
		if (MovingObjFromBottom=GUI.Toggle (new Rect (245f,5f,170f,20f), MovingObjFromBottom, "MovingObjectFromBottom")) {
			scrollPosition2 = GUI.BeginScrollView (new Rect (240,30,240,150), scrollPosition2, new Rect(0,0,580,170));
			int yPos = 0, lineHeight = 21;
			GUI.DrawTexture(new Rect(95,yPos,20,20),Resources.Load("ImagesForCreator/robot1", typeof(Texture2D)) as Texture2D);yPos+=lineHeight;
			GUI.DrawTexture(new Rect(95,yPos,20,20),Resources.Load("ImagesForCreator/robot2", typeof(Texture2D)) as Texture2D);yPos+=lineHeight;
			GUI.DrawTexture(new Rect(95,yPos,20,20),Resources.Load("ImagesForCreator/robot3", typeof(Texture2D)) as Texture2D);yPos+=lineHeight;
			GUI.DrawTexture(new Rect(95,yPos,20,20),Resources.Load("ImagesForCreator/robot4", typeof(Texture2D)) as Texture2D);yPos+=lineHeight;
			GUI.DrawTexture(new Rect(95,yPos,20,20),Resources.Load("ImagesForCreator/robot5", typeof(Texture2D)) as Texture2D);yPos+=lineHeight;
			GUI.DrawTexture(new Rect(95,yPos,20,20),Resources.Load("ImagesForCreator/robot6", typeof(Texture2D)) as Texture2D);yPos+=lineHeight;
			GUI.DrawTexture(new Rect(95,yPos,20,20),Resources.Load("ImagesForCreator/robot7", typeof(Texture2D)) as Texture2D);
	
			// Same reset as in the top pane: the bottom toggles reuse the y positions of the icons
			// just drawn.
			yPos=0;
			// Bottom-side arrays are indexed 0 to 6 by the same colour order as the top side.
			if (bottomMovingObj[0]=GUI.Toggle (new Rect (0,yPos,95,20), bottomMovingObj[0], "Blue")) {
				GUI.Label(new Rect(120,yPos,50,20),"Count");
				bottomMovingObjCount[0]=GUI.TextField (new Rect(160,yPos,25,20), bottomMovingObjCount[0],3);
				GUI.Label(new Rect(200,yPos,60,20),"Interval");
				bottomMovingObjInterval[0]=GUI.TextField (new Rect(250,yPos,125,20), bottomMovingObjInterval[0],99);
				GUI.Label(new Rect(390,yPos,60,20),"AddMove");
				bottomMovingObjAddMove[0]=GUI.TextField (new Rect(450,yPos,25,20), bottomMovingObjAddMove[0],3);
			}yPos+=lineHeight;
			if (bottomMovingObj[1]=GUI.Toggle (new Rect (0,yPos,95,20), bottomMovingObj[1], "Orange")) {
				GUI.Label(new Rect(120,yPos,50,20),"Count");
				bottomMovingObjCount[1]=GUI.TextField (new Rect(160,yPos,25,20), bottomMovingObjCount[1],3);
				GUI.Label(new Rect(200,yPos,60,20),"Interval");
				bottomMovingObjInterval[1]=GUI.TextField (new Rect(250,yPos,125,20), bottomMovingObjInterval[1],99);
				GUI.Label(new Rect(390,yPos,60,20),"AddMove");
				bottomMovingObjAddMove[1]=GUI.TextField (new Rect(450,yPos,25,20), bottomMovingObjAddMove[1],3);
			}yPos+=lineHeight;
			if (bottomMovingObj[2]=GUI.Toggle (new Rect (0,yPos,95,20), bottomMovingObj[2], "Purple")) {
				GUI.Label(new Rect(120,yPos,50,20),"Count");
				bottomMovingObjCount[2]=GUI.TextField (new Rect(160,yPos,25,20), bottomMovingObjCount[2],3);
				GUI.Label(new Rect(200,yPos,60,20),"Interval");
				bottomMovingObjInterval[2]=GUI.TextField (new Rect(250,yPos,125,20), bottomMovingObjInterval[2],99);
				GUI.Label(new Rect(390,yPos,60,20),"AddMove");
				bottomMovingObjAddMove[2]=GUI.TextField (new Rect(450,yPos,25,20), bottomMovingObjAddMove[2],3);
			}yPos+=lineHeight;
			if (bottomMovingObj[3]=GUI.Toggle (new Rect (0,yPos,95,20), bottomMovingObj[3], "Yellow")) {
				GUI.Label(new Rect(120,yPos,50,20),"Count");
				bottomMovingObjCount[3]=GUI.TextField (new Rect(160,yPos,25,20), bottomMovingObjCount[3],3);
				GUI.Label(new Rect(200,yPos,60,20),"Interval");
				bottomMovingObjInterval[3]=GUI.TextField (new Rect(250,yPos,125,20), bottomMovingObjInterval[3],99);
				GUI.Label(new Rect(390,yPos,60,20),"AddMove");
				bottomMovingObjAddMove[3]=GUI.TextField (new Rect(450,yPos,25,20), bottomMovingObjAddMove[3],3);
			}yPos+=lineHeight;
			if (bottomMovingObj[4]=GUI.Toggle (new Rect (0,yPos,95,20), bottomMovingObj[4], "Green")) {
				GUI.Label(new Rect(120,yPos,50,20),"Count");
				bottomMovingObjCount[4]=GUI.TextField (new Rect(160,yPos,25,20), bottomMovingObjCount[4],3);
				GUI.Label(new Rect(200,yPos,60,20),"Interval");
				bottomMovingObjInterval[4]=GUI.TextField (new Rect(250,yPos,125,20), bottomMovingObjInterval[4],99);
				GUI.Label(new Rect(390,yPos,60,20),"AddMove");
				bottomMovingObjAddMove[4]=GUI.TextField (new Rect(450,yPos,25,20), bottomMovingObjAddMove[4],3);
			}yPos+=lineHeight;
			if (bottomMovingObj[5]=GUI.Toggle (new Rect (0,yPos,95,20), bottomMovingObj[5], "Red")) {
				GUI.Label(new Rect(120,yPos,50,20),"Count");
				bottomMovingObjCount[5]=GUI.TextField (new Rect(160,yPos,25,20), bottomMovingObjCount[5],3);
				GUI.Label(new Rect(200,yPos,60,20),"Interval");
				bottomMovingObjInterval[5]=GUI.TextField (new Rect(250,yPos,125,20), bottomMovingObjInterval[5],99);
				GUI.Label(new Rect(390,yPos,60,20),"AddMove");
				bottomMovingObjAddMove[5]=GUI.TextField (new Rect(450,yPos,25,20), bottomMovingObjAddMove[5],3);
			}yPos+=lineHeight;
			if (bottomMovingObj[6]=GUI.Toggle (new Rect (0,yPos,95,20), bottomMovingObj[6], "Pink")) {
				GUI.Label(new Rect(120,yPos,50,20),"Count");
				bottomMovingObjCount[6]=GUI.TextField (new Rect(160,yPos,25,20), bottomMovingObjCount[6],3);
				GUI.Label(new Rect(200,yPos,60,20),"Interval");
				bottomMovingObjInterval[6]=GUI.TextField (new Rect(250,yPos,125,20), bottomMovingObjInterval[6],99);
				GUI.Label(new Rect(390,yPos,60,20),"AddMove");
				bottomMovingObjAddMove[6]=GUI.TextField (new Rect(450,yPos,25,20), bottomMovingObjAddMove[6],3);
			}
	
			GUI.EndScrollView ();
		}
		// The entry and exit column fields are drawn whatever the section toggles say, and each
		// accepts up to 99 characters of free text.
		GUI.Label(new Rect(10,180,110,20),"Top Entry Col");
		movingObjTopEntryCol= GUI.TextField(new Rect(10,200,110,20), movingObjTopEntryCol,99);
		GUI.Label(new Rect(250,180,110,20),"Bottom Entry Col");
		movingObjBottomEntryCol= GUI.TextField(new Rect(250,200,170,20), movingObjBottomEntryCol,99);
		GUI.Label(new Rect(10,220,120,20),"Exit At Bottom");
		movingObjBottomExitCol = GUI.TextField (new Rect(10,240,170,20), movingObjBottomExitCol,99);
		GUI.Label(new Rect(250,220,110,20),"Exit At Top");
		movingObjTopExitCol = GUI.TextField (new Rect(250,240,170,20), movingObjTopExitCol,99);

		// The Ids field is drawn and editable only while this toggle is on, but its text is kept
		// when the toggle goes off.
		if (onBoardReverse=GUI.Toggle (new Rect (5f,270f,150f,20f), onBoardReverse, "On Board Moving Up")) {
			GUI.Label(new Rect(15,290,50,20),"Ids");
			onBoardReverseIds= GUI.TextField(new Rect(45,290,170,20), onBoardReverseIds,99);
		}
		// Reset clears the three section toggles and the four column strings. The per-colour
		// toggles, counts, intervals, AddMove values and onBoardReverseIds keep their values, so
		// ticking a section again shows its earlier rows.
		if (GUI.Button(new Rect(300f, 290f, 80f, 20f), "Reset"))
		{
			MovingObjFromTop=MovingObjFromBottom=onBoardReverse=false;
			movingObjTopExitCol=movingObjBottomExitCol=(string.Empty);
			movingObjTopEntryCol=movingObjBottomEntryCol=(string.Empty);
		}
		if (GUI.Button(new Rect(390f, 290f, 80f, 20f), "Menu"))
		{
			// Menu switches flags only: movingObjectScreen goes off and extraScreen goes on, and
			// every entered value is kept.
			movingObjectScreen=false;
			extraScreen=true;
		}
	}
	#endregion


	#region BossScreen
	/// <summary>
	/// The three boss toggles behave as a single choice, because a ticked one clears the other two.
	/// For example, with boss1 on, a click on Boss2 first sets boss2 to false in the boss1 branch.
	/// The boss2 toggle then flips that false to true, and its branch clears boss1, so after one
	/// pass only boss2 is on.
	/// </summary>
	void BossSelectWindow(int windowID)
	{
		if (boss1=GUI.Toggle (new Rect (5f,5f,50f,20f), boss1, "Boss1")) {
			boss2=false;
			boss3=false;
			// The button opens this boss's detail screen and turns off attackScreen. The health
			// field at x 70 sits between the toggle and the button and accepts up to 3 characters.
			if (GUI.Button(new Rect(130f, 5f, 170f, 20f), "Boss1"))
			{
				boss1Screen=true;
				attackScreen=false;
			}
			// Health is drawn after the button, so it is still shown in the same pass as the
			// click.
			boss1HealthCount=GUI.TextField (new Rect(70f,5f,50f,20f), boss1HealthCount,3);

		}
		if (boss2=GUI.Toggle (new Rect (5f,30f,50f,20f), boss2, "Boss2")) {
			boss1=false;
			boss3=false;
			if (GUI.Button(new Rect(130f, 30f, 170f, 20f), "Boss2"))
			{
				boss2Screen=true;
				attackScreen=false;
			}
			boss2HealthCount=GUI.TextField (new Rect(70f,30f,50f,20f), boss2HealthCount,3);

		}
		if (boss3=GUI.Toggle (new Rect (5f,55f,50f,20f), boss3, "Boss3")) {
			boss1=false;
			boss2=false;
			if (GUI.Button(new Rect(130f, 55f, 170f, 20f), "Boss3"))
			{
				boss3Screen=true;
				attackScreen=false;
			}
			boss3HealthCount=GUI.TextField (new Rect(70f,55f,50f,20f), boss3HealthCount,3);

		}
		// Back turns attackScreen and princessScreen off and objectiveScreen on. The boss choice
		// and health strings stay as they were.
		if (GUI.Button(new Rect(340f, 285, 80f, 20f), "Back"))
		{
			attackScreen=false;
			objectiveScreen=true;
			princessScreen=false;
		}
	}
	/// <summary>
	/// The three wrappers ignore windowID and differ only in the constant they pass. This lets each
	/// boss get its own callback with the single int parameter that Unity's GUI.WindowFunction
	/// expects.
	/// </summary>
	void Boss1Window(int windowID)
	{
		BossWindow(1);
	}
	void Boss2Window(int windowID)
	{
		BossWindow(2);
	}
	void Boss3Window(int windowID)
	{
		BossWindow(3);
	}
	#endregion
}
