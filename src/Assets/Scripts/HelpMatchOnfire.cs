/*
 * Runs a three-step on-fire tutorial overlay on top of the board. Start builds its own sorted
 * canvas root under the gameplay UI, dims the board, waits for the gameplay screen to be on top,
 * then shows a localized dialog and points the hand at block [5][7]. The public finish1Start2 and
 * finish2Start3 entry points advance the steps, and the public Start3 coroutine reveals rows 5 to
 * 8 and adds an OK button. Touch-up events are raycast against layer 8; tapping OK or Skip resets
 * the help flags and destroys helpRoot and this component. candyList is shared with the
 * self-restarting showMatch coroutine, which keeps pulsing the current target candy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

/// <summary>
/// Every object this tutorial creates is parented under helpRoot, so each step clears the previous
/// step by destroying helpRoot's children.
/// </summary>
public class HelpMatchOnfire : MonoBehaviour {
	
	Transform block,candy;
	/// <summary>
	/// Holds the candies that showMatch animates. Each step clears it and adds that step's single
	/// target candy, so the running highlight loop switches target without being restarted.
	/// </summary>
	List<GameObject> candyList = new List<GameObject>();
	GameObject maskBg;
	/// <summary>
	/// Root container with its own override-sorting Canvas. Every finish path destroys it.
	/// </summary>
	GameObject helpRoot;
	Transform block1,block2;
    /// <summary>
    /// Cached in Start and used by OnTouchUpEvent to turn screen touches into rays, so touches that
    /// arrive before Start runs would hit a null camera.
    /// </summary>
    Camera boardCam;
	/// <summary>
	/// Set only by an OK-button tap in OnTouchUpEvent. Start3 polls it every frame and does not
	/// complete until it is true.
	/// </summary>
	bool taOKbtn = false;

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so the waits below spread setup across
    /// frames. Input stays off until the last line re-enables it.
    /// </summary>
    IEnumerator Start () {
        // This flag stays true until finishThisHelp or finishThisHelpOkbtn sets it back to false.
        GamePlayUI.instance.isHelpCompleted = true;

        boardCam = GameProcess.instance.boardCam;

        helpRoot = new GameObject("HelpMatchOnfire");
        // A RectTransform lets the root be positioned and scaled like the other UI children of the
        // gameplay canvas.
        helpRoot.AddComponent<RectTransform>();

        helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -500f);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();

        // With override sorting at order 2, the help root draws above canvases with lower orders.
        // The on-fire container is raised to the same order, and the objective canvas is dropped
        // to 0 with override off, so it falls behind the dimmer. finishThisHelpok restores the
        // on-fire container and the objective canvas to these defaults.
        helpRoot.AddComponent<Canvas>();
        helpRoot.GetComponent<Canvas>().overrideSorting = true;
        helpRoot.GetComponent<Canvas>().sortingOrder = 2;

        GamePlayUI.instance.InitOnFireButton(0.3f, true);
        GamePlayUI.instance.onFireContainer.GetComponent<Canvas>().overrideSorting = true;
        GamePlayUI.instance.onFireContainer.GetComponent<Canvas>().sortingOrder = 2;        
        GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().sortingOrder = 0;
        GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().overrideSorting = false;
        GameObject blackBg = MonoBehaviour.Instantiate(GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
        blackBg.transform.SetParent(helpRoot.transform);

        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        // An opaque white tint shows the sprite at full strength. The next line zeroes only the z
        // of the anchored position and keeps x and y as the prefab had them.
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        // Polls once per frame until the top screen on the stack is named "GamePlay". If another
        // screen stays on top, the dialog is never created and input stays as it was.
        while (Singleton<StackManager>.Instance.PeekScreen().name != "GamePlay") {
			yield return null;
		}

        GameObject helpDialog1 = MonoBehaviour.Instantiate(GamePlayUI.instance.PrefabHelpBox1) as GameObject;
        helpDialog1.transform.SetParent(helpRoot.transform);
        // This local position is only a fallback. The orientation checks below overwrite the
        // anchored position for LandscapeLeft and Portrait, and any other orientation keeps this
        // value.
        helpDialog1.transform.localPosition = new Vector3(-120, -380.0f, -7.6f);
        helpDialog1.transform.localScale = Vector3.one;

        helpDialog1.GetComponent<RectTransform>().sizeDelta = new Vector2(450.0f, 300.0f);
		GameObject girl1 = helpDialog1.transform.Find("girl1").gameObject;
		girl1.SetActive(true);

		GameObject helptextObj = helpDialog1.transform.Find("HelpText").gameObject;
        Text helpText = helptextObj.GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        LocalizationExtention.setTextWithID(helpText, "txt_help_onfire_1");
        helpText.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-65, 82, -0.02f);
        helpText.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(350.0f, 120.0f);

        // The positions are stored on the shared BlackBgHelp instance rather than only applied
        // here. Step one uses the same value, (120, 150), for both orientations.
        BlackBgHelp.instance.PortraitPosition = new Vector2(120f, 150f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(120f, 150f);

        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, 9f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36f,9f);



        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;                     
        }



        List<BlockManager> blockViewlist = new List<BlockManager>();

        // The candy is placed in candyList before showMatch starts, so the first pulse, 2 seconds
        // later, hits block [5][7]. The coroutine is started by name so that the string-based
        // StopCoroutine("showMatch") calls in the finish paths can stop it.
        candyList.Clear();
        candyList.Add(GamePlay.instance._BlockList [5] [7]._Candy);
        StartCoroutine ("showMatch");
        blockViewlist.Add(GamePlay.instance._BlockList[5][7]);

        // HelpMatchCandyCount gets the same one-element list that BlackBgBlock uses to leave block
        // [5][7] undimmed.
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        // Block [5][1] is also made visible in step one, even though the hand points only at
        // [5][7].
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[5][1]);

        // With TimeDecreaseFactor = 1, the hand starts after 0.2 s and input returns 0.3 s later,
        // 0.5 s after the dialog appears. HandAnim is stopped by name first so that only one hand
        // animation runs.
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.2f);
        if (BlackBgHelp.instance != null)
        {
            BlackBgHelp.instance.StopCoroutine("HandAnim");
            BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);

        }
        GamePlayUI.instance.ShowOnFireButton(0f);
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);        
        Singleton<InputController>.Instance.EnableInput();
    }

    /// <summary>
    /// Advances from step one to step two. The unmasked block is cleared at once, and the rest of
    /// the teardown and rebuild runs in Start2.
    /// </summary>
    public void finish1Start2() {

        Singleton<FlurryController>.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_1_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");

        BlackBgHelp.instance.BlackBgBlockDisable();

        StartCoroutine("Start2");
    }
    /// <summary>
    /// Removes the hand, destroys every helpRoot child except the BlackBgHelp clone (keeping the
    /// clone but removing its hand child), then waits for input to be allowed and the game to be
    /// unpaused before rebuilding the overlay for block [5][4].
    /// </summary>
    IEnumerator Start2()
    {
        Singleton<InputController>.Instance.DisableInput();
        if (BlackBgHelp.instance != null && BlackBgHelp.instance.hand != null)
        {
            Destroy(BlackBgHelp.instance.hand);
        }
        yield return new WaitForSeconds(0.1f * GamePlay.TimeDecreaseFactor);

        foreach (Transform child in helpRoot.transform)
        {
            if (child.name != "BlackBgHelp(Clone)")
            {
                Destroy(child.gameObject);
            }
            else if (child.Find("hand") != null)
            {
                Destroy(child.Find("hand").gameObject);
            }
        }
        Singleton<InputController>.Instance.DisableInput();


        // Input was just disabled, so this loop waits until other code sets canInput back to true,
        // and then input is disabled again. If canInput never becomes true, step two never
        // appears.
        while (!InputController.canInput)
        {
            yield return null;
        }
        Singleton<InputController>.Instance.DisableInput();

        while (GamePlayUI.instance.isGamePaused)
        {
            yield return null;
        }

        // The kept black background is faded out before all children, including that background,
        // are destroyed 0.1 × factor seconds later.
        if (helpRoot.transform != null && helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            helpRoot.transform.Find("BlackBgHelp(Clone)").transform.Find("BlackBg").gameObject.FadeOutAlpha(0.2f, 0.0f, true);

        }
        yield return new WaitForSeconds(0.1f * GamePlay.TimeDecreaseFactor);


        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        Singleton<InputController>.Instance.DisableInput();
        // A zero-length WaitForSeconds still yields, so the Destroy calls above take effect before
        // the new background and dialog are created. Without the yield, name lookups such as
        // Find("BlackBgHelp(Clone)") could return the old objects.
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0f);
                
        
        GamePlayUI.instance.onFireContainer.GetComponent<Canvas>().overrideSorting = true;       
        GamePlayUI.instance.onFireContainer.GetComponent<Canvas>().sortingOrder = 2;

        Singleton<InputController>.Instance.DisableInput();
        GamePlayUI.instance.ShowOnFireButton(0f);

        GameObject blackBg = MonoBehaviour.Instantiate(GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
        blackBg.transform.SetParent(helpRoot.transform);

        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        GameObject helpDialog = MonoBehaviour.Instantiate(GamePlayUI.instance.PrefabHelpBox1) as GameObject;
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120f, -380.0f, -7.6f);
        helpDialog.transform.localScale = Vector3.one;
        // The step-two dialog is 30 units taller than step one's (330 vs 300), and girl1 is moved
        // explicitly. The landscape position (-80, 200) differs from the portrait position (120,
        // 100).
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(450.0f, 330.0f);
        GameObject girl1 = helpDialog.transform.Find("girl1").gameObject;
        girl1.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(6.5f, -55, 0);
        girl1.SetActive(true);
        GameObject helptextObj = helpDialog.transform.Find("HelpText").gameObject;
        Text helpText = helptextObj.GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        LocalizationExtention.setTextWithID(helpText, "txt_help_onfire_2");
        helpText.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-65, 82, -0.02f);
        helpText.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(350.0f, 120.0f);

        BlackBgHelp.instance.PortraitPosition = new Vector2(120f, 100f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-80f, 200f);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, 9f);

        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36f, 9f);

        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        List<BlockManager> blockViewlist = new List<BlockManager>();
        candyList.Clear();
        // Step two targets block [5][4]. Unlike step one, no extra block is passed to
        // ViewCandyBlock, and showMatch is not restarted because the loop from Start is still
        // running and reads the updated candyList.
        candyList.Add(GamePlay.instance._BlockList [5] [4]._Candy);
        blockViewlist.Add(GamePlay.instance._BlockList[5][4]);

        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.2f);
        if (BlackBgHelp.instance != null)
        {
            BlackBgHelp.instance.StopCoroutine("HandAnim");
            BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);

        }

        GamePlayUI.instance.ShowOnFireButton(0f);

        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
        Singleton<InputController>.Instance.EnableInput();
    }

    /// <summary>
    /// Removes the dialog and the hand at once, but keeps the BlackBgHelp clone. StartRemoveBlack
    /// then destroys everything left under helpRoot after a longer delay.
    /// </summary>
    public void finish2Start3() {

        Singleton<FlurryController>.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_2_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");
        BlackBgHelp.instance.BlackBgBlockDisable();

        foreach (Transform child in helpRoot.transform)
        {
            if (child.name != "BlackBgHelp(Clone)")
            {
                Destroy(child.gameObject);
            }
            else if (child.Find("hand") != null)
            {
                Destroy(child.Find("hand").gameObject);
            }
        }  
        StartCoroutine("StartRemoveBlack");
    }   

    IEnumerator StartRemoveBlack()
    {
        if (BlackBgHelp.instance != null && BlackBgHelp.instance.hand != null)
        {
            Destroy(BlackBgHelp.instance.hand);
        }

        // At factor 1 the dim background stays on screen for 1.5 s before all remaining children
        // are destroyed.
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1.5f);       
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Step three shows a dialog over a revealed area and then blocks until taOKbtn is set. It is
    /// public and is not started anywhere else in this class.
    /// </summary>
    public IEnumerator Start3()
    {

        BlackBgHelp.instance.BlackBgBlockDisable();    
        if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);    
        }

        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);

        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        Singleton<InputController>.Instance.DisableInput();
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
        // Input is re-enabled 0.5 × factor seconds after the clear, before the new overlay is
        // built. Taps are therefore accepted during step three, and the OK button relies on that.
        Singleton<InputController>.Instance.EnableInput();

        GamePlayUI.instance.onFireContainer.GetComponent<Canvas>().overrideSorting = true;        
        GamePlayUI.instance.onFireContainer.GetComponent<Canvas>().sortingOrder = 2;
        BlackBgHelp.instance.BlackBgBlockDisable();
        GameObject blackBg = MonoBehaviour.Instantiate(GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
        blackBg.transform.SetParent(helpRoot.transform);

        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);
        GameObject helpDialog = MonoBehaviour.Instantiate(GamePlayUI.instance.PrefabHelpBox1) as GameObject;
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120f, -380.0f, -7.6f);
        helpDialog.transform.localScale = Vector3.one;

        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        LocalizationExtention.setTextWithID(helpText, "txt_help_onfire_3");

        List<BlockManager> blockViewlist = new List<BlockManager>();
        // An empty list is passed, so BlackBgBlock leaves no single target block, and
        // HelpMatchCandyCount ends up empty. The visible area comes only from the ViewCandyBlock
        // calls that follow.
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

        // The reveal builds a funnel shape row by row: rows 5 and 6 across columns 0 to 8, row 7
        // across columns 2 to 6, and row 8 across columns 3 to 5. A 0.01 × factor wait separates
        // each row.
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[5][0]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[5][1]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[5][2]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[5][3]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[5][4]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[5][5]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[5][6]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[5][7]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[5][8]);

        yield return new WaitForSeconds(0.01f * GamePlay.TimeDecreaseFactor);

        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[6][0]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[6][1]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[6][2]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[6][3]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[6][4]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[6][5]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[6][6]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[6][7]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[6][8]);
        yield return new WaitForSeconds(0.01f * GamePlay.TimeDecreaseFactor);

        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[7][2]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[7][3]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[7][4]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[7][5]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[7][6]);
        yield return new WaitForSeconds(0.01f * GamePlay.TimeDecreaseFactor);

        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[8][3]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[8][4]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[8][5]);


        BlackBgHelp.instance.PortraitPosition = new Vector2(120f, 150f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(150f, 230f);

        BlackBgHelp.instance.PortraitTagPosition = new Vector2(0f, -90);

        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(0f, 0f);

        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        // The dialog's tag child is hidden in this step only. The tag positions set above are
        // still written to the shared instance.
        helpDialog.transform.Find("tag").gameObject.SetActive(false);
        // The OK button is added 0.5 × factor seconds later through Invoke. The loop then polls
        // each frame, so this coroutine finishes on the frame after the OK tap.
        Invoke("GenerateOkBtn", 0.5f * GamePlay.TimeDecreaseFactor);
        while (!taOKbtn)
        {
            yield return null;
        }
    }

    /// <summary>
    /// The button is parented to the first child named "HelpBox1(Clone)", which is the dialog
    /// created in Start3. If that dialog has already been destroyed, Find returns null and the call
    /// below throws.
    /// </summary>
    void GenerateOkBtn()
    {

        GameObject btnOk = MonoBehaviour.Instantiate(GamePlayUI.instance.PrefabbtnPurple) as GameObject;
        // OnTouchUpEvent recognizes this button by the name "btnPurple(Clone)" and only when the
        // raycast against layer 8 hits its collider. The prefab's name and layer must stay in step
        // with that check.
        btnOk.transform.SetParent(helpRoot.transform.Find("HelpBox1(Clone)").transform);
        btnOk.transform.localPosition = new Vector3(-220f, -150f, -210f);
        btnOk.transform.localScale = new Vector3(1.5f, 1.5f, 1f);

        GameObject go = btnOk.transform.Find("btnTxt").gameObject;
        UnityEngine.UI.Text txt = go.GetComponent<UnityEngine.UI.Text>();
        txt.gameObject.AddComponent<LocaleText_uGUI>();
        LocalizationExtention.setTextWithID(txt, "ok");

    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keep the handler pairs balanced. Destroying
    /// this component calls OnDisable, so a torn-down tutorial no longer receives taps.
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
    /// The object is renamed "SkipBtn" because OnTouchUpEvent matches that exact name. As with the
    /// dialog, only LandscapeLeft and Portrait get an explicit anchored position.
    /// </summary>
    void GenerateSkipBtn()
    {
        GameObject btnSkipObj = MonoBehaviour.Instantiate(GamePlayUI.instance.PrefabbtnSkip) as GameObject;
        btnSkipObj.name = "SkipBtn";
        btnSkipObj.transform.SetParent(helpRoot.transform);
        btnSkipObj.transform.localScale = new Vector3(1, 1, 1);
        btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -470f, -210f);
        btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -360f, -210);
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            btnSkipObj.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            btnSkipObj.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
        }


        GameObject go = btnSkipObj.transform.Find("btnTxt").gameObject;
        UnityEngine.UI.Text txt = go.GetComponent<UnityEngine.UI.Text>();
        txt.gameObject.AddComponent<LocaleText_uGUI>();
        LocalizationExtention.setTextWithID(txt, "txt_skip");
    }

    /// <summary>
    /// Casts a 2D ray 10 units from the board camera's screen ray, masked to layer 8 only (1
    /// &lt;&lt; 8 = 256), so UI colliders on other layers never count. Both buttons are ignored
    /// while canInput is false.
    /// </summary>
    private void OnTouchUpEvent(Vector2 pos)
    { 
      
        Ray r2 = boardCam.ScreenPointToRay(pos);
        RaycastHit2D hit2 = Physics2D.Raycast(r2.origin, r2.direction, 10, 1 << 8);

        if (hit2.collider != null)
        {
            if (hit2.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
            {
                // Setting the flag releases Start3's wait loop. Input is disabled right away, so a
                // second tap on OK during the fade is ignored.
                taOKbtn = true;

                BlackBgHelp.instance.BlackBgBlockDisable();
                Singleton<InputController>.Instance.DisableInput();
                Singleton<UIAudioController>.Instance.PlayButtonTapSound();
                
                StartCoroutine("finishThisHelpok");
                
            }

            if (hit2.transform.name.Equals("SkipBtn") && InputController.canInput)
            {
                Singleton<UIAudioController>.Instance.PlayButtonTapSound();
                // The Skip path clears the unmasked candy list and finishes 0.1 × factor seconds
                // later by calling finishThisHelp through Invoke. It does not disable input
                // itself.
                GamePlayUI.instance.HelpMatchCandyCount.Clear();
                BlackBgHelp.instance.BlackBgBlockDisable();
          
                Invoke("finishThisHelp", 0.1f * GamePlay.TimeDecreaseFactor);

            }
        }
    }

    /// <summary>
    /// Tears down the tutorial without logging, without the hint spawn and without restoring canvas
    /// sorting. It only resets the stage, help and pause flags and destroys helpRoot and this
    /// component.
    /// </summary>
    private void OnDisablefinishThisHelp()
    {
        StopCoroutine("showMatch");
        GamePlay.instance.helpMatchOnfireStage = 0;

        GamePlayUI.instance.isHelpOnScreen = false;
        GamePlayUI.instance.isGamePaused = false;
        Destroy(helpRoot);
        // Destroying this component also ends every coroutine it started and unhooks the gesture
        // events through OnDisable.
        Destroy(this.transform.GetComponent<HelpMatchOnfire>());
    }
    
    /// <summary>
    /// Logs the third move as completed, returns the on-fire container to normal sorting and spawns
    /// the "OnfireHintHelp" hint. It then resets the shared help flags and destroys helpRoot and
    /// this component. Input is left disabled here.
    /// </summary>
    public void finishThisHelp()
    {

        Singleton<FlurryController>.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_3_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");

        GamePlayUI.instance.onFireContainer.GetComponent<Canvas>().sortingOrder = 0;
        GamePlayUI.instance.onFireContainer.GetComponent<Canvas>().overrideSorting = false;
        Singleton<InputController>.Instance.DisableInput();
        GamePlayUI.instance.SpawnOnFirehelp("OnfireHintHelp");
        StopCoroutine("showMatch");
        GamePlay.instance.helpMatchOnfireStage = 0;
        GamePlayUI.instance.isHelpCompleted = false;

        GamePlayUI.instance.disablehelpOnScreen();

        GamePlayUI.instance.isGamePaused = false;
        Destroy(helpRoot);
        Destroy(this.transform.GetComponent<HelpMatchOnfire>());
    }

    /// <summary>
    /// Runs after an OK tap. It restores both canvases to default sorting, fades and destroys the
    /// overlay, and then waits 2.5 × factor seconds before finishThisHelpOkbtn resets state. During
    /// that wait, helpRoot is empty but still exists.
    /// </summary>
    IEnumerator finishThisHelpok()
    {
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);

        GamePlayUI.instance.onFireContainer.GetComponent<Canvas>().sortingOrder = 0;
        GamePlayUI.instance.onFireContainer.GetComponent<Canvas>().overrideSorting = false;

        GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().sortingOrder = 0;
        GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().overrideSorting = false;
        StopCoroutine("showMatch");
        Singleton<InputController>.Instance.DisableInput();

        // helpRoot.transform is checked before the lookup, and the fade runs only if a BlackBgHelp
        // clone is still present.
        if (helpRoot.transform != null && helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            helpRoot.transform.Find("BlackBgHelp(Clone)").transform.Find("BlackBg").gameObject.FadeOutAlpha(0.2f, 0.0f, true);

        }
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);

        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        Invoke("finishThisHelpOkbtn", 2.5f * GamePlay.TimeDecreaseFactor);
    }

    /// <summary>
    /// Finishes the OK path with the same flag resets and hint spawn as finishThisHelp, but skips
    /// the analytics event and the sorting changes. finishThisHelpok has already restored the
    /// sorting.
    /// </summary>
    void finishThisHelpOkbtn()
    {

        GamePlay.instance.helpMatchOnfireStage = 0;
        Singleton<InputController>.Instance.DisableInput();
        GamePlayUI.instance.isHelpCompleted = false;

        GamePlayUI.instance.disablehelpOnScreen();

        GamePlayUI.instance.isGamePaused = false;

        GamePlayUI.instance.SpawnOnFirehelp("OnfireHintHelp");

        Destroy(helpRoot);
        Destroy(this.transform.GetComponent<HelpMatchOnfire>());
    }    

    /// <summary>
    /// Waits 2 s, triggers the CandyHightLight animator on each live candy, waits 3 s and restarts
    /// itself by name. This gives one pulse every 5 s. The waits are not scaled by
    /// TimeDecreaseFactor. Destroyed candies compare equal to null in Unity and are skipped.
    /// </summary>
    IEnumerator showMatch()
    {
        yield return new WaitForSeconds(2f);
        if (candyList.Count > 0)
        {
            foreach (GameObject candy in candyList)
            {
                if (candy != null)
                {
                    if (candy.GetComponent<Animator>() != null)
                    {
                        candy.GetComponent<Animator>().SetTrigger("CandyHightLight");
                    }
                }
            }
        }
        yield return new WaitForSeconds(3f);
        // Because each cycle restarts the coroutine by name, StopCoroutine("showMatch") ends the
        // loop as long as it is called on this same component.
        StartCoroutine("showMatch");
    }


}
