/*
 * Shows a one-step tutorial overlay on the gameplay board. Start builds a sorted overlay canvas,
 * waits for the gameplay screen, marks five cells, shows a localized hint box and a hand
 * animation, and enables input. candyList feeds the repeating showMatch highlight, while
 * GamePlayUI.instance.HelpMatchCandyCount and BlackBgHelp receive the same cells. finish1Start2
 * closes the step. A tapped skip button ends the help through finishThisHelp, which resets the
 * flags, resumes the game and destroys the overlay and this component.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using LannoLin.Controllers;

public class HelpMatchJelly : MonoBehaviour {

	Transform block;
	Transform candy;
	GameObject maskBg;
	GameObject helpRoot;
	Transform block1,block2;
	Camera boardCam;
	bool SkipBtnTap;
	GameObject okBtn;
	Text helpokText;
	/// <summary>
	/// Candies highlighted by showMatch; filled once in Start.
	/// </summary>
	List<GameObject> candyList = new List<GameObject>();

	/// <summary>
	/// Runs as a coroutine, so it can wait for the gameplay screen before reading the board.
	/// </summary>
	IEnumerator Start () {

		GamePlayUI.instance.isHelpCompleted = true;
		boardCam = GameProcess.instance.boardCam;

		helpRoot = new GameObject ("HelpMatchJelly");
		helpRoot.AddComponent<RectTransform> ();
		helpRoot.transform.SetParent (GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3 (0f, 0f, -500f);
		helpRoot.transform.localScale = Vector3.one;

		helpRoot.AddComponent<PowerHide> ();
		helpRoot.AddComponent<Canvas> ();

		// The added Canvas overrides sorting with order 2, so the overlay draws above the gameplay
		// UI.
		helpRoot.GetComponent<Canvas> ().overrideSorting = true;
		helpRoot.GetComponent<Canvas> ().sortingOrder = 2;

		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find ("BlackBg").gameObject.SetActive (true);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color (1,1,1,1);
		// Keeps the prefab's anchored x and y but sets depth to 0.
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0f);

		// Polls each frame until the top screen is named "GamePlay"; nothing below runs before
		// then.
		while (StackManager.Instance.PeekScreen ().name != "GamePlay") {
			yield return null;
		}

		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110f, -378f, -1200f);

		List<BlockManager> blockViewlist = new List<BlockManager> ();

		// The cells are [1][2], [2][2], [3][2], [4][2] and [4][3], so the board must reach index 4
		// on the first axis and 3 on the second. The same five cells are also passed to
		// BlackBgHelp and HelpMatchCandyCount.
		candyList.Clear ();
		candyList.Add (GamePlay.instance._BlockList [1] [2]._Candy);
		candyList.Add (GamePlay.instance._BlockList [2] [2]._Candy);
		candyList.Add (GamePlay.instance._BlockList [3] [2]._Candy);
		candyList.Add (GamePlay.instance._BlockList [4] [2]._Candy);
		candyList.Add (GamePlay.instance._BlockList [4] [3]._Candy);
		// Started by name so that StopCoroutine("showMatch") can end it.
		StartCoroutine ("showMatch");

		blockViewlist.Add (GamePlay.instance._BlockList [1] [2]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [2]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [2]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [2]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [3]);
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		GameObject helpDialog = Instantiate (GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120f, -380f, -7.6f);
		// The hint box is scaled to 0.94 instead of 1.
		helpDialog.transform.localScale = new Vector3 (0.94f, 0.94f, 0.94f);
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_help_Level_5_1");
		BlackBgHelp.instance.PortraitPosition = new Vector2 (120f, 200f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-200f, -130f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36f,-10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (36f,-10f);
		// Only LandscapeLeft and Portrait set the anchored position; any other orientation keeps
		// the localPosition set above.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor*0.2f);

		// After 0.2 × TimeDecreaseFactor seconds, the Animator is switched off and the 0.94 scale
		// is set again, so the box ends at that scale whatever the animation had set.
		helpDialog.GetComponent<Animator> ().enabled = false;
		helpDialog.transform.localScale = new Vector3 (0.94f, 0.94f, 0.94f);

		StartCoroutine (BlackBgHelp.instance.HandAnim (blockViewlist));

		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor*0.3f);

		// With a factor of 1, input opens 0.5 s after the hint box appears.
		InputController.Instance.EnableInput ();
	}

	/// <summary>
	/// Ends the only step. It logs the Move_1_Completed screen for the current level, clears the
	/// shared cells and the backdrop mask, and then ends the help.
	/// </summary>
	public void finish1Start2(){

		FlurryController.Instance.LogFlurryScreen ("Level_"+ UserProfile.CurrentLevel+"_Move_1_Completed",false,true,"Flurry;GoogleAnalytics;Firebase");

		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("finishThisHelp");
	}

	/// <summary>
	/// Paired with OnDisable, which Unity also calls on Destroy, so the touch handlers do not
	/// outlive this component.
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
	/// Builds a half-transparent skip button named "SkipBtn". Both its Image and its label use
	/// alpha 0.5, and the label keeps its own RGB.
	/// </summary>
	void GenerateSkipBtn(){
		okBtn = null;
		okBtn= Instantiate (GamePlayUI.instance.PrefabbtnSkip)as GameObject;
		okBtn.name = "SkipBtn";
		okBtn.transform.SetParent(helpRoot.transform);
		okBtn.transform.localScale = new Vector3(1f, 1f, 1f);
		okBtn.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
			   btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0f, -470f, -210f);
			   btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0f, -350f, -210f);
		if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
			okBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		else if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
			okBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		
		GameObject skipbtnText = okBtn.transform.Find("btnTxt").gameObject;
		helpokText = null;
		helpokText = skipbtnText.GetComponent<Text>();
		helpokText.gameObject.AddComponent<LocaleText_uGUI>();
		helpokText.setTextWithID("txt_skip");
		helpokText.color = new Color(helpokText.color.r, helpokText.color.g, helpokText.color.b, 0.5f);
	}

	void OnTouchUpEvent(Vector2 pos){


		// Casts a 2D ray from the board camera through the touch point, up to distance 10, on
		// layer 8 only.
		Ray ray = boardCam.ScreenPointToRay (pos);
		RaycastHit2D hit;
		hit = Physics2D.Raycast (ray.origin, ray.direction, 10,(1<<8));
		if (hit.collider != null) {
			if (hit.transform.name.Equals ("btnPurple(Clone)")) {
				if (InputController.canInput == true) {
					InputController.Instance.DisableInputForDelay(0.5f);
					InputController.Instance.EnableInput ();
					Singleton<UIAudioController>.Instance.PlayButtonTapSound();

				}
			}
		}
		if (hit.collider != null) {
			if (hit.transform.name.Equals ("SkipBtn")) {
				// Skip acts only when input is allowed and SkipBtnTap is true. finishThisHelp then
				// runs after 0.5 × TimeDecreaseFactor seconds.
				if (InputController.canInput == true && SkipBtnTap) {
					Singleton<UIAudioController>.Instance.PlayButtonTapSound();
					GamePlayUI.instance.HelpMatchCandyCount.Clear ();
					BlackBgHelp.instance.BlackBgBlockDisable ();
					Invoke ("finishThisHelp", 0.5f * GamePlay.TimeDecreaseFactor);
				}
			}
		}
	}
	/// <summary>
	/// Stops the highlight loop, clears the flags and resets the stage, then calls ResumeGame.
	/// Destroying helpRoot removes all overlay children, and destroying this component unsubscribes
	/// the touch handlers.
	/// </summary>
	public void finishThisHelp(){
		StopCoroutine ("showMatch");
		GamePlayUI.instance.isHelpCompleted = false;
		GamePlayUI.instance.disablehelpOnScreen ();
		GamePlayUI.instance.isGamePaused = false;
		GamePlay.instance.helpMatchJellyStage = 0;
		GamePlayUI.instance.ResumeGame ();
       
        Destroy (helpRoot);
		Destroy (this.transform.GetComponent<HelpMatchJelly> ());
	}

	/// <summary>
	/// Same teardown, but it sets isHelpOnScreen directly, leaves isHelpCompleted as it is and does
	/// not call ResumeGame.
	/// </summary>
	void OnDisablefinishThisHelp(){
		StopCoroutine ("showMatch");
		GamePlay.instance.helpMatchJellyStage = 0;
		GamePlayUI.instance.isHelpOnScreen = false;
		GamePlayUI.instance.isGamePaused = false;
		Destroy (helpRoot);
		Destroy (this.transform.GetComponent<HelpMatchJelly> ());
	}

	/// <summary>
	/// Waits 2 s, triggers each live candy's Animator, waits 3 s and restarts by name, so
	/// highlights repeat every 5 s regardless of TimeDecreaseFactor.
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
