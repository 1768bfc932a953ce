/*
 * Runs a scripted two-stage tutorial over the game board. Start builds an overlay canvas under the
 * gameplay UI canvas and waits for the gameplay screen. It then dims the board except for a fixed
 * chain of blocks, reveals a few neighbours, and shows a localized dialog and a hand animation
 * before enabling input. finish1Start2 logs the first move and starts Start2, which clears the
 * overlay and repeats the setup with a second chain. finishThisHelp resets the shared game flags
 * and destroys the overlay and this component, while showMatch keeps pulsing the current chain's
 * candies until it is stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
 
public class HelpGummyRabbit : MonoBehaviour
{
	Transform block, candy;
	GameObject maskBg;
	GameObject helpRoot;

	private Transform block1, block2;
	private Camera boardCam;

	/// <summary>
	/// Candies of the current stage's chain, read by showMatch on every pass.
	/// </summary>
	private List<GameObject> candyList = new List<GameObject>();

	/// <summary>
	/// Each WaitForSeconds below is scaled by GamePlay.TimeDecreaseFactor and counted in scaled
	/// time. At factor 1 the hand starts after 0.2 s and input is enabled 0.3 s after that.
	/// </summary>
	IEnumerator Start () {

		// Set true here and back to false in finishThisHelp.
		GamePlayUI.instance.isHelpCompleted = true;

		boardCam = GameProcess.instance.boardCam;


		// The overlay root gets its own Canvas with overrideSorting and order 2, so it draws by
		// that order rather than the parent canvas's order. Everything the help creates is
		// parented here and is removed when it is destroyed.
		helpRoot = new GameObject("HelpGummyRabbit");
		helpRoot.AddComponent<RectTransform> ();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3 (0, 0, -500);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide> ();
		helpRoot.AddComponent<Canvas> ();
		helpRoot.GetComponent <Canvas> ().overrideSorting = true;
		helpRoot.GetComponent <Canvas> ().sortingOrder = 2;

		GameObject blackBg = Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find ("BlackBg").gameObject.SetActive (true);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color(1, 1, 1, 1);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);


		// Polls once per frame until the screen on top of the stack is named GamePlay. The board
		// blocks are read only after this.
		while(Singleton<LannoLin.Controllers.StackManager>.Instance.PeekScreen().name != "GamePlay") {
			yield return null;
		}

		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110, -378, -1200);


		candyList.Clear ();

		// Indices are written as one-based numbers minus one, so [4-1][3-1] reads element [3][2].
		// candyList and blockViewlist list the same six blocks.
		candyList.Add (GamePlay.instance._BlockList [4-1] [3-1] ._Candy);
		candyList.Add (GamePlay.instance._BlockList [4-1] [4-1] ._Candy);
		candyList.Add (GamePlay.instance._BlockList [5-1] [4-1] ._Candy);
		candyList.Add (GamePlay.instance._BlockList [6-1] [4-1] ._Candy);
		candyList.Add (GamePlay.instance._BlockList [7-1] [4-1] ._Candy);
		candyList.Add (GamePlay.instance._BlockList [8-1] [4-1] ._Candy);


		// Started by name so that StopCoroutine("showMatch") in the finish methods can stop it.
		StartCoroutine ("showMatch");

		List<BlockManager> blockViewlist = new List<BlockManager> ();

		blockViewlist.Add (GamePlay.instance._BlockList [4-1] [3-1]);
		blockViewlist.Add (GamePlay.instance._BlockList [4-1] [4-1]);
		blockViewlist.Add (GamePlay.instance._BlockList [5-1] [4-1]);
		blockViewlist.Add (GamePlay.instance._BlockList [6-1] [4-1]);
		blockViewlist.Add (GamePlay.instance._BlockList [7-1] [4-1]);
		blockViewlist.Add (GamePlay.instance._BlockList [8-1] [4-1]);

		BlackBgHelp.instance.BlackBgBlock (blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		// GamePlayUI receives the same six blocks that were passed to BlackBgBlock.
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		// These neighbouring blocks are passed to ViewCandyBlock and are not part of the
		// highlighted chain.
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [5-1] [3-1]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [6-1] [3-1]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [8-1] [3-1]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [5-1] [5-1]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [6-1] [5-1]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [8-1] [5-1]);


		GameObject helpDialog = Instantiate (GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent(helpRoot.transform);

		helpDialog.transform.localPosition = new Vector3 (-120, -380, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent <Text> ();

		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID( "txt_help_gummyRabbit_1");

		BlackBgHelp.instance.PortraitPosition = new Vector2 (120, 200);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (120, 245);

		// Only LandscapeLeft and Portrait are handled. In any other orientation the dialog keeps
		// the localPosition set above.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;

		} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.2f);

		StartCoroutine (BlackBgHelp.instance.HandAnim (blockViewlist));

		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.3f);
		// Input is enabled only after the hand animation has run for 0.3 × factor seconds.
		Singleton<LannoLin.Controllers.InputController>.Instance.EnableInput();
	}

	/// <summary>
	/// Ends the first stage: it logs the completed move to analytics, clears the shared highlight
	/// list, drops the overlay block view and starts Start2 by name.
	/// </summary>
	public void finish1Start2() {

		Singleton<FlurryController>.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_1_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");

		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("Start2");
	}

	/// <summary>
	/// Tears down the first stage's overlay and waits until input is allowed and the game is
	/// unpaused. It then rebuilds the overlay around a five-block chain that runs from [4][3] to
	/// [6][3] and bends to [6][1].
	/// </summary>
	IEnumerator Start2 ()
	{
		Singleton<LannoLin.Controllers.InputController>.Instance.DisableInput();
		// The overlay clone is removed at once, and the remaining children of helpRoot are
		// destroyed after the short wait.
		if(helpRoot.transform != null && helpRoot.transform.Find("BlackBgHelp(Clone)") != null) Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);

		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.1f);


		// Destroy is deferred to the end of the frame, so destroying children while iterating
		// helpRoot's children does not skip any.
		foreach (Transform child in helpRoot.transform) {
			Destroy (child.gameObject);
		}

		Singleton<LannoLin.Controllers.InputController>.Instance.DisableInput();
		// DisableInput is called again after each wait, so input is off when the new overlay is
		// built even if it was enabled while waiting.
		while(!LannoLin.Controllers.InputController.canInput) {
			yield return null;
		}
		Singleton<LannoLin.Controllers.InputController>.Instance.DisableInput();

		while (GamePlayUI.instance.isGamePaused) {
			yield return null;
		}
		Singleton<LannoLin.Controllers.InputController>.Instance.DisableInput();
		GameObject blackBg = Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find ("BlackBg").gameObject.SetActive (true);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color(1, 1, 1, 1);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);


		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110, -378, -1200);


		// candyList is refilled in place, so the showMatch loop that is already running pulses the
		// new chain on its next pass.
		candyList.Clear ();
		candyList.Add (GamePlay.instance._BlockList [5 - 1] [4 - 1]._Candy);
		candyList.Add (GamePlay.instance._BlockList [6 - 1] [4 - 1]._Candy);
		candyList.Add (GamePlay.instance._BlockList [7 - 1] [4 - 1]._Candy);
		candyList.Add (GamePlay.instance._BlockList [7 - 1] [3 - 1]._Candy);   
		candyList.Add (GamePlay.instance._BlockList [7 - 1] [2 - 1]._Candy);   

		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (GamePlay.instance._BlockList [5 - 1] [4 - 1]);
		blockViewlist.Add (GamePlay.instance._BlockList [6 - 1] [4 - 1]);
		blockViewlist.Add (GamePlay.instance._BlockList [7 - 1] [4 - 1]);
		blockViewlist.Add (GamePlay.instance._BlockList [7 - 1] [3 - 1]);
		blockViewlist.Add (GamePlay.instance._BlockList [7 - 1] [2 - 1]);
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [5 - 1] [3 - 1]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [6 - 1] [3 - 1]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [8 - 1] [3 - 1]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [5 - 1] [5 - 1]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [6 - 1] [5 - 1]);

		GameObject helpDialog = Instantiate (GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent(helpRoot.transform);

		helpDialog.transform.localPosition = new Vector3 (-120, -380, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent <Text> ();

		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID("txt_help_gummyRabbit_2");

		BlackBgHelp.instance.PortraitPosition = new Vector2 (120, 200);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (120, 245);

		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;

		} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.2f);

		StartCoroutine (BlackBgHelp.instance.HandAnim (blockViewlist));

		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.3f);
		Singleton<LannoLin.Controllers.InputController>.Instance.EnableInput();
	}


	public void finish2Start3() {

		Singleton<FlurryController>.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_2_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");

		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();

		StartCoroutine ("finishThisHelp");
	}

	void OnEnable() {
		// The handler is subscribed on enable and removed on disable, so destroying the component
		// also detaches it.
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}
	void OnDisable() {
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	/// <summary>
	/// Creates a localized button named SkipBtn under helpRoot. OnTouchUpEvent compares against
	/// that name, and the button's position follows the same two-orientation rule as the dialog.
	/// </summary>
	void GenerateSkipBtn() {
		
		GameObject skipBtn = Instantiate (GamePlayUI.instance.PrefabbtnSkip);
		skipBtn.name = "SkipBtn";
		skipBtn.transform.SetParent (helpRoot.transform);
		skipBtn.transform.localScale = new Vector3 (1f, 1f, 1f);

		btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0,-470,-210);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0,-360,-210);

		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}


		GameObject tempbtnTxt= skipBtn.transform.Find ("btnTxt").gameObject;

		Text helpText = tempbtnTxt.GetComponent <Text> ();

		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID( "txt_skip");
	}

	/// <summary>
	/// Handles a touch or mouse release by casting a ray from the board camera, and the name of the
	/// hit object decides the action.
	/// </summary>
	void OnTouchUpEvent(Vector2 pos) {
		
		Ray ray = boardCam.ScreenPointToRay(pos);
		// The ray travels at most 10 units, and mask 1<<8 lets it hit only colliders on layer 8.
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction,10, 1<<8);

		if(hit.collider != null) {
			if (hit.transform.name.Equals ("btnPurple(Clone)")) {
				if (LannoLin.Controllers.InputController.canInput) {
					Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
					Singleton<LannoLin.Controllers.InputController>.Instance.EnableInput();
					Singleton<UIAudioController>.Instance.PlayButtonTapSound();
				}
			}

			if (hit.transform.name.Equals ("SkipBtn")) {
				if (LannoLin.Controllers.InputController.canInput) {
					Singleton<UIAudioController>.Instance.PlayButtonTapSound();

					GamePlayUI.instance.HelpMatchCandyCount.Clear ();
					BlackBgHelp.instance.BlackBgBlockDisable ();

					// The highlights and overlay are cleared now, but finishThisHelp runs 0.5 ×
					// factor seconds later, which is 0.5 s at factor 1.
					Invoke ("finishThisHelp", 0.5f * GamePlay.TimeDecreaseFactor);
				}
			}
		}

	}

	/// <summary>
	/// Resets the pause, on-screen and stage flags and destroys helpRoot and this component,
	/// without touching isHelpCompleted or calling disablehelpOnScreen.
	/// </summary>
	void OnDisablefinishThisHelp() {
		StopCoroutine ("showMatch");
		GamePlayUI.instance.isHelpOnScreen = false;
		GamePlayUI.instance.isGamePaused = false;
		GamePlay.instance.helpGummyRabbitStage = 0;
		Destroy (helpRoot);
		Destroy (transform.GetComponent <HelpGummyRabbit> ());
	}

	/// <summary>
	/// Stops the highlight loop and resets the stage counter and shared help flags. It then
	/// destroys the overlay root with everything under it, and destroys this component, which also
	/// unsubscribes the touch handler through OnDisable.
	/// </summary>
	public void finishThisHelp() {
		StopCoroutine ("showMatch");
		GamePlay.instance.helpGummyRabbitStage = 0;
		GamePlayUI.instance.isHelpCompleted = false;
		GamePlayUI.instance.disablehelpOnScreen ();

		GamePlayUI.instance.isGamePaused = false;
		Destroy(helpRoot);
		Destroy (transform.GetComponent <HelpGummyRabbit> ());
	}

	/// <summary>
	/// Waits 2 s, fires CandyHightLight on each remaining candy that has an Animator, waits 3 s,
	/// then starts a fresh copy of itself by name. The candies therefore pulse every 5 s of scaled
	/// time until StopCoroutine("showMatch") is called.
	/// </summary>
	IEnumerator showMatch() {
		yield return new WaitForSeconds (2f);
		if (candyList.Count > 0) {
			foreach(GameObject candy in candyList) {
				if(candy != null) {
					if(candy.GetComponent<Animator>() != null) candy.GetComponent <Animator> ().SetTrigger ("CandyHightLight");
				}
			}
		}
		yield return new WaitForSeconds (3f);
		StartCoroutine ("showMatch");

	}

}
