/*
 * Runs a three-step guided tutorial on the match board. Start builds an overlay canvas and dims
 * the board. It spotlights the blocks _BlockList[1..5][1], shows a localized hint and a hand
 * animation, then enables input. The public finish1Start2 and finish2Start3 each clear the
 * overlay's children and rebuild it for the next step, once input may resume and the game is
 * unpaused. Step three adds an OK button after a delay; a tap on it, or on SkipBtn, schedules
 * finishThisHelp, which resets shared GamePlayUI and GamePlay flags and destroys the overlay and
 * this component. Alongside, showMatch keeps retriggering a highlight animation on the candies in
 * candyList.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

public class HelpMatchRabbit : MonoBehaviour
{
	Transform block,candy;
	GameObject maskBg;
	GameObject helpRoot;
	Transform block1,block2;
	/// <summary>
	/// Candies whose Animator showMatch triggers. Step one fills it with five candies and step two
	/// with one; step three leaves step two's entry in place.
	/// </summary>
	List<GameObject> candyList = new List<GameObject>();
	/// <summary>
	/// Unity runs this coroutine when the component starts. isHelpCompleted is set before anything
	/// else, and finishThisHelp sets it back to false.
	/// </summary>
	IEnumerator Start()
	{
		GamePlayUI.instance.isHelpCompleted = true;
		boardCam = GameProcess.instance.boardCam;
		// Every tutorial object is parented under helpRoot, so one Destroy(helpRoot) in the finish
		// methods removes them all.
		helpRoot = new GameObject("HelpMatchRabbit");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3(0, 0, -500);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		// The added Canvas with overrideSorting and sortingOrder 2 draws the overlay above content
		// of lower sorting order on the gameplay canvas.
		helpRoot.AddComponent<Canvas>();
		helpRoot.GetComponent<Canvas>().overrideSorting = true;
		helpRoot.GetComponent<Canvas>().sortingOrder = 2;

		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().sortingOrder = 0;
		// Keeps the x and y of the anchored position and forces z to 0. The same block is repeated
		// in Start2 and Start3.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

		while(Singleton<StackManager>.Instance.PeekScreen().name != "GamePlay") yield return null;

		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);

		candyList.Clear();
		// The five target blocks are _BlockList[i][1] for i = 1..5, and the same indices feed
		// blockViewlist below; keep the two lists in step when changing the layout.
		candyList.Add(GamePlay.instance._BlockList[1][1]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][1]._Candy);
		candyList.Add(GamePlay.instance._BlockList[3][1]._Candy);
		candyList.Add(GamePlay.instance._BlockList[4][1]._Candy);
		candyList.Add(GamePlay.instance._BlockList[5][1]._Candy);

		// Started by name so that StopCoroutine("showMatch") in the finish methods can stop it.
		StartCoroutine("showMatch");

		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[1][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][1]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		// HelpMatchCandyCount holds the blocks of the current step; every step change and exit
		// path clears it first.
		GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
		// _BlockList[0][1] sits next to the five targets in the first index and is passed to
		// ViewCandyBlock separately.
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[0][1]);
		GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120, -380, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_rabbit_1");

		BlackBgHelp.instance.PortraitPosition = new Vector2(120, -440);
		BlackBgHelp.instance.LandScapePosition = new Vector2(360, 000);
		// Only LandscapeLeft and Portrait are handled; in any other orientation the dialog keeps
		// the localPosition set above.
		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// Delays scale with TimeDecreaseFactor: with a factor of 1 the hand starts after 0.2 s and
		// input returns 0.3 s later.
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.2f);

		StartCoroutine(BlackBgHelp.instance.HandAnim(blockViewlist));

		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
		Singleton<InputController>.Instance.EnableInput();
	}



	/// <summary>
	/// Set in Start and used by OnTouchUpEvent to turn screen points into rays.
	/// </summary>
	Camera boardCam;
	/// <summary>
	/// Cleared when Start3 begins and set by an OK tap; Start3 stays alive until it is true.
	/// </summary>
	bool taOKbtn;
	/// <summary>
	/// Logs the completed first move with the current level, clears the step-one spotlight, then
	/// starts Start2 by name.
	/// </summary>
	public void finish1Start2()
	{
		Singleton<FlurryController>.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_1_Completed",false,true,"Flurry;GoogleAnalytics;Firebase");
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		StartCoroutine("Start2");
	}
	IEnumerator Start2()
	{
		Singleton<InputController>.Instance.DisableInput();
		// Removes the dim background at once; the remaining children are destroyed after a 0.1 s
		// scaled pause.
		if(helpRoot.transform !=null && helpRoot.transform.Find("BlackBgHelp(Clone)") !=null)
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);
		// Destroy is deferred to the end of the frame, so removing children while iterating
		// helpRoot's transform does not disturb the loop.
		foreach(Transform child in helpRoot.transform)
		{
			Destroy(child.gameObject);
		}
		// Waits until InputController.canInput is true and the game is unpaused, then disables
		// input again after each wait so the player cannot touch the board while the step
		// rebuilds.
		Singleton<InputController>.Instance.DisableInput();
		while (!LannoLin.Controllers.InputController.canInput)
		{
			yield return null;
		}
		Singleton<InputController>.Instance.DisableInput();
		while(GamePlayUI.instance.isGamePaused)yield return null;
		Singleton<InputController>.Instance.DisableInput();

		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().sortingOrder = 0;
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);
		candyList.Clear();
		// Step two narrows the spotlight and highlight to the single block _BlockList[5][1], with
		// [4][1] passed to ViewCandyBlock.
		candyList.Add(GamePlay.instance._BlockList[5][1]._Candy);
		
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[5][1]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][1]);
		GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120, -380, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_rabbit_2");
		// Dialog positions differ per step; BlackBgHelp keeps them, presumably for later
		// orientation changes.
		BlackBgHelp.instance.PortraitPosition = new Vector2(120, 110);
		BlackBgHelp.instance.LandScapePosition = new Vector2(120, 245);
		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.2f);

		StartCoroutine(BlackBgHelp.instance.HandAnim(blockViewlist));

		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
		Singleton<InputController>.Instance.EnableInput();
	}

	public void finish2Start3()
	{
		Singleton<FlurryController>.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_2_Completed",false,true,"Flurry;GoogleAnalytics;Firebase");
		// Drops any pending GenerateOkBtn call before step three schedules a new one.
		CancelInvoke("GenerateOkBtn");
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		StartCoroutine("Start3");
	}
	/// <summary>
	/// The last step spotlights no block list and passes only [0][3] and [2][5] to ViewCandyBlock.
	/// </summary>
	IEnumerator Start3()
	{
		taOKbtn = false;
		if(helpRoot.transform.Find("BlackBgHelp(Clone)")!=null)
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);
		foreach(Transform child in helpRoot.transform)
		{
			Destroy(child.gameObject);
		}
		Singleton<InputController>.Instance.DisableInput();
		while (!LannoLin.Controllers.InputController.canInput)
		{
			yield return null;
		}
		Singleton<InputController>.Instance.DisableInput();
		while(GamePlayUI.instance.isGamePaused)yield return null;
		Singleton<InputController>.Instance.DisableInput();
		// BlackBgBlockDisable is called again here, after the waits, on top of the call in
		// finish2Start3.
		BlackBgHelp.instance.BlackBgBlockDisable();

		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().sortingOrder = 0;
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);

		List<BlockManager> blockViewlist = new List<BlockManager>();
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[0][3]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[2][5]);
		GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120, -380, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_rabbit_3");
		BlackBgHelp.instance.PortraitPosition = new Vector2(120, -220);
		BlackBgHelp.instance.LandScapePosition = new Vector2(120, -160);
		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// Hides the dialog's "tag" child in this step only.
		helpDialog.transform.Find("tag").gameObject.SetActive(false);
		// Input is enabled before the OK button appears, 0.5 × TimeDecreaseFactor seconds later.
		Singleton<InputController>.Instance.EnableInput();
		Invoke("GenerateOkBtn",0.5f * GamePlay.TimeDecreaseFactor);
		// Polls each frame until OnTouchUpEvent reports an OK tap.
		while(!taOKbtn)
			yield return null;
	}

	/// <summary>
	/// Instantiates the OK button inside the step-three dialog, which it finds by the name
	/// "HelpBox1(Clone)"; that child must exist when the Invoke fires. OnTouchUpEvent recognizes
	/// the button by its default clone name "btnPurple(Clone)".
	/// </summary>
	private void GenerateOkBtn()
	{
		GameObject okBtn = Instantiate(GamePlayUI.instance.PrefabbtnPurple) as GameObject;
		okBtn.transform.SetParent(helpRoot.transform.Find("HelpBox1(Clone)").transform);
		okBtn.transform.localPosition = new Vector3(-220, -150, -210);
		okBtn.transform.localScale = new Vector3(1.5f, 1.5f, 1);
		GameObject btnTxt = okBtn.transform.Find("btnTxt").gameObject;
		Text txt_btnTxt = btnTxt.GetComponent<Text>();
		txt_btnTxt.gameObject.AddComponent<LocaleText_uGUI>();
		txt_btnTxt.setTextWithID("ok");
	}

	/// <summary>
	/// The gesture handlers are added here and removed in OnDisable, so destroying this component
	/// also unhooks OnTouchUpEvent.
	/// </summary>
	void OnEnable()
	{
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}
	void OnDisable()
	{
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}
	/// <summary>
	/// The button is renamed "SkipBtn" because OnTouchUpEvent matches taps by that exact name.
	/// </summary>
	void GenerateSkipBtn()
	{
		GameObject skipbtn = Instantiate(GamePlayUI.instance.PrefabbtnSkip) as GameObject;
		skipbtn.name = "SkipBtn";
		skipbtn.transform.SetParent(helpRoot.transform);
		skipbtn.transform.localScale = new Vector3(1,1,1);
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -470, -210);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -360, -210);
		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			skipbtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		}
		else if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			skipbtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}
		GameObject btnTxt = skipbtn.transform.Find("btnTxt").gameObject;
		Text txt_btnTxt = btnTxt.GetComponent<Text>();
		txt_btnTxt.gameObject.AddComponent<LocaleText_uGUI>();
		txt_btnTxt.setTextWithID("txt_skip");
	}
	void OnTouchUpEvent(Vector2 pos)
	{
		Ray ray = boardCam.ScreenPointToRay(pos);
		// Layer mask 256 is 1 << 8, so only colliders on layer 8 within 10 units of the ray origin
		// are hit.
		RaycastHit2D ray2d = Physics2D.Raycast(ray.origin, ray.direction, 10f, 256);
		if (ray2d.collider != null)
		{
			// For an OK tap, setting taOKbtn ends Start3's wait. Input is briefly delayed, the tap
			// sound plays, and finishThisHelp runs 0.5 × TimeDecreaseFactor seconds later.
			if(ray2d.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
			{
				taOKbtn = true;
				Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
				Singleton<InputController>.Instance.EnableInput();
				Singleton<UIAudioController>.Instance.PlayButtonTapSound();
				Invoke ("finishThisHelp",0.5f * GamePlay.TimeDecreaseFactor);
			}


			// Skip clears the spotlight state immediately, then schedules the same finishThisHelp
			// as OK.
			if(ray2d.transform.name.Equals("SkipBtn") && InputController.canInput)
			{
				Singleton<UIAudioController>.Instance.PlayButtonTapSound();
				GamePlayUI.instance.HelpMatchCandyCount.Clear();
				BlackBgHelp.instance.BlackBgBlockDisable();
				Invoke ("finishThisHelp",0.5f * GamePlay.TimeDecreaseFactor);
			}

		}
	}
	/// <summary>
	/// A shorter teardown that stops the highlight loop, clears the help and pause flags and
	/// destroys the overlay and this component. Unlike finishThisHelp, it does not log, reset
	/// isHelpCompleted or call disablehelpOnScreen.
	/// </summary>
	void OnDisablefinishThisHelp()
	{
		StopCoroutine("showMatch");
		GamePlayUI.instance.isHelpOnScreen = false;
		GamePlayUI.instance.isGamePaused = false;
		GamePlay.instance.helpMatchRabbitStage = 0;
		Destroy(helpRoot);	
		Destroy(transform.GetComponent<HelpMatchRabbit>());
		
	}
	/// <summary>
	/// The normal exit: logs move three for the current level and clears the spotlight and step
	/// counter. It resets isHelpCompleted, isHelpOnScreen and isGamePaused, then destroys the
	/// overlay and this component, which also stops its remaining coroutines.
	/// </summary>
	public void finishThisHelp()
	{
		Singleton<FlurryController>.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_3_Completed",false,true,"Flurry;GoogleAnalytics;Firebase");
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		StopCoroutine("showMatch");
		GamePlayUI.instance.isHelpCompleted = false;
		GamePlay.instance.helpMatchRabbitStage = 0;
		GamePlayUI.instance.isHelpOnScreen = false;
		GamePlayUI.instance.disablehelpOnScreen();
		GamePlayUI.instance.isGamePaused = false;
		Destroy(helpRoot);
		Destroy(transform.GetComponent<HelpMatchRabbit>());
	}


	/// <summary>
	/// Waits 2 s, triggers "CandyHightLight" on each live candy in candyList, waits 3 s, then
	/// starts a fresh copy by name. Highlights therefore fire at 2 s, 7 s, 12 s and so on, unscaled
	/// by TimeDecreaseFactor.
	/// </summary>
	IEnumerator showMatch()
	{
		yield return new WaitForSeconds(2);
		if(candyList.Count > 0 ){
			foreach(GameObject candies in candyList){
				// Skips candies that are gone or lack an Animator.
				if(candies != null && candies.GetComponent<Animator>() != null){
					candies.GetComponent<Animator>().SetTrigger("CandyHightLight");
				}
			}
		}
		yield return new WaitForSeconds(3);
		StartCoroutine("showMatch");
	}
}
