/*
 * Runs a step-by-step guided match tutorial on the game board as an overlay. Start builds a root
 * object under the gameplay canvas, shows a dark background, waits for the gameplay screen, then
 * marks fixed board cells, shows a localized dialog placed for the current orientation, plays a
 * hand animation and turns input on. Other code calls finish1Start2, finish2Start3 and
 * finish3Start4 to move forward; each clears the counted blocks and the mask, and the next
 * coroutine rebuilds the overlay for the next move. showMatch loops in the background, flashing
 * the candies in the shared candyList, and a touch handler lets a skip button end the help early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HelpMatchCatPath : MonoBehaviour
{
	private Transform block;

	private Transform candy;

	/// <summary>
	/// Candies that showMatch flashes. Each step clears and refills this list, so the running loop
	/// picks up the new set without being restarted.
	/// </summary>
	private List<GameObject> candyList = new List<GameObject>();

	private GameObject maskBg;

	/// <summary>
	/// Parent of every object this help creates. Step coroutines destroy its children between
	/// steps, and destroying it at the end removes the whole overlay at once.
	/// </summary>
	private GameObject helpRoot;

	private Transform block1;

	private Transform block2;

    /// <summary>
    /// Camera used to turn tap positions into rays in OnTouchUpEvent; copied from GameProcess in
    /// Start.
    /// </summary>
    private Camera boardCam;

	/// <summary>
	/// Unity runs Start as a coroutine here, so it can wait for the gameplay screen and time the
	/// hand animation before input is enabled.
	/// </summary>
	private IEnumerator Start()
	{
        GamePlayUI.instance.isHelpCompleted = true;
        boardCam=GameProcess.instance.boardCam;
        helpRoot = new GameObject("HelpMatchCatPath");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3(0f, 0f, -500f);
		helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();
        // A Canvas of its own with overrideSorting and sortingOrder 2 lets the overlay sort
        // independently of the parent canvas's order.
        helpRoot.AddComponent<Canvas>();
        helpRoot.GetComponent<Canvas>().overrideSorting = true;

        helpRoot.GetComponent<Canvas>().sortingOrder = 2;




		GameObject blackBg = UnityEngine.Object.Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);

		blackBg.transform.SetParent(helpRoot.transform);
			

		blackBg.transform.Find ("BlackBg").gameObject.SetActive (true);

		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);

		// Keeps the anchored x and y but resets z to 0 so the background sits at the root's depth.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

		// Waits one frame at a time until the top screen in StackManager is named "GamePlay". The
		// background is already shown during this wait, but no cells are marked yet.
		while (StackManager.Instance.PeekScreen().name != "GamePlay")
		{
			yield return null;
		}

		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);

		// Cells (2,0), (3,0), (4,1) and (4,2) of _BlockList form this step's match. The same four
		// cells give the candies in candyList, so the flashing candies and the unmasked blocks are
		// the same.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		candyList.Clear();
		candyList.Add (GamePlay.instance._BlockList[2][0]._Candy);
		candyList.Add (GamePlay.instance._BlockList[3][0]._Candy);
		candyList.Add (GamePlay.instance._BlockList[4][1]._Candy);
		candyList.Add (GamePlay.instance._BlockList[4][2]._Candy);
		// Started by name so finishThisHelp and OnDisablefinishThisHelp can stop it with
		// StopCoroutine("showMatch"). It is started only here and then restarts itself.
		StartCoroutine ("showMatch");

		blockViewlist.Add(GamePlay.instance._BlockList[2][0]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][0]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][2]);
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		// HelpMatchCandyCount holds the same blocks as the mask. Every finish method clears it,
		// and each step fills it again.
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		// Moves the cat to z -2 for the help. finishThisHelp puts it back at -1.
		GamePlayUI.instance.CatCharacter.transform.localPosition = new Vector3(GamePlayUI.instance.CatCharacter.transform.localPosition.x,GamePlayUI.instance.CatCharacter.transform.localPosition.y,-2);

		// Four further cells go to ViewCandyBlock, separately from the match blocks passed to
		// BlackBgBlock above.
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList[1][1]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList[2][1]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList[3][1]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList[3][2]);

		GameObject helpDialog = UnityEngine.Object.Instantiate (GamePlayUI.instance.PrefabHelpBox1);

		helpDialog.transform.SetParent (helpRoot.transform);
		// This localPosition is overwritten by anchoredPosition below only for LandscapeLeft and
		// Portrait. In any other orientation the dialog keeps this position.
		helpDialog.transform.localPosition = new Vector3 (-120, -380, -7.6f);

		helpDialog.transform.localScale = new Vector3(1,1,1);
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text>();			
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		// The key picks this step's message. Step one uses "_3", and both later steps use "_4".
		helpText.setTextWithID ("txt_help_matchcatPath_3");




		// The positions are stored on the BlackBgHelp singleton as well as applied to this dialog.
		BlackBgHelp.instance.PortraitPosition = new Vector2(120,270);
		BlackBgHelp.instance.LandScapePosition = new Vector2(120,-220);

		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) 
		{
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// Both delays scale with TimeDecreaseFactor. With a factor of 1, the hand animation starts
		// 0.2 s after the dialog and input turns on 0.3 s after that.
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.2f);
		StartCoroutine (BlackBgHelp.instance.HandAnim (blockViewlist));
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.3f);

		InputController.Instance.EnableInput();
	}

	/// <summary>
	/// Ends step one: clears the counted blocks and lifts the mask, then starts Start2 by name to
	/// rebuild the overlay.
	/// </summary>
	public void finish1Start2()
	{
		Debug.LogError("finish1Start2");
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("Start2");
	}



	/// <summary>
	/// Builds step two. It removes the old background by its Instantiate-generated "(Clone)" name,
	/// waits 0.1 × TimeDecreaseFactor seconds, destroys the remaining children such as the old
	/// dialog, and then waits before building the new overlay.
	/// </summary>
	private IEnumerator Start2()
	{
		InputController.Instance.DisableInput();

		if(helpRoot.transform != null && helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
		{
                Destroy (helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}

		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.1f);
			
		foreach (Transform child in helpRoot.transform) {
			Destroy (child.gameObject);
		}

		InputController.Instance.DisableInput();


		// The first wait ends only once canInput is true, and the game may be paused after that.
		// Input is disabled again after each wait, so it is off while the overlay is rebuilt.
		while (!InputController.canInput)
		{
			yield return null;
		}
		InputController.Instance.DisableInput();

		while (GamePlayUI.instance.isGamePaused)
		{
			yield return null;
		}
		InputController.Instance.DisableInput();

		GameObject blackBg = UnityEngine.Object.Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);

		blackBg.transform.SetParent(helpRoot.transform);


		blackBg.transform.Find ("BlackBg").gameObject.SetActive (true);

		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);

		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);

		// Step two uses five match cells: (2,3), (2,4), (2,5), (3,5) and (4,5). Cells (3,2),
		// (3,3), (3,4) and (4,4) go to ViewCandyBlock.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		candyList.Clear();
		candyList.Add (GamePlay.instance._BlockList[2][3]._Candy);
		candyList.Add (GamePlay.instance._BlockList[2][4]._Candy);
		candyList.Add (GamePlay.instance._BlockList[2][5]._Candy);
		candyList.Add (GamePlay.instance._BlockList[3][5]._Candy);
		candyList.Add (GamePlay.instance._BlockList[4][5]._Candy);


		blockViewlist.Add(GamePlay.instance._BlockList[2][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][5]);
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList[3][2]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList[3][3]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList[3][4]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList[4][4]);

		GameObject helpDialog = UnityEngine.Object.Instantiate (GamePlayUI.instance.PrefabHelpBox1);

		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120, -380, -7.6f);

		helpDialog.transform.localScale = new Vector3(1,1,1);
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text>();			
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_help_matchcatPath_4");




		BlackBgHelp.instance.PortraitPosition = new Vector2(120,270);
		// The landscape dialog position here (180,-300) differs from step one's (120,-220). The
		// portrait position is unchanged.
		BlackBgHelp.instance.LandScapePosition = new Vector2(180,-300);

		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) 
		{
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.2f);
		StartCoroutine (BlackBgHelp.instance.HandAnim (blockViewlist));
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.3f);

		InputController.Instance.EnableInput();

	}

	/// <summary>
	/// Logs an analytics screen named from the current level, e.g. level 5 gives
	/// "Level_5_Move_1_Completed", to the services listed in the last argument. It then clears the
	/// blocks and mask and starts Start3.
	/// </summary>
	public void finish2Start3()
	{
		FlurryController.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_1_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");

		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("Start3");
	}

	/// <summary>
	/// Rebuilds the overlay with the same cells, text key and dialog positions as Start2, using the
	/// same wait-and-disable sequence before building.
	/// </summary>
	private IEnumerator Start3()
	{
		InputController.Instance.DisableInput();

		if(helpRoot.transform != null && helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
		{
			Destroy (helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}

		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.1f);

		foreach (Transform child in helpRoot.transform) {
			Destroy (child.gameObject);
		}

		InputController.Instance.DisableInput();


		while (!InputController.canInput)
		{
			yield return null;
		}
		InputController.Instance.DisableInput();

		while (GamePlayUI.instance.isGamePaused)
		{
			yield return null;
		}
		InputController.Instance.DisableInput();

		GameObject blackBg = UnityEngine.Object.Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);

		blackBg.transform.SetParent(helpRoot.transform);

		blackBg.transform.Find ("BlackBg").gameObject.SetActive (true);

		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);

		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);

		List<BlockManager> blockViewlist = new List<BlockManager>();
		candyList.Clear();
		candyList.Add (GamePlay.instance._BlockList[2][3]._Candy);
		candyList.Add (GamePlay.instance._BlockList[2][4]._Candy);
		candyList.Add (GamePlay.instance._BlockList[2][5]._Candy);
		candyList.Add (GamePlay.instance._BlockList[3][5]._Candy);
		candyList.Add (GamePlay.instance._BlockList[4][5]._Candy);


		blockViewlist.Add(GamePlay.instance._BlockList[2][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][5]);
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList[3][2]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList[3][3]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList[3][4]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList[4][4]);

		GameObject helpDialog = UnityEngine.Object.Instantiate (GamePlayUI.instance.PrefabHelpBox1);

		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120, -380, -7.6f);

		helpDialog.transform.localScale = new Vector3(1,1,1);
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text>();			
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_help_matchcatPath_4");




		BlackBgHelp.instance.PortraitPosition = new Vector2(120,270);
		BlackBgHelp.instance.LandScapePosition = new Vector2(180,-300);

		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) 
		{
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.2f);
		StartCoroutine (BlackBgHelp.instance.HandAnim (blockViewlist));
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.3f);

		InputController.Instance.EnableInput();

	}

	/// <summary>
	/// Logs the "_Move_2_Completed" screen for the current level, clears the blocks and mask, and
	/// then asks for finishThisHelp by name.
	/// </summary>
	public void finish3Start4()
	{
		FlurryController.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_2_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");

		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("finishThisHelp");
	}
	/// <summary>
	/// Touch-up and mouse-up both go to the same handler. Unsubscribing in OnDisable stops events
	/// from reaching the component once it is disabled or destroyed.
	/// </summary>
	private void OnEnable()
	{
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}


	private void OnDisable()
	{
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}
	/// <summary>
	/// Creates a button named "SkipBtn", the name OnTouchUpEvent matches, under helpRoot. Like the
	/// dialog, it is placed only for LandscapeLeft or Portrait and its label is localized from
	/// "txt_skip".
	/// </summary>
	private void GenerateSkipBtn()
	{
		GameObject s = Instantiate (GamePlayUI.instance.PrefabbtnSkip);
			s.name = "SkipBtn";
			s.transform.SetParent (helpRoot.transform);
			s.transform.localScale= new Vector3(1,1,1);


			btnSkip.instance.PortraitSkipBtnPosition=new Vector3(0f,-470f,-210f);
			btnSkip.instance.LandScapeSkipBtnPosition=new Vector3(0,-360,-210);

			if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
				s.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
			} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
				s.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
			}

			GameObject ss= s.transform.Find ("btnTxt").gameObject;

			Text skipBtnTxt = ss.GetComponent<Text>();			
			skipBtnTxt.gameObject.AddComponent<LocaleText_uGUI> ();
			skipBtnTxt.setTextWithID ("txt_skip");


	}


	/// <summary>
	/// Casts a 2D ray from the tap's world point along the camera direction for 10 units. The mask
	/// 1&lt;&lt;8 limits hits to layer 8, and the hit object's name decides the action.
	/// </summary>
	private void OnTouchUpEvent(Vector2 pos)
	{
		Ray ray = boardCam.ScreenPointToRay (pos);
        RaycastHit2D raycastHit2D = Physics2D.Raycast(ray.origin, ray.direction, 10.0f,1<<8);
        if (raycastHit2D.collider != null) {
            if (raycastHit2D.transform.name.Equals ("btnPurple(Clone)") && InputController.canInput) {
                // Calls DisableInputForDelay(0.5) and then EnableInput in that order, and plays
                // the tap sound, only while canInput is true.
                InputController.Instance.DisableInputForDelay (0.5f);
                InputController.Instance.EnableInput ();
                UIAudioController.Instance.PlayButtonTapSound ();
            }

			// A skip tap clears the counted blocks and the mask at once and delays finishThisHelp
			// by 0.5 × TimeDecreaseFactor seconds. Invoke works by method name, so this reaches
			// the void method directly.
			if (raycastHit2D.transform.name.Equals ("SkipBtn") && InputController.canInput) {
				UIAudioController.Instance.PlayButtonTapSound ();
				GamePlayUI.instance.HelpMatchCandyCount.Clear();
				BlackBgHelp.instance.BlackBgBlockDisable ();
				Invoke ("finishThisHelp", 0.5f*GamePlay.TimeDecreaseFactor);
	            
			}
		}
	}

	/// <summary>
	/// A shorter teardown: it stops the candy loop, clears the on-screen and pause flags, resets
	/// the stage and destroys the overlay and this component. Unlike finishThisHelp, it does not
	/// move the cat back, clear the blocks or call ResumeGame.
	/// </summary>
	private void OnDisablefinishThisHelp()
	{	

		StopCoroutine("showMatch");
		GamePlayUI.instance.isHelpOnScreen = false;

		GamePlayUI.instance.isGamePaused = false;
        GamePlay.instance.helpMatchCatPathStage = 0;

		Destroy (helpRoot);
		Destroy (transform.GetComponent<HelpMatchCatPath> ());
	}

	/// <summary>
	/// Full teardown. It restores the cat to z -1, clears the counted blocks, sets isHelpCompleted
	/// back to false after Start set it true, resets helpMatchCatPathStage to 0, unpauses and
	/// resumes the game.
	/// </summary>
	public void finishThisHelp()
	{	


		StopCoroutine("showMatch");
		GamePlayUI.instance.CatCharacter.transform.localPosition = new Vector3(GamePlayUI.instance.CatCharacter.transform.localPosition.x,GamePlayUI.instance.CatCharacter.transform.localPosition.y,-1);
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.isHelpCompleted = false;
		GamePlayUI.instance.disablehelpOnScreen();
        GamePlay.instance.helpMatchCatPathStage = 0;
		GamePlayUI.instance.isGamePaused = false;
		GamePlayUI.instance.ResumeGame();


		// Destroy takes effect at the end of the frame, so the overlay and this component are
		// removed after this method returns.
		Destroy (helpRoot);
		Destroy (transform.GetComponent<HelpMatchCatPath> ());
	}

	/// <summary>
	/// Waits 2 s, fires the "CandyHightLight" trigger on each candy that still exists and has an
	/// Animator, waits 3 s, then starts a fresh copy by name and ends. Counted from the first
	/// start, the flashes come at 2, 7, 12 s and so on. These waits are not scaled by
	/// TimeDecreaseFactor.
	/// </summary>
	IEnumerator showMatch()
	{
		yield return new WaitForSeconds (2);

		if (candyList.Count > 0) {
			foreach (GameObject candy in candyList) {
				if (candy != null && candy.GetComponent<Animator> () != null) {
					candy.GetComponent<Animator> ().SetTrigger ("CandyHightLight");
				}
			}
		}
		yield return new WaitForSeconds (3);
		// Restarting by name, not looping in place, keeps each new run stoppable through
		// StopCoroutine("showMatch").
		StartCoroutine ("showMatch");
	}



}
