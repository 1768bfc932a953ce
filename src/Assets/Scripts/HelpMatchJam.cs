/*
 * Runs a two-step tutorial overlay on the gameplay board. Start builds a sorted overlay canvas,
 * waits for the gameplay screen, then marks five board cells, shows a localized hint box and a
 * hand animation, and finally enables input. finish1Start2 closes step one and runs Start2, which
 * rebuilds the overlay around a single cell. finish2Start3 closes step two, and a tapped skip
 * button ends the help through finishThisHelp. candyList feeds the looping showMatch highlight,
 * and GamePlayUI.instance.HelpMatchCandyCount receives the same cells that BlackBgHelp is given.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using LannoLin.Controllers;

public class HelpMatchJam : MonoBehaviour {

	Transform block;
	Transform candy;
	GameObject maskBg;
	GameObject helpRoot;
	Transform block1,block2;
	Camera boardCam;
	/// <summary>
	/// Candies whose Animator gets the highlight trigger on each showMatch cycle; each step
	/// replaces the contents.
	/// </summary>
	List<GameObject> candyList = new List<GameObject>();


    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so setup can wait across frames before the
    /// overlay is filled in.
    /// </summary>
    IEnumerator Start () {

		// Set true while the help runs; finishThisHelp sets it back to false.
		GamePlayUI.instance.isHelpCompleted = true;
		boardCam = GameProcess.instance.boardCam;

		helpRoot = new GameObject ("HelpMatchJam");
		helpRoot.AddComponent<RectTransform> ();
		helpRoot.transform.SetParent (GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3 (0f, 0f, -500f);
		helpRoot.transform.localScale = Vector3.one;

		helpRoot.AddComponent<PowerHide> ();
		// With overrideSorting, this Canvas uses its own sortingOrder of 2 instead of inheriting
		// the parent canvas order, so the overlay draws above the gameplay UI.
		helpRoot.AddComponent<Canvas> ();

		helpRoot.GetComponent<Canvas> ().overrideSorting = true;
		helpRoot.GetComponent<Canvas> ().sortingOrder = 2;

		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find ("BlackBg").gameObject.SetActive (true);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color (1,1,1,1);
		// Keeps the prefab's anchored x and y but zeroes depth, so the dark backdrop lies on the
		// overlay root's plane.
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0f);

		// Polls once per frame until the top screen on the stack is named "GamePlay"; while
		// another screen stays on top, the tutorial does not continue.
		while (StackManager.Instance.PeekScreen ().name != "GamePlay") {
			yield return null;
		}

		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110f, -378f, -1200f);

		// The cells are [1][0], [1][1], [1][2], [2][2] and [3][2], so _BlockList must reach index
		// 3 on the first axis and 2 on the second. The same five go into blockViewlist below, so
		// the highlighted candies and the cells handed to BlackBgHelp match.
		candyList.Clear ();
		candyList.Add (GamePlay.instance._BlockList [1] [0]._Candy);
		candyList.Add (GamePlay.instance._BlockList [1] [1]._Candy);
		candyList.Add (GamePlay.instance._BlockList [1] [2]._Candy);
		candyList.Add (GamePlay.instance._BlockList [2] [2]._Candy);
		candyList.Add (GamePlay.instance._BlockList [3] [2]._Candy);
		// Started by name so that StopCoroutine("showMatch") in finishThisHelp can stop it.
		StartCoroutine ("showMatch");

		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (GamePlay.instance._BlockList [1] [0]);
		blockViewlist.Add (GamePlay.instance._BlockList [1] [1]);
		blockViewlist.Add (GamePlay.instance._BlockList [1] [2]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [2]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [2]);

		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		// Every step end (finish1Start2, finish2Start3 or skip) clears this shared list, so no
		// cells from an earlier step remain in it.
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		GameObject helpDialog = Instantiate (GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120f, -380f, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		// The localization component is added before setTextWithID runs, and the text is looked up
		// by ID rather than set directly.
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_help_Jam_1");
		BlackBgHelp.instance.PortraitPosition = new Vector2 (120f, 280f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (120f,-200f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36f,-10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (36f,-10f);
		// Only LandscapeLeft and Portrait are handled; in any other orientation the box keeps the
		// localPosition set above.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;

		// Delays scale with GamePlay.TimeDecreaseFactor. With a factor of 1, the hand starts 0.2 s
		// after the box and input opens 0.3 s later.
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor*0.2f);

		StartCoroutine (BlackBgHelp.instance.HandAnim (blockViewlist));

		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor*0.3f);

		// Input is enabled last, so the player cannot act before the hint and hand are in place.
		InputController.Instance.EnableInput ();
	}

	/// <summary>
	/// Ends step one. It logs a screen such as "Level_3_Move_1_Completed" when CurrentLevel is 3,
	/// clears the shared cell list and the backdrop mask, then runs Start2 by name.
	/// </summary>
	public void finish1Start2(){

		FlurryController.Instance.LogFlurryScreen ("Level_"+ UserProfile.CurrentLevel+"_Move_1_Completed",false,true,"Flurry;GoogleAnalytics;Firebase");
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("Start2");
	}

	IEnumerator Start2(){
		
		InputController.Instance.DisableInput ();

		// Removes the step-one backdrop clone at once; the remaining children, such as the hint
		// box, are removed after the short wait.
		if (helpRoot.transform != null && helpRoot.transform.Find("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}

		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor*0.1f);

		// Destroying children while iterating them works because Unity defers Destroy until the
		// end of the frame.
		foreach (Transform child in this.helpRoot.transform) {
			Destroy(child.gameObject);
		}

		// Waits until input is re-enabled elsewhere (canInput true), disables it again, then waits
		// for any pause to end. This keeps the player from moving while step two is being built.
		InputController.Instance.DisableInput ();
		while (!InputController.canInput) {yield return null;}
		InputController.Instance.DisableInput ();
		while (GamePlayUI.instance.isGamePaused) {yield return null;}

		// With a factor of 1, this adds 0.4 s before the new overlay appears.
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor*0.4f);

		InputController.Instance.DisableInput ();

		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find ("BlackBg").gameObject.SetActive (true);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color (1,1,1,1);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0f);

		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110f, -378f, -1200f);

		// Chooses the single step-two cell: [3][2] if it holds a candy tagged "1", otherwise
		// [1][0]. The candy null check runs first, so an empty [3][2] falls back to [1][0].
		BlockManager bm = null;
		if (GamePlay.instance._BlockList [3] [2]._Candy!=null && GamePlay.instance._BlockList [3] [2]._Candy.tag == "1")
			bm = GamePlay.instance._BlockList [3] [2];
		else
			bm =  GamePlay.instance._BlockList [1] [0];

		// showMatch keeps running from step one and reads candyList on each cycle, so from its
		// next cycle on it highlights only this candy.
		candyList.Clear ();
		candyList.Add (bm._Candy);

		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (bm);

		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		GameObject helpDialog = Instantiate (GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120f, -380f, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_help_Jam_2");
		// Portrait y is 270 here against 280 in step one. The tag positions are not set again, so
		// step one's values stay in effect.
		BlackBgHelp.instance.PortraitPosition = new Vector2 (120f, 270f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (120f,-200f);
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition; 

		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor*0.2f);

		StartCoroutine (BlackBgHelp.instance.HandAnim (blockViewlist));

		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor*0.3f);

		InputController.Instance.EnableInput ();
	}


	/// <summary>
	/// Ends step two with the same cleanup as finish1Start2 and logs the Move_2_Completed screen.
	/// </summary>
	public void finish2Start3(){
		FlurryController.Instance.LogFlurryScreen ("Level_"+ UserProfile.CurrentLevel+"_Move_2_Completed",false,true,"Flurry;GoogleAnalytics;Firebase");
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("finishThisHelp");
	}

	/// <summary>
	/// Subscriptions are paired with OnDisable. Unity calls OnDisable when the component is
	/// destroyed, so the handler is removed when the help ends.
	/// </summary>
	void OnEnable ()
	{
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	void OnDisable ()
	{
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	/// <summary>
	/// Creates a skip button named "SkipBtn" under helpRoot; OnTouchUpEvent matches that exact
	/// name. Its position depends on orientation, as with the hint box.
	/// </summary>
	void GenerateSkipBtn(){
		GameObject skipBtn= Instantiate (GamePlayUI.instance.PrefabbtnSkip)as GameObject;
		skipBtn.name = "SkipBtn";
             skipBtn.transform.SetParent(helpRoot.transform);
			skipBtn.transform.localScale = new Vector3(1f, 1f, 1f);
			   btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0f, -490f, -210f);
			   btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0f, -350f, -210f);
		if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
			skipBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		else if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
			skipBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
            GameObject skipBtn_text = skipBtn.transform.Find("btnTxt").gameObject;
            Text txtSkip = skipBtn_text.GetComponent<Text>();
            txtSkip.gameObject.AddComponent<LocaleText_uGUI>();
            txtSkip.setTextWithID("txt_skip");
    }

    /// <summary>
    /// Casts a 2D ray from the board camera through the touch point, up to distance 10, against
    /// layer 8 only (mask 1&lt;&lt;8 = 256).
    /// </summary>
    void OnTouchUpEvent(Vector2 pos){
		

		Ray ray = boardCam.ScreenPointToRay (pos);
		RaycastHit2D hit;
		hit = Physics2D.Raycast (ray.origin, ray.direction, 10,(1<<8));
			if (hit.collider != null) {
				// Instantiated prefabs get the "(Clone)" suffix, so the match is against the
				// clone's name.
				if (hit.transform.name.Equals ("btnPurple(Clone)")) {
					if (InputController.canInput == true) {
						InputController.Instance.DisableInputForDelay(0.5f);
						InputController.Instance.EnableInput ();
              Singleton<UIAudioController>.Instance.PlayButtonTapSound();
            }
				}
			}
			// On skip, cleanup runs at once and finishThisHelp follows after 0.5 ×
			// TimeDecreaseFactor seconds (0.5 s at a factor of 1).
			if (hit.collider != null) {
				if (hit.transform.name.Equals ("SkipBtn")) {
					if (InputController.canInput == true) {
                        Singleton<UIAudioController>.Instance.PlayButtonTapSound();
                        GamePlayUI.instance.HelpMatchCandyCount.Clear ();
						BlackBgHelp.instance.BlackBgBlockDisable ();
						Invoke ("finishThisHelp", 0.5f * GamePlay.TimeDecreaseFactor);
					}
				}
			}
	}

	/// <summary>
	/// Same teardown as finishThisHelp, except it sets isHelpOnScreen directly instead of calling
	/// disablehelpOnScreen and leaves isHelpCompleted unchanged.
	/// </summary>
	void OnDisablefinishThisHelp(){
		StopCoroutine ("showMatch");
		GamePlayUI.instance.isHelpOnScreen = false;
		GamePlayUI.instance.isGamePaused = false;
		GamePlay.instance.helpMatchJamStage = 0;
		Destroy (helpRoot);
		Destroy (this.transform.GetComponent<HelpMatchJam> ());
	}

	/// <summary>
	/// Stops the highlight loop and resets the stage and flags. Destroying helpRoot removes every
	/// overlay child, and destroying this component triggers OnDisable, which unsubscribes the
	/// touch handlers.
	/// </summary>
	public void finishThisHelp(){
		StopCoroutine ("showMatch");
		GamePlay.instance.helpMatchJamStage = 0;
		GamePlayUI.instance.isHelpCompleted = false;
		GamePlayUI.instance.disablehelpOnScreen ();
		GamePlayUI.instance.isGamePaused = false;
		Destroy (helpRoot);
		Destroy (this.transform.GetComponent<HelpMatchJam> ());
	}

	/// <summary>
	/// Each cycle waits 2 s, triggers every live candy's Animator, waits 3 s and starts a fresh
	/// copy by name. Triggers therefore fire at 2, 7, 12 s and so on, unscaled by
	/// TimeDecreaseFactor. The null checks skip candies already removed from the board.
	/// </summary>
	IEnumerator showMatch(){
		yield return new WaitForSeconds (2f);
		if (candyList.Count > 0) 
		{
			foreach (var t in candyList) {
				if (t != null && t.GetComponent<Animator> () != null) {
					t.GetComponent<Animator> ().SetTrigger ("CandyHightLight");
				}
			}
		}
		yield return new WaitForSeconds (3f);
		StartCoroutine ("showMatch");
	}

}
