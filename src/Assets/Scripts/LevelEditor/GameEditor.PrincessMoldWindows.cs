/*
 * Draws three immediate-mode GUI window bodies for the level editor: bird placement, a menu of
 * extra screens, and a table of mold candy IDs. Each window callback reads and writes shared
 * editor fields on every GUI pass. Screens switch by setting the target screen flag true and the
 * current one false. The bird window keeps an inner scene grid only while its toggle is on, and
 * rebuilds that grid when the shown board changes. It shares the field y as a running row position
 * with the mold window, and both reset it to 40 after use.
 */
using System.Collections.Generic;

using UnityEngine;
using System;

public partial class GameEditor : MonoBehaviour
{
	void princessWindow(int	windowID)
	{

		// The assignment inside the condition stores the toggle result on every pass, and turning
		// it off takes the else branch, which tears the grid down.
		if (princess = GUI.Toggle (new Rect (5f, 2f, 70, 20f), princess, "Bird"))
		{

			GUI.Label (new Rect (10, 25f, 30f, 20f), "Row");
			GUI.Label (new Rect(45f, 25f, 30f, 20f), "Col");

			
			// Rows are laid out from the shared y, which is reset to 40 below, matching the
			// content rect's top of 40; the 350-high content inside a 120-high view needs
			// scrolling after about six rows.
			birdSCrollPosition = GUI.BeginScrollView(new Rect(0, 45f, 200f, 120f), birdSCrollPosition, new Rect(10f, 40f, 200f, 350f), GUIStyle.none, GUI.skin.verticalScrollbar);


			for (int i = 0; i < totalAvailablePrincess; ++i) {
				
				// Each field is capped at 2 characters, so row and column entries hold at most two
				// digits.
				princessX[i] = GUI.TextField (new Rect (20f, y, 20f, 20f), princessX[i], 2);
				princessY[i] = GUI.TextField (new Rect (55f, y, 20f, 20f), princessY[i], 2);
	
				flipShape[i] = GUI.Toggle (new Rect (80f, y, 40f, 20f), flipShape[i], "Flip");

				GUI.Label (new Rect (130f, y, 60f, 20f), "Shape");

				// The chained assignment writes the same Shape text into both princessRow and
				// princessCol, so the two lists hold equal values for every bird drawn here.
				princessRow[i] = princessCol[i] = GUI.TextField (new Rect (170f, y, 20f, 20f), princessRow[i], 2);

				y = y + 20;
			}


			GUI.EndScrollView ();

			//Row
			GUI.Label (new Rect (210f, 45f, 250f, 20f), "For Row ID");

			// Each board spans 9 row IDs, so the labels read B_1 : 0 - 8, B_2 : 9 - 17, B_3 : 18 -
			// 26.
			int rowY = 60;
			int start = 0;
			int end = 8;

			for (int i = 1; i <= MultiBoardValue; ++i) {
				
				GUI.Label (new Rect (205f, rowY, 250f, 20f), "B_" + i + " : " + start + " - " + end);

				start = start + 9;
				end = end + 9;
				rowY = rowY + 15;
			}

			// Without this reset, y would keep growing across passes and the rows would drift out
			// of the scroll view.
			this.y = 40;

			fillPrincess = GUI.Toggle (new Rect (80f, -3f, 80f, 15f), fillPrincess, "Fill Space");

			isPrincessObj = GUI.Toggle (new Rect (80f, 12f, 80f, 15f), isPrincessObj, "Objective");

			doubleLayerPrincess = GUI.Toggle (new Rect (80f, 28f, 100f, 15f), doubleLayerPrincess, "Double Layer");


			// The gridGenerated flag makes GenerateInnerGrid run once per toggle-on rather than on
			// every pass.
			if (!gridGenerated) {

				gridGenerated = true;
				GenerateInnerGrid (currentDisplayBirdWindow);
			}

			if(GUI.Button(new Rect(210f,25f,50f,15f), "check"))
			{
				// Clears the bird visuals for the current board, then replays them through a
				// coroutine.
				resetVisualBird (currentDisplayBirdWindow);

				if(princess)
					StartCoroutine(setBirdVisually(currentDisplayBirdWindow));
			}

		} else {
			if (gridGenerated) {
				gridGenerated = false;
				ClearInnerGrid ();
			}
		}

		
		// Back also clears the grid, redraws board 0's visuals and sets both board counters to 1,
		// so the next visit starts on the first board.
		if (GUI.Button (new Rect (210, 2f, 50, 15f), "Back"))
		{
			objectiveScreen = true;
			princessScreen = false;

			if (gridGenerated) {
				gridGenerated = false;
				ClearInnerGrid ();
			}

			resetVisualBird (0);

			if (princess)
				StartCoroutine (setBirdVisually (0));

			currentDisplayBirdWindow = 1;
			birdLastWindow = 1;

		}

		if (MultiboardEnabled && MultiBoardValue > 1) {

			if (GUI.Button (new Rect (10f, 175f, 40f, 20f), "Pre")) {

				currentDisplayBirdWindow -= 1;
				// Clamps the board to at least 1, then relabels the grid rows R0 to R8 with
				// absolute IDs. For example, board 2 shows 9 to 17.
				currentDisplayBirdWindow = (currentDisplayBirdWindow <= 1) ? 1 : currentDisplayBirdWindow;

				for (int i = 0; i < 9; ++i)
					InnerGridID.transform.Find ("R" + i).GetComponent<TextMesh> ().text = (i + ((currentDisplayBirdWindow - 1) * 9)).ToString ();
			}

			if (GUI.Button (new Rect (130f, 175f, 40f, 20f), "Next")) {

				currentDisplayBirdWindow += 1;
				// Clamps the board to at most MultiBoardValue before relabelling.
				currentDisplayBirdWindow = (currentDisplayBirdWindow >= MultiBoardValue) ? MultiBoardValue : currentDisplayBirdWindow;

				for (int i = 0; i < 9; ++i)
					InnerGridID.transform.Find ("R" + i).GetComponent<TextMesh> ().text = (i + ((currentDisplayBirdWindow - 1) * 9)).ToString ();
			}

			GUIStyle fieldStyle = new GUIStyle (GUI.skin.textField);
			fieldStyle.normal.textColor = Color.red;

			// The returned text is discarded, so this red field only displays the board number and
			// cannot change it.
			GUI.TextField (new Rect (80f, 175f, 20f, 20f), currentDisplayBirdWindow.ToString (), 3, fieldStyle);

			// Comparing with birdLastWindow rebuilds the grid once per board change, not on every
			// pass.
			if (birdLastWindow != currentDisplayBirdWindow) {
				OnBirdBoardChange ();
				birdLastWindow = currentDisplayBirdWindow;
			}
		}

		BirdSelectionWindow = GUI.BeginScrollView (new Rect (0, 230f, 500f, 90f), BirdSelectionWindow, new Rect (0f, 0f, 1200f, 90f));



		// Only the eleven listed indices out of 22 are drawn, using the sizes set above or the 80
		// by 70 default. Each drawn image advances xPos by 100, so they span 1100 of the 1200-wide
		// content.
		for (int i = 1; i <= 22; ++i) {

			int width = 80;
			int height = 70;

			if (i == 1 || i == 11 || i == 21) {
				width = 48;
				height = 48;
			} else if (i == 2 || i == 3 || i == 15 || i == 20 || i == 22) {
				width = 64;
				height = 64;
			} else if (i == 4) {
				width = 64;
				height = 24;
			} else if (i == 7) {
				width = 48;
				height = 64;
			} else if (i == 6) {
				width = 64;
				height = 32;
			}

			//skips => 5 8 9 10 12 13 14 16 17 18 19
			if (i == 1 || i == 2 || i == 3 || i == 4 || i == 6 || i == 7 || i == 11 || i == 15 || i == 20 || i == 21 || i == 22) {
				GUI.DrawTexture (new Rect (xPos, 10, width, height), Resources.Load ("ImagesForCreator/BirdImages/bird_" + i, typeof(Texture2D)) as Texture2D);

				GUI.Label (new Rect (xPos + 15, -5f, 150, 20f), i.ToString ());

				xPos = xPos + 100;
			}
		}
		// Resetting xPos lets the next pass start the strip at the left edge again.
		xPos = 0;

		GUI.EndScrollView ();
	}

	/// <summary>
	/// Hides InnerGridID and destroys the container's children before generating the grid for
	/// currentDisplayBirdWindow; Unity's Destroy takes effect at the end of the frame.
	/// </summary>
	void OnBirdBoardChange() {

		InnerGridID.SetActive (false);
	
		foreach (Transform child in InnerGridContainer.transform) {
			GameObject.Destroy (child.gameObject);
		}

		GenerateInnerGrid (currentDisplayBirdWindow);
		
	}

	/// <summary>
	/// Sticks and Mold shift the scroll views and containers left and push idsTxt along z. Back
	/// puts them back to zero and restores layer, objectRoot and SelectedObjectText.
	/// </summary>
	void extraWindow(int	windowID)
	{


		if (GUI.Button (new Rect (5f, 5f, 80f, 20f), "Sticks"))
		{
			stickScreen = true;
			extraScreen = false;

			blockScroll.transform.localPosition = new Vector3 (10f, 0f, 0f);
			candyScroll.transform.localPosition = new Vector3 (10f, 0f, 0f);

			BlockContainer.transform.localPosition = new Vector3 (-50f, 0f, 0f);
			CandyContainer.transform.localPosition = new Vector3 (-50f, 0f, 0f);
			ExtraContainer.transform.localPosition = new Vector3 (-50f, 0f, 0f);

			idsTxt.transform.localPosition = new Vector3 (0f, 0f, 35f);



		}

		if (GUI.Button (new Rect (5f, 30f, 80f, 20f), "Mold"))
		{
			moldScreen = true;
			extraScreen = false;

			blockScroll.transform.localPosition = new Vector3 (10f, 0f, 0f);
			candyScroll.transform.localPosition = new Vector3 (10f, 0f, 0f);

			BlockContainer.transform.localPosition = new Vector3 (-50f, 0f, 0f);
			CandyContainer.transform.localPosition = new Vector3 (-50f, 0f, 0f);
			ExtraContainer.transform.localPosition = new Vector3 (-50f, 0f, 0f);

			idsTxt.transform.localPosition = new Vector3 (0f, 0f, 35f);

		}

		if (GUI.Button (new Rect (5f, 55f, 100f, 20f), "MovingObj"))
		{
			movingObjectScreen = true;
			extraScreen = false;
			
		}

		if (GUI.Button (new Rect (345f, 295f, 80f, 20f), "Back"))
		{
			blockScreen = true;
			extraScreen = false;

			blockScroll.transform.localPosition = new Vector3 (0f, 0f, 0f);
			candyScroll.transform.localPosition = new Vector3 (10f, 0f, 0f);

			BlockContainer.transform.localPosition = new Vector3 (0f, 0f, 0f);
			CandyContainer.transform.localPosition = new Vector3 (0f, 0f, 0f);
			ExtraContainer.transform.localPosition = new Vector3 (0f, 0f, 0f);

			layer = 256;
			objectRoot = objectRoot1;
			SelectedObjectText = SelectedObjectText1;

			idsTxt.transform.localPosition = new Vector3 (0f, 0f, 0f);
		}
	}

	/// <summary>
	/// Shows four columns, Mold3 to Mold6, each with seven 50-character fields bound by index to
	/// its list, so each list must hold at least seven entries.
	/// </summary>
	void moldWindow(int windowID) {
		
		GUI.Label (new Rect (5f, 5f, 100f, 20f), "Mold3");
		GUI.DrawTexture (new Rect (65f, 5f, 20f, 20f), Resources.Load ("ImagesForCreator/bucket3", typeof(Texture2D)) as Texture2D);

		for (int i = 0; i < 7; ++i ) {
			mold3CandyId [i] = GUI.TextField (new Rect (5f, y, 100f, 20f), mold3CandyId[i], 50);
			y = y + 30;
		}

		// Resetting y between columns starts every column at the same height.
		y = 40;

		GUI.Label (new Rect (115f, 5f, 100f, 20f), "Mold4");
		GUI.DrawTexture (new Rect (175f, 5f, 20f, 20f), Resources.Load ("ImagesForCreator/bucket4", typeof(Texture2D)) as Texture2D);

		for (int i = 0; i < 7; ++i ) {
			mold4CandyId [i] = GUI.TextField (new Rect (115f, y, 100f, 20f), mold4CandyId[i], 50);
			y = y + 30;
		}

		y = 40;

		GUI.Label (new Rect (225f, 5f, 100f, 20f), "Mold5");
		GUI.DrawTexture (new Rect (285f, 5f, 20f, 20f), Resources.Load ("ImagesForCreator/bucket5", typeof(Texture2D)) as Texture2D);

		for (int i = 0; i < 7; ++i ) {
			mold5CandyId [i] = GUI.TextField (new Rect (225f, y, 100f, 20f), mold5CandyId[i], 50);
			y = y + 30;
		}

		y = 40;

		GUI.Label (new Rect (335f, 5f, 100f, 20f), "Mold6");
		GUI.DrawTexture (new Rect (395f, 5f, 20f, 20f), Resources.Load ("ImagesForCreator/bucket6", typeof(Texture2D)) as Texture2D);

		for (int i = 0; i < 7; ++i ) {
			mold6CandyId [i] = GUI.TextField (new Rect (335f, y, 100f, 20f), mold6CandyId[i], 50);
			y = y + 30;
		}

		y = 40;

		int xPos = 55;
		int yPos = 250;

		// Draws a legend of candy images 1 to 7, placed 50 apart from x 55 to 355.
		for (int i = 1; i <= 7; ++i) {

			GUI.Label (new Rect (xPos, yPos, 150f, 20f), i.ToString ());
			GUI.DrawTexture (new Rect (xPos - 5, yPos + 20, 20f, 20f), Resources.Load ("ImagesForCreator/Candy_" + i, typeof(Texture2D)) as Texture2D);

			xPos = xPos + 50;
		}


		if (GUI.Button (new Rect (345f, 295f, 80f, 20f), "Back"))
		{
			extraScreen = true;
			moldScreen = false;
		}

		if (GUI.Button (new Rect (260f, 295f, 80f, 20f), "Reset"))
		{
			// Reset replaces each list with seven empty strings, keeping the length the field
			// loops index.
			mold3CandyId = new List<string>{ "", "", "", "", "", "", "" } ;
			mold4CandyId = new List<string>{ "", "", "", "", "", "", "" } ;
			mold5CandyId = new List<string>{ "", "", "", "", "", "", "" } ;
			mold6CandyId = new List<string>{ "", "", "", "", "", "", "" } ;
		}

	}
}
