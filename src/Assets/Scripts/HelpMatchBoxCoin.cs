/*
 * Runs a three-stage tutorial overlay on the board. Each stage builds a help layer under one
 * shared root object, marks a fixed set of cells from GamePlay.instance._BlockList, shows a
 * localized hint box and a hand animation, then turns input back on. Start builds stage one;
 * finish1Start2 and finish2Start3 clear the current marks and launch the next stage's coroutine,
 * and finish3Start4 clears the last stage. The active stage's cells are kept both in candyList,
 * whose candies showMatch pulses on a repeating timer, and in
 * GamePlayUI.instance.HelpMatchCandyCount. finishThisHelp stops the pulse, resets the help state,
 * resumes the game and destroys the overlay and this component.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LannoLin;
using LannoLin.Controllers;

public class HelpMatchBoxCoin : MonoBehaviour
{
	Transform block;
	Transform candy;

	private GameObject maskBg;
	/// <summary>
	/// Parent of every object the tutorial creates, so destroying it in finishThisHelp removes the
	/// whole overlay at once.
	/// </summary>
	private GameObject helpRoot;
	private Transform block1;
	private Transform block2;
	/// <summary>
	/// Cached in Start because OnTouchUpEvent casts its rays through this camera.
	/// </summary>
	private Camera boardCam;

	/// <summary>
	/// Candies of the current stage's cells. Each stage clears and refills it, and showMatch
	/// rereads it on every cycle, so a new stage's cells are pulsed from the next cycle on.
	/// </summary>
	List<GameObject> candyList = new List<GameObject>();

	IEnumerator Start()
	{

		// Set true for the whole tutorial and set back to false only in finishThisHelp.
		GamePlayUI.instance.isHelpCompleted = true;

		boardCam = GameProcess.instance.boardCam;

		helpRoot = new GameObject ("HelpMatchBoxCoin");

		helpRoot.AddComponent<RectTransform> ();
		// The RectTransform is added before parenting so the root behaves as a UI element of the
		// gameplay canvas.
		helpRoot.transform.SetParent (GamePlayUI.instance.GamePlayUICanvas.transform);

		helpRoot.transform.localPosition = new Vector3(0,0,-500f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		// A nested Canvas with overrideSorting and sortingOrder 2 draws the help layer above
		// parent-canvas content with a lower order.
		helpRoot.AddComponent<Canvas> ();
		helpRoot.GetComponent<Canvas> ().overrideSorting = true;
		helpRoot.GetComponent<Canvas> ().sortingOrder = 2;



		GameObject blackBg = Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent (helpRoot.transform);

		// Keeps the instantiated anchored x and y but forces z to 0, so the background lies on the
		// help root's plane.
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0f);


		// Only the prefab's inner "BlackBg" child is hidden; the rest of the prefab stays active.
		blackBg.transform.Find("BlackBg").gameObject.SetActive (false);

        // These are values on the shared BlackBgHelp singleton, so each stage writes them again
        // before using it.
        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);
        List<BlockManager> blockViewlist = new List<BlockManager>();
		candyList.Clear();
		// Stage one uses four fixed cells: [1][3], [2][3], [3][4] and [4][4]. The board must
		// contain those indices, or this indexing throws.
		candyList.Add(GamePlay.instance._BlockList[1][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[3][4]._Candy);
		candyList.Add(GamePlay.instance._BlockList[4][4]._Candy);
		// Started by name so that StopCoroutine("showMatch") in finishThisHelp can stop it. It
		// first reads candyList after 2 s, by which time the list above is filled.
		StartCoroutine("showMatch");
        blockViewlist.Add(GamePlay.instance._BlockList[1][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		// Cleared and refilled so the list holds only this stage's cells, the same ones passed to
		// BlackBgBlock.
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);	
		GameObject helpDialog = Instantiate (GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120f,-380f,-7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		// LocaleText_uGUI is added before setTextWithID, which sets the hint from the localization
		// key.
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_help_matchBoxCoin_2");
        BlackBgHelp.instance.PortraitPosition = new Vector2(0f, -300f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(0f, -200f);

		// Only LandscapeLeft and Portrait move the box. In any other orientation it keeps the
		// localPosition (-120, -380, -7.6) set above.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// Delays scale with TimeDecreaseFactor. At 1 the hand animation starts after 0.2 s and
		// input returns 0.3 s later; at 0.5 these become 0.1 s and 0.15 s.
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.2f);

        StartCoroutine(BlackBgHelp.instance.HandAnim(blockViewlist));
        yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.3f);

        Singleton<InputController>.Instance.EnableInput ();

	}

	/// <summary>
	/// Clears stage one's marks at once, then Start2 tears down the old overlay and builds stage
	/// two.
	/// </summary>
	public void finish1Start2()
	{
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();

        StartCoroutine("Start2");
	}

	IEnumerator Start2()
	{
		// Input is turned off before teardown so no touch acts on a half-removed overlay.
		Singleton<InputController>.Instance.DisableInput ();

        // Finds the previous background by its Instantiate name, which carries Unity's "(Clone)"
        // suffix, and removes it before the short wait.
        if (helpRoot.transform!= null && helpRoot.transform.Find("BlackBgHelp(Clone)")!= null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }

        yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.1f);

		// Removes the remaining children of the previous stage, such as the hint box. Destroy
		// takes effect at the end of the frame, so the loop still walks the full child list.
		foreach (Transform child in helpRoot.transform) 
		{
			Destroy (child.gameObject);
		}

		Singleton<InputController>.Instance.DisableInput ();

		// Waits until InputController.canInput is true and the game is unpaused. Input is disabled
		// again after each wait so it stays off while stage two is built.
		while (!InputController.canInput) {
			yield return null;
		}

		Singleton<InputController>.Instance.DisableInput ();

		while (GamePlayUI.instance.isGamePaused) {
			yield return null;
		}

		Singleton<InputController>.Instance.DisableInput ();


		GameObject blackBg = Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent (helpRoot.transform);

		blackBg.transform.Find("BlackBg").gameObject.SetActive (false);



		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0f);

        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);
        List<BlockManager> blockViewlist = new List<BlockManager>();
		candyList.Clear();
		// Stage two marks five cells: [7][2], [7][3], [6][4], [5][4] and [4][4]. candyList and
		// blockViewlist list them in the same order.
		candyList.Add(GamePlay.instance._BlockList[7][2]._Candy);
		candyList.Add(GamePlay.instance._BlockList[7][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[6][4]._Candy);
		candyList.Add(GamePlay.instance._BlockList[5][4]._Candy);
		candyList.Add(GamePlay.instance._BlockList[4][4]._Candy);
		blockViewlist.Add(GamePlay.instance._BlockList[7][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[7][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);
		GameObject helpDialog = Instantiate (GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120f,-380f,-7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_help_matchBoxCoin_3");
        // This stage places the hint higher than stage one: portrait (0, 50) and landscape (0,
        // 150), against (0, -300) and (0, -200).
        BlackBgHelp.instance.PortraitPosition = new Vector2(0f, 50f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(0f, 150f);
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.2f);

        StartCoroutine(BlackBgHelp.instance.HandAnim(blockViewlist));

        yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.3f);

		Singleton<InputController>.Instance.EnableInput ();

	}

	public void finish2Start3()
	{
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();

		StartCoroutine("Start3");
	}

	/// <summary>
	/// Follows the same teardown, wait and rebuild steps as Start2, with the third stage's cells,
	/// key and positions.
	/// </summary>
	IEnumerator Start3()
	{
		Singleton<InputController>.Instance.DisableInput ();

        if (helpRoot.transform != null && helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }


        yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.1f);

		foreach (Transform child in helpRoot.transform) 
		{
			Destroy (child.gameObject);
		}

		Singleton<InputController>.Instance.DisableInput ();

		while (!InputController.canInput) {
			yield return null;
		}

		Singleton<InputController>.Instance.DisableInput ();

		while (GamePlayUI.instance.isGamePaused) {
			yield return null;
		}

		Singleton<InputController>.Instance.DisableInput ();


		GameObject blackBg = Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent (helpRoot.transform);

		blackBg.transform.Find("BlackBg").gameObject.SetActive (false);



		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0f);

        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);
        List<BlockManager> blockViewlist = new List<BlockManager>();
		candyList.Clear();
		// Stage three marks ten cells, [0][0] through [4][4], with [4][4] shared with both earlier
		// stages.
		candyList.Add(GamePlay.instance._BlockList [0] [0]._Candy);
		candyList.Add(GamePlay.instance._BlockList [1] [0]._Candy);
		candyList.Add(GamePlay.instance._BlockList [2] [0]._Candy);
		candyList.Add(GamePlay.instance._BlockList [3] [0]._Candy);
		candyList.Add(GamePlay.instance._BlockList [3] [1]._Candy);
		candyList.Add(GamePlay.instance._BlockList [4] [1]._Candy);
		candyList.Add(GamePlay.instance._BlockList [5] [2]._Candy);
		candyList.Add(GamePlay.instance._BlockList [5] [3]._Candy);
		candyList.Add(GamePlay.instance._BlockList [5] [4]._Candy);
		candyList.Add(GamePlay.instance._BlockList [4] [4]._Candy);
		
		blockViewlist.Add(GamePlay.instance._BlockList[0][0]);
        blockViewlist.Add(GamePlay.instance._BlockList[1][0]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][0]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][0]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);
		GameObject helpDialog = Instantiate (GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120f,-380f,-7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_help_matchBoxCoin_4");
        // Portrait is shifted 30 units right here, unlike the two earlier stages.
        BlackBgHelp.instance.PortraitPosition = new Vector2(30f, 80f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(0f, 200f);
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.2f);

        StartCoroutine(BlackBgHelp.instance.HandAnim(blockViewlist));

        yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.3f);

		Singleton<InputController>.Instance.EnableInput ();

	}

	/// <summary>
	/// Last transition: it clears the third stage's marks the same way the other finish methods do.
	/// </summary>
	public void finish3Start4()
	{
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();

		StartCoroutine("finishThisHelp");

	}

	/// <summary>
	/// Touch-up and mouse-button-up gestures share one handler. OnDisable removes both, which also
	/// happens when finishThisHelp destroys this component.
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
	
	void OnTouchUpEvent(Vector2 pos)
	{
		// The ray comes from the board camera, and the 2D cast reaches distance 10 and only hits
		// colliders on layer 8, since the mask is 256 = 1 << 8.
		Ray ray = boardCam.ScreenPointToRay(pos);
		RaycastHit2D hitInfo = Physics2D.Raycast (ray.origin, ray.direction, 10, 256);

		if (hitInfo.collider != null)
		{
			// Buttons are recognized by object name, and each reacts only while
			// InputController.canInput is true.
			if(hitInfo.transform.name.Equals("btnPurple(Clone)") && InputController.canInput )
			{
				Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
				Singleton<InputController>.Instance.EnableInput();
				Singleton<UIAudioController>.Instance.PlayButtonTapSound();
			}
			// Skip clears the marks at once and calls finishThisHelp after 0.5 ×
			// TimeDecreaseFactor seconds, which is 0.5 s at factor 1.
			if(hitInfo.transform.name.Equals("SkipBtn") && InputController.canInput )
			{
				Singleton<UIAudioController>.Instance.PlayButtonTapSound();
        		GamePlayUI.instance.HelpMatchCandyCount.Clear();
        		BlackBgHelp.instance.BlackBgBlockDisable();

				Invoke("finishThisHelp", 0.5f * GamePlay.TimeDecreaseFactor);
			}

		}
	}

	/// <summary>
	/// The button is renamed "SkipBtn" so that the name check in OnTouchUpEvent matches it. Its two
	/// layout positions are written to the btnSkip singleton, then one is applied by orientation.
	/// </summary>
	void GenerateSkipBtn()
	{
		GameObject skipBtn = Instantiate (GamePlayUI.instance.PrefabbtnSkip);
		skipBtn.name = "SkipBtn";
		skipBtn.transform.SetParent (helpRoot.transform);
		skipBtn.transform.localScale = new Vector3(1f,1f,1f);
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3 (0f, -470f, -210f);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3 (0f, -350f, -210f);
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}


		GameObject btnSkipTxt = skipBtn.transform.Find("btnTxt").gameObject;
		Text btnSkipText = btnSkipTxt.GetComponent<Text>();
		btnSkipText.gameObject.AddComponent<LocaleText_uGUI> ();
		btnSkipText.setTextWithID ("txt_skip");
	}


	/// <summary>
	/// Ends the tutorial from any stage. Every step resets shared state, so calling it twice is not
	/// a concern.
	/// </summary>
	public void finishThisHelp()
    {
        // Stopping by name ends every running showMatch, including the copy each cycle starts for
        // itself.
        StopCoroutine("showMatch");

        // Resets the stage counter on GamePlay to 0 and clears the shared cell list before the
        // game resumes.
        GamePlay.instance.helpMatchBoxCoinStage = 0;
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.isHelpCompleted = false;
        GamePlayUI.instance.disablehelpOnScreen();
        GamePlayUI.instance.isGamePaused = false;
        GamePlayUI.instance.ResumeGame();
		// Removing the root removes every overlay object. Removing the component then stops its
		// coroutines and, through OnDisable, its gesture handlers.
		Destroy (helpRoot);
		Destroy(this.transform.GetComponent<HelpMatchBoxCoin>());
	}
    /// <summary>
    /// Pulses the current candies every 5 s: it waits 2 s, triggers "CandyHightLight" on each candy
    /// that still exists and has an Animator, waits 3 s, and starts a fresh copy of itself by name.
    /// </summary>
    IEnumerator showMatch()
    {
        yield return new WaitForSeconds(2f);

        if (candyList.Count > 0)
        {
            foreach (GameObject t in candyList)
            {
                // Cells can lose their candy during play, so missing objects or objects without an
                // Animator are skipped instead of failing the loop.
                if (t != null && t.GetComponent<Animator>() != null)
                {
                    t.GetComponent<Animator>().SetTrigger("CandyHightLight");
                }
            }
        }

        yield return new WaitForSeconds(3f);
        StartCoroutine("showMatch");
    }
}
