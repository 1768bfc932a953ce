/*
 * Runs a three-step guided tutorial on the game board. Each step dims the screen, cuts out a
 * chosen set of board blocks, shows a localized hint dialog, animates a hand over those blocks and
 * then re-enables input. Start sets up step one, and the public finish methods log the finished
 * move to analytics, clear the highlighted blocks and start the next step's coroutine. All steps
 * share helpRoot, a sorted Canvas holding each step's overlay and dialog, and candyList, which the
 * looping showMatch coroutine rereads on every cycle to flash the current step's candies. A touch
 * handler lets a tap on the skip button end the help early.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LannoLin.Controllers;
using UnityEngine.UI;

public class HelpMatch8 : MonoBehaviour {

	private Transform block;
	private Transform candy;
	/// <summary>
	/// helpRoot is the container for every overlay, dialog and skip button this help creates, so
	/// destroying it in finishThisHelp removes them all at once.
	/// </summary>
	private GameObject maskBg, helpRoot;
	private Transform block1;
	private Transform block2;

	/// <summary>
	/// Candies that get the highlight trigger. Each step clears and refills this list, and
	/// showMatch reads it anew on every loop, so the flashing follows the current step without
	/// restarting the coroutine.
	/// </summary>
	private List<GameObject> candyList = new List<GameObject> () ;
	/// <summary>
	/// Camera used to turn touch points into rays over the board, taken from GameProcess in Start.
	/// </summary>
	Camera boardCam;
	/// <summary>
	/// Builds step one, then waits for the gameplay screen before reading any board cells.
	/// </summary>
	IEnumerator Start () {
		GamePlayUI.instance.isHelpCompleted = true;
		boardCam = GameProcess.instance.boardCam;

		// helpRoot gets its own Canvas with overrideSorting and sortingOrder 2, so it draws by its
		// own order instead of inheriting the gameplay canvas order. The z offset of -500 pulls it
		// toward the camera.
		helpRoot = new GameObject ("HelpMatch8");
		helpRoot.AddComponent<RectTransform> ();
		helpRoot.transform.SetParent (GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3 (0f, 0f, -500f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide> ();
		helpRoot.AddComponent<Canvas> ();
		helpRoot.GetComponent<Canvas> ().overrideSorting = true;
		helpRoot.GetComponent<Canvas> ().sortingOrder = 2;

		// The dimming overlay is shown with an opaque white tint, so the sprite keeps its own
		// colors. Its z is reset to 0 while its anchored x and y are kept.
		GameObject blackBg = (GameObject)Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);	

		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color (1f, 1f, 1f, 1f);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);

		// Board cells are read only after the top screen on the StackManager stack is named
		// "GamePlay".
		while (Singleton<StackManager>.Instance.PeekScreen ().name != "GamePlay")
			yield return null;
	
		// The intro positions are written on the shared BlackBgHelp instance, and every step
		// writes them again.
		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);


		// Five cells: four share second index 4, and [2][5] is the one that differs.
		candyList.Clear ();
		candyList.Add (GamePlay.instance._BlockList [0][4]._Candy);
		candyList.Add (GamePlay.instance._BlockList [1][4]._Candy);
		candyList.Add (GamePlay.instance._BlockList [2][5]._Candy);
		candyList.Add (GamePlay.instance._BlockList [3][4]._Candy);
		candyList.Add (GamePlay.instance._BlockList [4][4]._Candy);
		// showMatch is started by name so StopCoroutine("showMatch") in the finish methods can
		// stop it, including the copies it starts of itself.
		StartCoroutine ("showMatch");

		// Holds the same five cells as candyList. BlackBgBlock uses them for the cut-out, and the
		// copy in HelpMatchCandyCount keeps the current step's blocks on GamePlayUI until a finish
		// method clears it.
		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (GamePlay.instance._BlockList [0][4]);
		blockViewlist.Add (GamePlay.instance._BlockList [1][4]);
		blockViewlist.Add (GamePlay.instance._BlockList [2][5]);
		blockViewlist.Add (GamePlay.instance._BlockList [3][4]);
		blockViewlist.Add (GamePlay.instance._BlockList [4][4]);

		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		GameObject helpDialog = (GameObject)Instantiate (GamePlayUI.instance.PrefabHelpBox1);	
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120f, -380f, -7.6f);
		helpDialog.transform.localScale = Vector3.one;

		Text helpText = (Text)helpDialog.transform.Find ("HelpText").GetComponent <Text> ();
		(helpText).gameObject.AddComponent <LocaleText_uGUI> ();
		// The text is set through a key after LocaleText_uGUI is attached to the Text object.
		helpText.setTextWithID ("txt_help_match4_1");

		helpDialog.transform.Find ("tag").gameObject.SetActive (false);
		BlackBgHelp.instance.PortraitPosition = new Vector2 (120f, 300f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-155f, 0f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36f, -10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (36f, -10f);

		// Only LandscapeLeft and Portrait are handled. In any other orientation the dialog keeps
		// the localPosition set above.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// Delays scale with TimeDecreaseFactor. With a factor of 1, the hand starts 0.2 s after
		// the dialog appears and input returns 0.3 s after that.
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.2f);    


		StartCoroutine(BlackBgHelp.instance.HandAnim (blockViewlist));
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.3f);    

		Singleton<InputController>.Instance.EnableInput ();
	}

	/// <summary>
	/// Logs "Level_&lt;n&gt;_Move_1_Completed" to the listed services, clears the highlighted
	/// blocks and the cut-out, and only then starts step two.
	/// </summary>
	public void finish1Start2 () {
		Singleton<FlurryController>.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_1_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");

		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable();
		StartCoroutine("Start2");

	}
	/// <summary>
	/// Tears down step one's visuals, waits until input is allowed again and the game is unpaused,
	/// then builds step two.
	/// </summary>
	IEnumerator Start2()
	{
		// The ObjectiveRoot parent canvas drops to order 0 without override during the teardown
		// and goes back to override at order 2 after the waits.
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().sortingOrder = 0;
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().overrideSorting = false;
		Singleton<InputController>.Instance.DisableInput();
		// The overlay is found by its instantiated clone name and destroyed at once. The remaining
		// children, such as the dialog, go after a 0.1 s × factor wait.
		if(this.helpRoot.transform != null && this.helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
		{
			Destroy(this.helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.1f); 
		foreach (Transform child in this.helpRoot.transform) {
			UnityEngine.Object.Destroy(child.gameObject);
		}

		// This coroutine never sets canInput itself. It blocks until something else makes canInput
		// true, then until isGamePaused is false, calling DisableInput around each wait.
		Singleton<InputController>.Instance.DisableInput ();
		while (!InputController.canInput) {
			yield return null;
		}
		Singleton<InputController>.Instance.DisableInput ();
		while (GamePlayUI.instance.isGamePaused) {
			yield return null;
		}
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas> ().overrideSorting = true;
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas> ().sortingOrder = 2;
		Singleton<InputController>.Instance.DisableInput ();


		GameObject blackBg = (GameObject)Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);	

		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color (1f, 1f, 1f, 1f);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);

		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);

		candyList.Clear ();

		// Picks a single cell. If the candy at [4][4] has tag "0", the hint covers [3][4];
		// otherwise it covers [4][4]. The same test runs again below, so the candy and the block
		// always match.
		if (GamePlay.instance._BlockList [4][4]._Candy.tag == "0") {
			candyList.Add (GamePlay.instance._BlockList [3][4]._Candy);
		} else {
			candyList.Add (GamePlay.instance._BlockList [4][4]._Candy);
		}

		List<BlockManager> blockViewlist = new List<BlockManager> ();
		if (GamePlay.instance._BlockList [4][4]._Candy.tag == "0") {
			blockViewlist.Add (GamePlay.instance._BlockList [3][4]);
		} else {
			blockViewlist.Add (GamePlay.instance._BlockList [4][4]);
		}

		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		GameObject helpDialog = (GameObject)Instantiate (GamePlayUI.instance.PrefabHelpBox1);	

		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120f, -380f, -7.6f);
		helpDialog.transform.localScale = Vector3.one;

		Text helpText = (Text)helpDialog.transform.Find ("HelpText").GetComponent <Text> ();
		(helpText).gameObject.AddComponent <LocaleText_uGUI> ();
		// Step two sets no tag positions, so the values written in Start stay on BlackBgHelp.
		helpText.setTextWithID ("txt_help_Level_2_2");

		helpDialog.transform.Find ("tag").gameObject.SetActive (false);
		BlackBgHelp.instance.PortraitPosition = new Vector2 (120f, 200f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (120f, 245f);


		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.2f);    


		StartCoroutine(BlackBgHelp.instance.HandAnim (blockViewlist));
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.3f);    

		Singleton<InputController>.Instance.EnableInput ();
	}

	/// <summary>
	/// Logs "Level_&lt;n&gt;_Move_2_Completed", clears the step-two blocks and the cut-out, then
	/// starts step three.
	/// </summary>
	public void finish2Start3 () {
		Singleton<FlurryController>.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_2_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");

		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable();
		StartCoroutine("Start3");

	}

	/// <summary>
	/// Repeats step two's teardown and waits, then builds step three around eight cells.
	/// </summary>
	IEnumerator Start3()
	{
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().sortingOrder = 0;
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().overrideSorting = false;
		Singleton<InputController>.Instance.DisableInput();
		if(this.helpRoot.transform != null && this.helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
		{
			Destroy(this.helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.1f); 
		foreach (Transform child in this.helpRoot.transform) {
			UnityEngine.Object.Destroy(child.gameObject);
		}

		Singleton<InputController>.Instance.DisableInput ();
		while (!InputController.canInput) {
			yield return null;
		}
		Singleton<InputController>.Instance.DisableInput ();
		while (GamePlayUI.instance.isGamePaused) {
			yield return null;
		}
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas> ().overrideSorting = true;
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas> ().sortingOrder = 2;
		Singleton<InputController>.Instance.DisableInput ();


		GameObject blackBg = (GameObject)Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);	

		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color (1f, 1f, 1f, 1f);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);

		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);

		// The cells are [0][0] to [0][3] followed by [1][3] to [4][3]. The two runs meet at
		// [0][3], which is listed only once.
		List<BlockManager> blockViewlist = new List<BlockManager> ();
		candyList.Clear ();
		candyList.Add(GamePlay.instance._BlockList [0][0]._Candy);
		candyList.Add(GamePlay.instance._BlockList [0][1]._Candy);
		candyList.Add(GamePlay.instance._BlockList [0][2]._Candy);
		candyList.Add(GamePlay.instance._BlockList [0][3]._Candy);


		candyList.Add (GamePlay.instance._BlockList [1][3]._Candy);
		candyList.Add (GamePlay.instance._BlockList [2][3]._Candy);
		candyList.Add (GamePlay.instance._BlockList [3][3]._Candy);
		candyList.Add (GamePlay.instance._BlockList [4][3]._Candy);

		blockViewlist.Add(GamePlay.instance._BlockList [0][0]);
		blockViewlist.Add(GamePlay.instance._BlockList [0][1]);
		blockViewlist.Add(GamePlay.instance._BlockList [0][2]);
		blockViewlist.Add(GamePlay.instance._BlockList [0][3]);

		blockViewlist.Add (GamePlay.instance._BlockList [1][3]);
		blockViewlist.Add (GamePlay.instance._BlockList [2][3]);
		blockViewlist.Add (GamePlay.instance._BlockList [3][3]);
		blockViewlist.Add (GamePlay.instance._BlockList [4][3]);

		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		GameObject helpDialog = (GameObject)Instantiate (GamePlayUI.instance.PrefabHelpBox1);	

		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120f, -380f, -7.6f);
		helpDialog.transform.localScale = Vector3.one;

		Text helpText = (Text)helpDialog.transform.Find ("HelpText").GetComponent <Text> ();
		(helpText).gameObject.AddComponent <LocaleText_uGUI> ();
		// Unlike the first two steps, this step does not hide the dialog's "tag" child.
		helpText.setTextWithID ("txt_help_match8_1");

		BlackBgHelp.instance.PortraitPosition = new Vector2 (120f, 300f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-175f, -100f);
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.2f);    


		StartCoroutine(BlackBgHelp.instance.HandAnim (blockViewlist));
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.3f);    

		Singleton<InputController>.Instance.EnableInput ();
	}
	/// <summary>
	/// Logs "Level_&lt;n&gt;_Move_3_Completed", clears the blocks and the cut-out, and starts
	/// finishThisHelp by name.
	/// </summary>
	public void finish3Start4 () {
		Singleton<FlurryController>.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_3_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");

		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable();
		StartCoroutine("finishThisHelp");

	}
	
	/*
	 * Method to subscribe touch
	 * */
	void OnEnable()
	{			
		// Touch-up and mouse-button-1-up events both go to the same handler, so taps and clicks
		// take one path.
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
		
	}
	
	/*
	 * Method to unsubscribe touch
	 * */
	void OnDisable()
	{
		// Both subscriptions are removed, so the handler stops receiving events once this
		// component is disabled or destroyed.
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	/// <summary>
	/// Creates a skip button under helpRoot. Its name is set to "SkipBtn" because OnTouchUpEvent
	/// identifies it by that exact name. Its position depends on the orientation, with z -210.
	/// </summary>
	void GenerateSkipBtn()
	{
		GameObject SkipBtn= Instantiate (GamePlayUI.instance.PrefabbtnSkip) as GameObject;
		SkipBtn.name = "SkipBtn";
		SkipBtn.transform.SetParent(this.helpRoot.transform);
		SkipBtn.transform.localScale = new Vector3 (1f, 1f, 1f);
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3 (0f, -490f, -210f);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3 (0f, -350f, -210f);
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			SkipBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;

		} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			SkipBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;

		}
		GameObject uiTest = SkipBtn.transform.Find ("btnTxt").gameObject;
		Text btnTxt = uiTest.GetComponent<Text> ();
		(btnTxt).gameObject.AddComponent <LocaleText_uGUI> ();
		btnTxt.setTextWithID ("txt_skip");

	}

	/// <summary>
	/// Casts a 2D ray from the board camera, up to 10 units, against colliders on layer 8 only. The
	/// object hit is identified by its transform name.
	/// </summary>
	void OnTouchUpEvent(Vector2 pos)
	{
		Ray ray = boardCam.ScreenPointToRay (pos);
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10, 1 << 8);  

		if (hit.collider != null) {
			// A tap on "btnPurple(Clone)" is acted on only while canInput is true, and it plays
			// the tap sound.
			if(hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
			{
				Singleton<InputController>.Instance.DisableInputForDelay (0.5f);
				Singleton<InputController>.Instance.EnableInput ();
				Singleton<UIAudioController>.Instance.PlayButtonTapSound ();
			}
			// Skip clears the blocks and the cut-out at once, then delays finishThisHelp by 0.5 s
			// × factor so the tap sound can play first.
			if(hit.transform.name.Equals("SkipBtn") && InputController.canInput)
			{
				Singleton<UIAudioController>.Instance.PlayButtonTapSound ();
				GamePlayUI.instance.HelpMatchCandyCount.Clear ();
				BlackBgHelp.instance.BlackBgBlockDisable();
				Invoke ("finishThisHelp", 0.5f * GamePlay.TimeDecreaseFactor);
			}

		}
	}
	/// <summary>
	/// Same teardown as finishThisHelp, but it sets isHelpOnScreen directly instead of calling
	/// disablehelpOnScreen, and it leaves isHelpCompleted as it is.
	/// </summary>
	void OnDisablefinishThisHelp () {
		StopCoroutine ("showMatch");
		GamePlay.instance.helpMatch8Stage = 0;
		GamePlayUI.instance.isHelpOnScreen = false;

		GamePlayUI.instance.isGamePaused = false;

		Destroy (helpRoot);
		Destroy (transform.GetComponent<HelpMatch8> ());
	}
	/// <summary>
	/// Stops every showMatch loop, resets helpMatch8Stage to 0 and clears isHelpCompleted. It then
	/// unpauses the game and destroys helpRoot with all its children, then this component, whose
	/// OnDisable removes the touch handlers.
	/// </summary>
	public void finishThisHelp () {
		StopCoroutine ("showMatch");
		GamePlay.instance.helpMatch8Stage = 0;
		GamePlayUI.instance.isHelpCompleted = false;
		GamePlayUI.instance.disablehelpOnScreen();

		GamePlayUI.instance.isGamePaused = false;

		Destroy (helpRoot);
		Destroy (transform.GetComponent<HelpMatch8> ());
	}
	/// <summary>
	/// Loops forever. It waits 2 s, sets the "CandyHightLight" trigger on each listed candy that
	/// still exists and has an Animator, waits 3 s, then starts a new copy of itself by name. With
	/// a start at 0 s, flashes come at 2 s, 7 s, 12 s and so on. These waits do not use
	/// TimeDecreaseFactor.
	/// </summary>
	IEnumerator showMatch() {
		
		yield return new WaitForSeconds (2f);
		if (candyList.Count > 0) {		
			foreach (GameObject candy in candyList) {
				// Candies destroyed by a match become null and are skipped, so a cleared cell does
				// not stop the loop.
				if (candy != null && candy.GetComponent<Animator>() != null) {
					candy.GetComponent<Animator>().SetTrigger("CandyHightLight");
				}
			}
		}
		yield return new WaitForSeconds (3f);
		StartCoroutine("showMatch");

	}
}
