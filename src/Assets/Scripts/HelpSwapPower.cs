/*
 * Runs a staged, level-specific tutorial overlay that teaches one power item on levels 23, 18, 36
 * and 29, and otherwise follows the level-23 path. Start builds a root canvas with a dimmed
 * background and a text dialog, then showPower highlights one power-panel entry with an animated
 * hand. Other scripts call the public methods to advance: finish1Start2 moves on to a board block,
 * secondHandCall (level 23 only) points to a second block, and finishHelp either closes the
 * tutorial through callMe or, on level 23, shows a last dialog with an OK button through swapDone.
 * The steps share helpRoot, handParent and the BlackBgHelp singleton, and dialogs are looked up by
 * their clone name "HelpBox1(Clone)" under helpRoot. Closing resets the GamePlay and GamePlayUI
 * help flags and removes both helpRoot and this component.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
using LannoLin.Controllers;

public class HelpSwapPower : MonoBehaviour {
	
	Transform block;
	Transform candy;
	GameObject maskBg;
	GameObject helpRoot;
	GameObject hand;
	Transform block1;
	Transform block2;
	Camera boardCam;
	GameObject handParent;
	/// <summary>
	/// Level numbers that pick each branch; any level matching none of them follows the same
	/// branches as SwapPowerLevel.
	/// </summary>
	int SwapPowerLevel = 23;
	int hammerLevel = 18;
	int HStripeLevel = 36;
	int VStripeLevel = 29;

	/// <summary>
	/// Coroutine entry point that builds the first tutorial step; input is re-enabled only after
	/// both the dialog and the delayed power highlight are scheduled.
	/// </summary>
	IEnumerator Start () {
		GamePlayUI.instance.isHelpCompleted = true;
		boardCam = GameProcess.instance.boardCam;
		// Root for every object this helper spawns, so that later steps and teardown can find or
		// destroy them through helpRoot's children.
		helpRoot=new GameObject("HelpSwapPower");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		// The z of -500 and the overriding canvas with sorting order 2 keep the overlay in front
		// of the gameplay UI.
		helpRoot.transform.localPosition=new Vector3(0,0,-500);
		helpRoot.transform.localScale=Vector3.one;
        helpRoot.AddComponent<PowerHide>();
        helpRoot.AddComponent<Canvas>();
		helpRoot.GetComponent<Canvas>().overrideSorting=true;
		helpRoot.GetComponent<Canvas>().sortingOrder= 2;
		GameObject blackBg =Instantiate( GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent(helpRoot.transform);		
		// Keeps the prefab's anchored x and y but zeroes z, so the background lies flat in the
		// root canvas.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D=new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
		ExtentionMenthods.FadeInAlpha(blackBg.transform.Find("BlackBg").gameObject,0.2f,1f);	
		
		// Holds until "GamePlay" is the top screen on StackManager, so the dialog does not appear
		// over another screen that is still open.
		while(StackManager.Instance.PeekScreen().name!="GamePlay"){
		yield return null;
		}

		GameObject helpDialog =Instantiate( GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent(helpRoot.transform);		
		helpDialog.transform.localPosition=new Vector3(helpDialog.transform.localPosition.x-100,320,-7.6f);
		helpDialog.transform.localScale=Vector3.one;
		GameObject helptextObj=helpDialog.transform.Find("HelpText").gameObject;
		// Text area of 320 by 200; the width is written as 480 minus 160.
		helptextObj.transform.GetComponent<RectTransform>().sizeDelta=new Vector2(480-160,200);
		Text helpText=helptextObj.GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		// Chooses the first message by level; levels 36 and 29 share one text ID, and a level
		// matching no branch leaves the prefab's text unchanged.
		if (UserProfile.CurrentLevel == SwapPowerLevel) {
			LocalizationExtention.setTextWithID(helpText, "txt_help_swappower_2");
		} else if (UserProfile.CurrentLevel == hammerLevel) {
			LocalizationExtention.setTextWithID(helpText, "txt_help_swappower_6");
		} else if (UserProfile.CurrentLevel == HStripeLevel) {
			LocalizationExtention.setTextWithID(helpText, "txt_help_Level_36_1");
		}else if (UserProfile.CurrentLevel == VStripeLevel) {
			LocalizationExtention.setTextWithID(helpText, "txt_help_Level_36_1");
		}
		// Moves the cat character to z -2; callMe later puts it back at z -1.
		if (GamePlayUI.instance.CatCharacter != null) {
			GamePlayUI.instance.CatCharacter.transform.localPosition = new Vector3 (GamePlayUI.instance.CatCharacter.transform.localPosition.x, GamePlayUI.instance.CatCharacter.transform.localPosition.y, -2);
		}
		List<BlockManager> blockViewlist = new List<BlockManager> ();	
		// An empty list masks the whole board with no block left visible.
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		BlackBgHelp.instance.PortraitPosition = new Vector2 (120f, -300);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (120f, -131);

		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36f, 9);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (36f, 9);

		RectTransform TagRect = helpDialog.transform.Find ("tag").GetComponent<RectTransform> ();

		// Only LandscapeLeft and Portrait are handled; any other orientation keeps the prefab's
		// anchored position, and the Portrait branch leaves the tag where the prefab put it.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;	
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
		}

		else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// With TimeDecreaseFactor 1, the power panel is highlighted after 0.1 s and input comes
		// back at 0.3 s.
		Invoke("showPower",0.1f*GamePlay.TimeDecreaseFactor);
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
		InputController.Instance.EnableInput();
	}

	/// <summary>
	/// Shows the power panel, keeps the one entry whose name contains the level's digit ("1" for
	/// 18, "4" for 36, "3" for 29, "2" otherwise) and hides every other entry.
	/// </summary>
	void showPower()
	{
		
		GamePlayUI.instance.ShowPowerPanel(0, false);
		if (UserProfile.CurrentLevel == hammerLevel)
		{
		   	for(int i=0;i<PowerPanel.instance.powersList.Count;i++)
				if(PowerPanel.instance.powersList[i].name.Contains("1") )
				{
					// Overriding sorting order 2 lifts the chosen entry to the overlay's level so
					// it shows above the dimmed background.
					PowerPanel.instance.powersList[i].GetComponent<Canvas>().overrideSorting=true;
					PowerPanel.instance.powersList[i].GetComponent<Canvas>().sortingOrder=2;
					// The hand pointer becomes a child of the entry; if several names contain the
					// digit, one hand is made for each, but handParent keeps only the last one.
					handParent =Instantiate(GamePlayUI.instance.PrefabhandParent) as GameObject;					
					handParent.transform.SetParent(PowerPanel.instance.powersList[i]);
					handParent.transform.localPosition=new Vector3(41,72,0);
					// Ring particles at sorting order 3 draw above the entry's order 2.
					handParent.transform.Find("hand/ring").gameObject.GetComponent<ParticleSystemRenderer>().sortingOrder = 3;
					handParentAnim.instance.StartCoroutine("HandAnim",handParent.transform);
				}
				else 
					PowerPanel.instance.powersList[i].gameObject.SetActive(false);
		}
		else if (UserProfile.CurrentLevel == HStripeLevel)
				{
				   	for(int i=0;i<PowerPanel.instance.powersList.Count;i++)
						if(PowerPanel.instance.powersList[i].name.Contains("4") )
						{
							PowerPanel.instance.powersList[i].GetComponent<Canvas>().overrideSorting=true;
							PowerPanel.instance.powersList[i].GetComponent<Canvas>().sortingOrder=2;
							handParent =Instantiate(GamePlayUI.instance.PrefabhandParent) as GameObject;					
							handParent.SetActive(true);
							handParent.transform.SetParent(PowerPanel.instance.powersList[i]);
							handParent.transform.localPosition=new Vector3(41,72,0);
							handParent.transform.Find("hand/ring").gameObject.GetComponent<ParticleSystemRenderer>().sortingOrder = 3;
							handParentAnim.instance.StartCoroutine("HandAnim",handParent.transform);
						}
						else 
							PowerPanel.instance.powersList[i].gameObject.SetActive(false);
				}
		else if (UserProfile.CurrentLevel == VStripeLevel)
		{
		   	for(int i=0;i<PowerPanel.instance.powersList.Count;i++)
				if(PowerPanel.instance.powersList[i].name.Contains("3") )
				{
					PowerPanel.instance.powersList[i].GetComponent<Canvas>().overrideSorting=true;
					PowerPanel.instance.powersList[i].GetComponent<Canvas>().sortingOrder=2;
					handParent =Instantiate(GamePlayUI.instance.PrefabhandParent) as GameObject;					
					handParent.transform.SetParent(PowerPanel.instance.powersList[i]);
					handParent.transform.localPosition=new Vector3(41,72,0);
					handParent.transform.Find("hand/ring").gameObject.GetComponent<ParticleSystemRenderer>().sortingOrder = 3;
					handParentAnim.instance.StartCoroutine("HandAnim",handParent.transform);
				}
				else 
					PowerPanel.instance.powersList[i].gameObject.SetActive(false);
		}
		else
		{
			for(int i=0;i<PowerPanel.instance.powersList.Count;i++)
			   if(PowerPanel.instance.powersList[i].name.Contains("2") )
			   {
				  PowerPanel.instance.powersList[i].GetComponent<Canvas>().overrideSorting=true;
				  PowerPanel.instance.powersList[i].GetComponent<Canvas>().sortingOrder=2;
				  handParent =Instantiate(GamePlayUI.instance.PrefabhandParent) as GameObject;					
				  handParent.transform.SetParent(PowerPanel.instance.powersList[i]);
				  handParent.transform.localPosition=new Vector3(41,72,0);
				  handParent.transform.Find("hand/ring").gameObject.GetComponent<ParticleSystemRenderer>().sortingOrder = 3;
				  handParentAnim.instance.StartCoroutine("HandAnim",handParent.transform);
			   }
			   else 
			      PowerPanel.instance.powersList[i].gameObject.SetActive(false);
			
	      }
	
	}
	
	/// <summary>
	/// Ends the power-panel step: logs the Move_1 analytics screen, removes the mask and hand, then
	/// starts the board step. Starting Start2 by name lets it be stopped by that string.
	/// </summary>
	public void finish1Start2()
	{
		Singleton<FlurryController>.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_1_Completed");

		BlackBgHelp.instance.BlackBgBlockDisable();


		if (handParent != null) {
			Destroy (handParent.gameObject);
			handParent=null;
		}
		StartCoroutine("Start2");
	}
	
	/// <summary>
	/// Second step: hides the power panel, swaps the old dialog for a new one and unmasks a single
	/// board block chosen by level.
	/// </summary>
	IEnumerator Start2()
	{		
		GamePlayUI.instance.HidePowerPanel(false);
		// Object.Destroy takes effect only at the end of the frame, so the old dialog is still a
		// child while this loop runs.
		foreach(Transform ch in helpRoot.transform)
		  {
				if(ch.name=="HelpBox1(Clone)")
				{
					Destroy(ch.gameObject);
				}  
		  }
		// Input stays off until the new dialog is in place; EnableInput at the end turns it back
		// on.
		InputController.Instance.DisableInput();
		InputController.Instance.DisableInput();
		// Zero seconds times any factor is still zero, but yielding lets the deferred Destroy
		// finish, so later lookups of "HelpBox1(Clone)" find the new dialog and not the old one.
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.0f);
		// Block picked by level: [1][4] for levels 18 and 36, [0][4] for 29, [4][5] otherwise.
		// HandAnim is stopped before it is restarted so that only one hand animation runs.
		if (UserProfile.CurrentLevel == hammerLevel)
		{
			List<BlockManager> blockViewlist = new List<BlockManager> ();
			blockViewlist.Add (GamePlay.instance._BlockList [1] [4]);
			BlackBgHelp.instance.BlackBgBlock (blockViewlist);
			BlackBgHelp.instance.StopCoroutine ("HandAnim");
			BlackBgHelp.instance.StartCoroutine ("HandAnim", blockViewlist);
		}
		else if (UserProfile.CurrentLevel == HStripeLevel)
		{
			List<BlockManager> blockViewlist = new List<BlockManager> ();
			blockViewlist.Add (GamePlay.instance._BlockList [1] [4]);
			BlackBgHelp.instance.BlackBgBlock (blockViewlist);
			BlackBgHelp.instance.StopCoroutine ("HandAnim");
			BlackBgHelp.instance.StartCoroutine ("HandAnim", blockViewlist);
		}
		else if (UserProfile.CurrentLevel == VStripeLevel)	
		{
			List<BlockManager> blockViewlist = new List<BlockManager> ();
			blockViewlist.Add (GamePlay.instance._BlockList [0] [4]);
			BlackBgHelp.instance.BlackBgBlock (blockViewlist);
			BlackBgHelp.instance.StopCoroutine ("HandAnim");
			BlackBgHelp.instance.StartCoroutine ("HandAnim", blockViewlist);
		}
		else 		
		{
			List<BlockManager> blockViewlist = new List<BlockManager> ();
			blockViewlist.Add (GamePlay.instance._BlockList [4] [5]);
			BlackBgHelp.instance.BlackBgBlock (blockViewlist);
			BlackBgHelp.instance.StopCoroutine ("HandAnim");
			BlackBgHelp.instance.StartCoroutine ("HandAnim", blockViewlist);
		}

		// Unlike in Start, the text size and tag position are not set here, so the prefab values
		// stay in force.
		GameObject helpDialog =Instantiate(GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent(helpRoot.transform);		
		helpDialog.transform.localPosition=new Vector3(helpDialog.transform.localPosition.x-100,320,-7.6f);
		helpDialog.transform.localScale=Vector3.one;

		Text helpText=helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();

		// Dialog text and its portrait and landscape positions per level; they are stored on
		// BlackBgHelp before being applied below by orientation.
		if (UserProfile.CurrentLevel == hammerLevel)
		{
			LocalizationExtention.setTextWithID(helpText, "txt_help_swappower_7");

		BlackBgHelp.instance.PortraitPosition = new Vector2 (120f, 250f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (120f, -150);

		}
		else if (UserProfile.CurrentLevel == HStripeLevel)
		{
			LocalizationExtention.setTextWithID(helpText, "txt_help_Level_36_2");
			BlackBgHelp.instance.PortraitPosition = new Vector2 (120f, -200f);
			BlackBgHelp.instance.LandScapePosition = new Vector2 (120f, -100);
		}
		else if (UserProfile.CurrentLevel == VStripeLevel)	
		{
			LocalizationExtention.setTextWithID(helpText, "txt_help_Level_50_2");
			BlackBgHelp.instance.PortraitPosition = new Vector2 (120f, -100f);
			BlackBgHelp.instance.LandScapePosition = new Vector2 (120f, -50);
		}
		else 		
		{
			LocalizationExtention.setTextWithID(helpText, "txt_help_swappower_3");
			BlackBgHelp.instance.PortraitPosition = new Vector2 (120f, 250f);
			BlackBgHelp.instance.LandScapePosition = new Vector2 (120f, 200);
		}	

		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;	
		}

		else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
		InputController.Instance.EnableInput();
	}

	/// <summary>
	/// Clears the mask and the hand, then runs finishHelp after a 0.1-second delay scaled by
	/// TimeDecreaseFactor.
	/// </summary>
	public void finishHelp1()
	{	
        BlackBgHelp.instance.BlackBgBlockDisable();

        if (hand != null) {
			Destroy (hand.gameObject);
			hand=null;
		}
		Invoke("finishHelp",0.1f*GamePlay.TimeDecreaseFactor);
	}
	
	/// <summary>
	/// Restores every power-panel entry to normal sorting and makes it visible, then branches:
	/// level 23 goes on to the swapDone dialog and logs Move_3, and every other level closes
	/// through callMe and logs Move_2.
	/// </summary>
	public void finishHelp()
	{	
		BlackBgHelp.instance.BlackBgBlockDisable();
		for (int i = 0; i < PowerPanel.instance.powersList.Count; i++) {
						PowerPanel.instance.powersList [i].GetComponent<Canvas> ().overrideSorting = false;
						PowerPanel.instance.powersList [i].gameObject.SetActive (true);
				}
		if (UserProfile.CurrentLevel != SwapPowerLevel) {			
			Singleton<FlurryController>.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_2_Completed");
			StartCoroutine ("callMe");
		} else {
			Singleton<FlurryController>.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_3_Completed");
			StartCoroutine("swapDone");
		}
	}

	/// <summary>
	/// Level-23 middle step: moves the BlackBgHelp hand to block [7][3] and points there while
	/// block [4][5] stays visible, then rewrites the text of the current dialog without making a
	/// new one.
	/// </summary>
	public void secondHandCall()
	{
		Singleton<FlurryController>.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_2_Completed");

		if(BlackBgHelp.instance!=null){
			BlackBgHelp.instance.StopCoroutine ("HandAnim");
			BlackBgHelp.instance.BlackBgBlockDisable();
		}
		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (GamePlay.instance._BlockList [7] [3]);
		// Stopping the iTween motions first keeps running tweens from moving the hand after it is
		// re-parented and placed.
		iTween.Stop(BlackBgHelp.instance.hand.transform.Find("handImage").gameObject);
		iTween.Stop(BlackBgHelp.instance.hand);
		// After re-parenting, the local offset (-0.28, 0.38) is measured from the target block's
		// _Block transform.
		BlackBgHelp.instance.hand.transform.SetParent ( blockViewlist[0]._Block);
		BlackBgHelp.instance.hand.transform.localPosition =new Vector3 (-0.28f,0.38f,0);
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);
		// Called after BlackBgBlock, so cell [4][5] is shown as well as the highlighted block
		// [7][3].
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList[4][5]);
		BlackBgHelp.instance.StartCoroutine ("HandAnim", blockViewlist);


		// Finds the dialog by its clone name, so exactly one "HelpBox1(Clone)" must be under
		// helpRoot at this point.
		Text helpText=helpRoot.transform.Find("HelpBox1(Clone)/HelpText").GetComponent<Text>();
		LocalizationExtention.setTextWithID(helpText, "txt_help_swappower_4");
	}

	/// <summary>
	/// Tears down without animation: destroys the hands, restores the power panel, resets the help
	/// flags and removes helpRoot and this component. Unity does not call it by this name on its
	/// own; only an explicit call runs it.
	/// </summary>
	void OnDisablefinishThisHelp()
	{
		if (handParent != null) {
			Destroy (handParent.gameObject);
			handParent=null;
		}
		if (hand != null) {
			Destroy (hand.gameObject);
			hand = null;
		}
		
		for (int i = 0; i < PowerPanel.instance.powersList.Count; i++) {
						PowerPanel.instance.powersList [i].GetComponent<Canvas> ().overrideSorting = false;
						PowerPanel.instance.powersList [i].gameObject.SetActive (true);
				}
		GamePlay.instance.helpSwapPowerStage=0;
		GamePlayUI.instance.isHelpOnScreen=false;
		GamePlayUI.instance.isHelpCompleted=false;
		GamePlayUI.instance.isGamePaused=false;	
		Destroy(helpRoot);
		Destroy(transform.GetComponent<HelpSwapPower>());
	}

	
	/// <summary>
	/// Animated close used by the OK button and by finishHelp on levels other than 23: shrinks the
	/// dialog, resets the shared help flags and then destroys helpRoot and this component.
	/// </summary>
	IEnumerator callMe()
	{
		if (BlackBgHelp.instance != null) {
			BlackBgHelp.instance.StopCoroutine ("HandAnim");
		}
		if (GamePlayUI.instance.CatCharacter != null) {
			GamePlayUI.instance.CatCharacter.transform.localPosition = new Vector3 (GamePlayUI.instance.CatCharacter.transform.localPosition.x, GamePlayUI.instance.CatCharacter.transform.localPosition.y, -1);
		}

		// On level 23 this is reached only from the OK button, so the extra 0.5-second pause
		// follows the tap.
		if (UserProfile.CurrentLevel == SwapPowerLevel) {
			yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.5f);
		}

		if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		GameObject popUp=helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		// The Animator is turned off first so that it cannot overwrite the scale tween.
		popUp.GetComponent<Animator>().enabled=false;
		// Scales the dialog toward 0.05 by 0.15 over 0.25 times the factor, but the wait below is
		// only 0.1 times the factor, so the dialog is destroyed partway through shrinking.
		iTween.ScaleTo(popUp,iTween.Hash("x",0.05f,"y",0.15f,"time",GamePlay.TimeDecreaseFactor * 0.25f)); 
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);	
		BlackBgHelp.instance.BlackBgBlockDisable();
		GamePlay.instance.helpSwapPowerStage=0;
		GamePlayUI.instance.isHelpOnScreen=false;
		GamePlayUI.instance.isHelpCompleted=false;
		GamePlayUI.instance.isGamePaused=false;	
		foreach(Transform ch in helpRoot.transform)
		  {
				Destroy(ch.gameObject);
		  }
		  // Brings back the pause button before the overlay root is destroyed.
		  GamePlayUI.instance.ShowPauseButton(0);
		Destroy(helpRoot);
		// Removing this component triggers OnDisable, which unsubscribes the touch handlers and
		// resets helpSwapPowerStage.
		Destroy(transform.GetComponent<HelpSwapPower>());

	}
 
	/// <summary>
	/// Final level-23 step: removes the current dialog, waits until input is allowed and the game
	/// is not paused, then builds a fresh background and a dialog with an OK button.
	/// </summary>
	IEnumerator swapDone()
	{	
		if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		GameObject popUp=helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		popUp.GetComponent<Animator>().enabled=false;
		iTween.ScaleTo(popUp,iTween.Hash("x",0.05f,"y",0.15f,"time",GamePlay.TimeDecreaseFactor * 0.25f)); 
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);	
		foreach(Transform ch in helpRoot.transform)
		  {
				Destroy(ch.gameObject);
		  }
		// Input is disabled again after each wait, so it stays off until the explicit EnableInput
		// after the 0.1-second delay.
		InputController.Instance.DisableInput();		
		while(!InputController.canInput)
		{
			yield return null;
		}
		InputController.Instance.DisableInput();
		while(GamePlayUI.instance.isGamePaused){
			yield return null;
		}
		InputController.Instance.DisableInput();
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);
		InputController.Instance.EnableInput();
		BlackBgHelp.instance.BlackBgBlockDisable();
		GameObject blackBg =Instantiate( GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent(helpRoot.transform);		
		blackBg.GetComponent<RectTransform>().anchoredPosition3D=new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
		ExtentionMenthods.FadeInAlpha(blackBg.transform.Find("BlackBg").gameObject,0.2f,1f);	
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);
		GameObject helpDialog =Instantiate( GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent(helpRoot.transform);		
		helpDialog.transform.localPosition=new Vector3(helpDialog.transform.localPosition.x-100,320,-7.6f);
		helpDialog.transform.localScale=Vector3.one;
		Text helpText=helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(helpText, "txt_help_swappower_5");

		// Masks the board with no highlighted block, then shows cells [4][5] and [7][3] together.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList[4][5]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList[7][3]);

		BlackBgHelp.instance.PortraitPosition = new Vector2 (120f, 200f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (120f, 230);


		RectTransform TagRect = helpDialog.transform.Find ("tag").GetComponent<RectTransform> ();

		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {

			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			// In landscape the tag is anchored at the bottom centre and turned 180 degrees, but it
			// is hidden right after this in either orientation.
			TagRect.anchorMin = new Vector2 (0.5f, 0);
			TagRect.anchorMax = new Vector2 (0.5f, 0);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler (0, 0, 180);

		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {

			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;

		}

		helpDialog.transform.Find ("tag").gameObject.SetActive (false);
		// Moves the text to y 0 and keeps its x.
		helpText.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (helpText.GetComponent<RectTransform> ().anchoredPosition.x, 0);
		// The OK button appears 0.5 seconds after the dialog, scaled by TimeDecreaseFactor; until
		// then OnTouchUpEvent has no button to hit.
		Invoke ("GenerateOkBtn", 0.5f * GamePlay.TimeDecreaseFactor);
	}

	/// <summary>
	/// Adds the purple OK button under the current "HelpBox1(Clone)" dialog; its clone name
	/// "btnPurple(Clone)" is what OnTouchUpEvent checks.
	/// </summary>
	private void GenerateOkBtn(){
		GameObject okBtn = Instantiate (GamePlayUI.instance.PrefabbtnPurple) as GameObject;
		okBtn.transform.SetParent (helpRoot.transform.Find ("HelpBox1(Clone)").transform);
		okBtn.transform.localPosition = new Vector3 (-220, -150, -210);
		okBtn.transform.localScale=new Vector3(1.5f,1.5f,1);
		GameObject btnTxt=okBtn.transform.Find("btnTxt").gameObject;
		Text btnText=btnTxt.GetComponent<Text>();
		btnText.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(btnText, "ok");
	}

	/// <summary>
	/// Touch-up and mouse-up gestures share one handler; OnDisable removes both subscriptions.
	/// </summary>
	void OnEnable()
	{
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;

	}
	void OnDisable()
	{
		GamePlay.instance.helpSwapPowerStage=0;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}


	/// <summary>
	/// Casts a ray from the board camera through the release point; only colliders on layer 8
	/// within 10 units are hit.
	/// </summary>
	void OnTouchUpEvent(Vector2 pos)
	{
		Ray touchRay = boardCam.ScreenPointToRay(pos);
		RaycastHit2D hit = Physics2D.Raycast(touchRay.origin, touchRay.direction, 10, 1 << 8);
		if(hit.collider!=null)
		{

			// Reacts only to the OK button while input is allowed; DisableInputForDelay(0.5f)
			// guards against a second tap starting callMe again.
			if(hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
			{		
				InputController.Instance.DisableInputForDelay(0.5f);
				Singleton<UIAudioController>.Instance.PlayButtonTapSound ();
				Singleton<UIAudioController>.Instance.OnButtonTap(hit.transform);
						
		     StartCoroutine("callMe");
				
		   }
		  
	     }  
	   }

}
