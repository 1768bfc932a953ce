/*
 * Runs a two-step guided help on the board. In each step it dims the screen, singles out three
 * fixed board blocks, passes one more block to ViewCandyBlock, shows a localized hint and starts
 * BlackBgHelp.HandAnim over the chosen blocks. Start builds the help root, waits until the screen
 * stack's top is GamePlay, sets up step one and starts the repeating showMatch highlight.
 * finish1Start2 closes step one and starts Start2, which empties the root and builds step two the
 * same way. Each step's blocks are also copied into GamePlayUI.HelpMatchCandyCount, and
 * finishThisHelp resets the shared flags and destroys the root and this component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;


public class HelpMatchHonyComb : MonoBehaviour {

	private Transform block;
	private Transform candy;
	private GameObject maskBg;
	private GameObject helpRoot;
	private Transform block1;
	private Transform block2;
	private Camera boardCam;
	/// <summary>
	/// Gate for the skip button: OnTouchUpEvent ignores skip taps until SetSkipBtnTap sets this,
	/// and that same method makes the half-transparent button fully opaque.
	/// </summary>
	bool SkipBtnTap = false;

	/// <summary>
	/// Candies highlighted by showMatch; each pass of that loop reads the list again, so when
	/// Start2 replaces its contents the running highlight moves to the new candies without a
	/// restart.
	/// </summary>
	List<GameObject> candyList = new List<GameObject>();

	/// <summary>
	/// Holds the button made from PrefabbtnSkip in GenerateSkipBtn; helpokText is that button's
	/// label, and SetSkipBtnTap changes the alpha of both.
	/// </summary>
	GameObject okBtn;
	Text helpokText;
	
	// Use this for initialization
	IEnumerator Start () {
		GamePlayUI.instance.isHelpCompleted = true;
		boardCam = GameProcess.instance.boardCam;
		helpRoot = new GameObject("HelpMatchHonyComb");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3(0, 0, -500);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		helpRoot.AddComponent<Canvas>();
		helpRoot.GetComponent<Canvas>().overrideSorting = true;
		helpRoot.GetComponent<Canvas>().sortingOrder = 2;

		
		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);
		// The background ends at a local z of -6 inside the help root.
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x,blackBg.transform.localPosition.y,-6);



		//wait until GamePlay
		while(StackManager.Instance.PeekScreen().name != "GamePlay")
		{
			// PeekScreen is read once per frame; if the top of the stack never becomes a screen
			// named GamePlay, step one is never shown.
			yield return null;
		}






		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345,-500,-600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110,-378,-1200);

		List<BlockManager> blockViewlist = new List<BlockManager>();
		candyList.Clear ();
		// Fixed indexes into _BlockList; if the board lacks any of them, the indexer throws and
		// nothing after this line runs.
		candyList.Add(GamePlay.instance._BlockList[0][5]._Candy);
		candyList.Add(GamePlay.instance._BlockList[1][6]._Candy);
		candyList.Add(GamePlay.instance._BlockList[1][7]._Candy);


		// Started by name so that StopCoroutine("showMatch") in finishThisHelp can end it; the
		// first highlight comes 2 seconds later.
		StartCoroutine ("showMatch");

		blockViewlist.Add(GamePlay.instance._BlockList[0][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][6]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][7]);
		// The same three blocks go to BlackBgBlock and, after the list is emptied, to
		// HelpMatchCandyCount, so that list holds exactly this step's blocks.
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList[2][4]);

		GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120, -380, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("helpCB3");
		

		BlackBgHelp.instance.PortraitPosition = new Vector2(120, -200);
		BlackBgHelp.instance.LandScapePosition = new Vector2(120, -150);
		
		// Any other orientation value keeps the local position (-120, -380) set above.
		if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Landscape)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}else if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait){
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;

		}


		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36, -10);


		// HandAnim starts 0.2 × TimeDecreaseFactor seconds after the dialog, and input returns 0.3
		// × factor after that; with a factor of 1, input comes back half a second after the dialog
		// appears.
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.2f);
		StartCoroutine(BlackBgHelp.instance.HandAnim (blockViewlist));
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.3f);

		InputController.Instance.EnableInput();
	
	}

	/// <summary>
	/// Hand-off between the steps: logs a Level_&lt;level&gt;_Move_1_Completed screen event to
	/// Flurry, Google Analytics and Firebase, clears step one's recorded blocks and highlight, then
	/// starts Start2 by name.
	/// </summary>
	public void finish1Start2()
	{

		FlurryController.Instance.LogFlurryScreen ("Level_" + UserProfile.CurrentLevel + "_Move_1_Completed",false,true,"Flurry;GoogleAnalytics;Firebase");
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine("Start2");
	}

	
	IEnumerator Start2 () {

		// The objective panel's canvas drops back to normal sorting while the old step is cleared;
		// it goes back to order 2 before step two is drawn.
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().sortingOrder = 0;
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().overrideSorting = false;

		InputController.Instance.DisableInput();

		// The old background is destroyed at once and the rest of the root's children 0.1 ×
		// TimeDecreaseFactor seconds later; Destroy takes effect at the end of the frame, so the
		// foreach still sees every child.
		if(helpRoot.transform != null && helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
		{
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.1f);
		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}





		
		// Input is turned off and the loop then waits for canInput to turn true again, which
		// nothing in this coroutine does; input is then turned off once more and the step also
		// waits out any pause.
		InputController.Instance.DisableInput();
		while(!InputController.canInput)
		{
			yield return null;
		}
		
		InputController.Instance.DisableInput();
		
		while(GamePlayUI.instance.isGamePaused)
		{
			yield return null;
		}

		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0);
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().overrideSorting = true;
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().sortingOrder = 2;
		InputController.Instance.DisableInput();

		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
		
		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345,-500,-600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110,-378,-1200);
		
		List<BlockManager> blockViewlist = new List<BlockManager>();
		// Replacing the list's contents moves the showMatch loop started in Start onto these three
		// candies; ViewCandyBlock gets block [2][4] again, the same as in step one.
		candyList.Clear ();
		candyList.Add(GamePlay.instance._BlockList[1][1]._Candy);
		candyList.Add(GamePlay.instance._BlockList[1][2]._Candy);
		candyList.Add(GamePlay.instance._BlockList[0][3]._Candy);
		
		
		
		blockViewlist.Add(GamePlay.instance._BlockList[1][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[0][3]);
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList[2][4]);
		
		GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120, -380, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("helpCB4");
		
		BlackBgHelp.instance.PortraitPosition = new Vector2(120, -200);
		BlackBgHelp.instance.LandScapePosition = new Vector2(120, -150);
		
		if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Landscape)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}else if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait){
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
			
		}
		


		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.2f);
		StartCoroutine(BlackBgHelp.instance.HandAnim (blockViewlist));
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.3f);
		
		InputController.Instance.EnableInput();
	}

	/// <summary>
	/// Closes step two the same way finish1Start2 closes step one: logs
	/// Level_&lt;level&gt;_Move_2_Completed, empties HelpMatchCandyCount and calls
	/// BlackBgBlockDisable.
	/// </summary>
	public void finish2Start3()
	{
		FlurryController.Instance.LogFlurryScreen ("Level_" + UserProfile.CurrentLevel + "_Move_2_Completed",false,true,"Flurry;GoogleAnalytics;Firebase");
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine("finishThisHelp");
	}


	/// <summary>
	/// Arms the skip button: after this, OnTouchUpEvent acts on skip taps, and the image and label
	/// go from the 0.5 alpha set in GenerateSkipBtn to fully opaque; the null checks let it run
	/// before the button exists.
	/// </summary>
	void SetSkipBtnTap(){


		SkipBtnTap = true;

		if(okBtn != null)
			okBtn.GetComponent<Image>().color = new Color(1,1,1,1);

		if(helpokText != null)
			helpokText.color = new Color(helpokText.color.r,helpokText.color.g,helpokText.color.b,1);
	}
	/// <summary>
	/// Touch release and the mouse-up event share one handler; OnDisable removes both, so a
	/// destroyed component leaves no subscription behind.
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
	/// Builds the skip button at half alpha and names it SkipBtn so OnTouchUpEvent can match it; it
	/// places the button from btnSkip's stored positions, and other orientations keep the prefab's
	/// position.
	/// </summary>
	private void GenerateSkipBtn()
	{
		okBtn = null;
		okBtn = Instantiate(GamePlayUI.instance.PrefabbtnSkip) as GameObject;
		okBtn.name = "SkipBtn";
		okBtn.transform.SetParent(helpRoot.transform);
		okBtn.transform.localScale = new Vector3(1,1,1);
		okBtn.GetComponent<Image>().color = new Color(1,1,1,0.5f);
		
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0,-470,-210);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0,-350,-210);
		
		if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Landscape)
		{
			okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		}else if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait){
			okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}
		
		GameObject btnTxtObj = okBtn.transform.Find("btnTxt").gameObject;
		helpokText = null;
		helpokText = btnTxtObj.GetComponent<Text>();
		helpokText.gameObject.AddComponent<LocaleText_uGUI>();

		LocalizationExtention.setTextWithID (helpokText, "txt_skip");

		helpokText.color = new Color(helpokText.color.r,helpokText.color.g,helpokText.color.b,0.5f);
	}


	void OnTouchUpEvent(Vector2 pos) 
	{
		Ray ray = boardCam.ScreenPointToRay(pos);
		// Only colliders on layer 8 (mask 256) within 10 units of the board camera's ray are hit,
		// and buttons are told apart by GameObject name.
		RaycastHit2D hit2D = Physics2D.Raycast(ray.origin, ray.direction, 10.0f, 256);
		
		if(hit2D.collider != null)
		{
			if(hit2D.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
			{
				InputController.Instance.DisableInputForDelay(0.5f);
				InputController.Instance.EnableInput();
				UIAudioController.Instance.PlayButtonTapSound();
			}
			// A skip tap counts only when input is on and SetSkipBtnTap has run; it empties
			// HelpMatchCandyCount, lifts the highlight and closes the help 0.5 ×
			// TimeDecreaseFactor seconds later.
			if(hit2D.transform.name.Equals("SkipBtn") && InputController.canInput && SkipBtnTap)
			{
				UIAudioController.Instance.PlayButtonTapSound();
				GamePlayUI.instance.HelpMatchCandyCount.Clear();
				BlackBgHelp.instance.BlackBgBlockDisable ();
				Invoke("finishThisHelp",0.5f*GamePlay.TimeDecreaseFactor);
			}
		}
	}
	private void OnDisablefinishThisHelp()
	{
		StopCoroutine("showMatch");
		GamePlay.instance.helpMatchHonyCombStage = 0;
		GamePlayUI.instance.isHelpOnScreen = false;
		GamePlayUI.instance.isGamePaused = false;
		Destroy(helpRoot);
		Destroy(gameObject.GetComponent<HelpMatchHonyComb>());
	}
	/// <summary>
	/// Ends the help from either step: stops the highlight loop, clears the help and pause flags,
	/// sets the honeycomb stage to 0, then destroys the root and this component, whose OnDisable
	/// drops the gesture handlers.
	/// </summary>
	public void finishThisHelp()
	{
		StopCoroutine("showMatch");
		GamePlayUI.instance.isHelpCompleted = false;
		GamePlayUI.instance.disablehelpOnScreen ();
		GamePlayUI.instance.isGamePaused = false;
		GamePlay.instance.helpMatchHonyCombStage = 0;
		Destroy(helpRoot);
		Destroy(gameObject.GetComponent<HelpMatchHonyComb>());
	}
	/// <summary>
	/// Repeats every 5 seconds of scaled time: it waits 2 s, fires CandyHightLight on each listed
	/// candy that still exists and has an Animator, waits 3 s, then starts a new copy of itself by
	/// name so StopCoroutine("showMatch") can still reach it.
	/// </summary>
	IEnumerator showMatch(){

		yield return new WaitForSeconds(2f);
		if (candyList.Count > 0)
		{
			foreach (GameObject candy in candyList)
			{
				if (candy != null && candy.GetComponent<Animator>() != null)
				{
					candy.GetComponent<Animator>().SetTrigger("CandyHightLight");
				}
			}
		}

		yield return new WaitForSeconds(3f);
		StartCoroutine("showMatch");
	}
}
