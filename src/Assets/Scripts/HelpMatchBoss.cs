/*
 * Runs a three-stage tutorial overlay for a boss match level. Start builds a sorted canvas root
 * under the gameplay UI, dims the board, spotlights five board blocks and the three boss objective
 * images, and shows a localized help box and a hand animation. The public stage methods tear the
 * overlay down and rebuild it with a different spotlight and text. Taps are raycast against layer
 * 8 to catch the OK and skip buttons, and finishThisHelp undoes the sorting, pause and help flags
 * before destroying both the overlay root and this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class HelpMatchBoss : MonoBehaviour
{
    /// <summary>
    /// Objects whose Animator receives the highlight trigger in showMatch. Each stage clears and
    /// refills it, so the looping highlight always follows the current stage.
    /// </summary>
    private List<GameObject> candyList = new List<GameObject>();
    private Transform block;
    private Transform candy;

    private GameObject maskBg;

    /// <summary>
    /// Parent of every overlay object this script creates, so destroying it in finishThisHelp
    /// removes the whole overlay in one call.
    /// </summary>
    private GameObject helpRoot;

    private Transform block1;
    private Transform block2;
    /// <summary>
    /// Taken from GameProcess at start and used by OnTouchUpEvent to turn screen taps into rays.
    /// </summary>
    private Camera boardCam;

    /// <summary>
    /// Set only by an OK tap in OnTouchUpEvent. Start3 yields every frame until it becomes true.
    /// </summary>
    private bool taOKbtn;


    // Use this for initialization
    private IEnumerator Start()
    {
        // Set here and reset to false in finishThisHelp, so the flag spans the whole life of this
        // help.
        GamePlayUI.instance.isHelpCompleted = true;

        boardCam = GameProcess.instance.boardCam;

        helpRoot = new GameObject("HelpMatchBoss");
        // The RectTransform lets the root sit inside the UI canvas, and the z of -500 places it in
        // front of the board.
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -500);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();
        // Its own Canvas with overrideSorting at order 2 draws the overlay above the base gameplay
        // canvas.
        helpRoot.AddComponent<Canvas>();
        helpRoot.GetComponent<Canvas>().overrideSorting = true;
        helpRoot.GetComponent<Canvas>().sortingOrder = 2;

        // The on-fire container is raised to the same order 2 so it stays visible above the
        // dimmer. finishThisHelp sets it back to order 0 with override off.
        GamePlayUI.instance.onFireContainer.GetComponent<Canvas>().overrideSorting = true;
        GamePlayUI.instance.onFireContainer.GetComponent<Canvas>().sortingOrder = 2;

        var blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().sortingOrder = 0;
        // Full opacity for the dimming sprite. Its colour tint comes from the sprite itself, since
        // RGB is white.
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

        // Keeps the anchored x and y but flattens z to 0, so the background sits on the root's
        // plane.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        // Polls every frame until the screen on top of the stack is named "GamePlay", so the
        // tutorial content appears only once any screen covering the game has closed.
        while (Singleton<StackManager>.Instance.PeekScreen().name != "GamePlay")
        {
            yield return null;
        }

        // The objective arrow shown here is hidden again in finishThisHelp.
        GamePlayUI.instance.ObjectiveRoot.parent.transform.Find("arrow").gameObject.SetActive(true);

        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);

        var blockViewlist = new List<BlockManager>();

        candyList.Clear();

        // The same five cells are added to blockViewlist below in the same order. Their candies
        // are highlighted, and the blocks themselves are spotlighted and counted.
        candyList.Add(GamePlay.instance._BlockList[1][3]._Candy);
        candyList.Add(GamePlay.instance._BlockList[1][2]._Candy);
        candyList.Add(GamePlay.instance._BlockList[0][2]._Candy);
        candyList.Add(GamePlay.instance._BlockList[0][3]._Candy);
        candyList.Add(GamePlay.instance._BlockList[0][4]._Candy);

        // Assumes BossObjectiveContainer has at least three children, each with an "img-objective"
        // child. Otherwise GetChild or the Find result throws.
        candyList.Add(GamePlayUI.instance.BossObjectiveContainer.GetChild(0).Find("img-objective").gameObject);
        candyList.Add(GamePlayUI.instance.BossObjectiveContainer.GetChild(1).Find("img-objective").gameObject);
        candyList.Add(GamePlayUI.instance.BossObjectiveContainer.GetChild(2).Find("img-objective").gameObject);

        // Started by name so that the string form of StopCoroutine in the finish methods can stop
        // it. The two forms have to match.
        StartCoroutine("showMatch");

        blockViewlist.Add(GamePlay.instance._BlockList[1][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[1][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[0][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[0][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[0][4]);

        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        // GamePlayUI holds the blocks the player is expected to use in this stage. Every finish
        // method clears it.
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

        var helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120, -380, -7.6f);
        helpDialog.transform.localScale = Vector3.one;

        var helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_Boss_1");

        // The dialog position per orientation is stored on BlackBgHelp. Only LandscapeLeft and
        // Portrait are handled here; any other orientation keeps the localPosition set above.
        BlackBgHelp.instance.PortraitPosition = new Vector2(120, -200f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(120, -150f);

        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        // All tutorial delays scale with TimeDecreaseFactor. For example, a factor of 1 gives a
        // 0.2 s pause, then the hand animation, then 0.3 s more, so input returns about 0.5 s in.
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.2f);
        StartCoroutine(BlackBgHelp.instance.HandAnim(blockViewlist));
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);

        Singleton<InputController>.Instance.EnableInput();
    }

    /// <summary>
    /// Logs an analytics screen whose name embeds the level. At level 5, for example, the name is
    /// "Level_5_Move_1_Completed". It then clears the expected blocks and the spotlight.
    /// </summary>
    public void finish1Start2()
    {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_1_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();

        StartCoroutine("finishThisHelp");
    }

    /// <summary>
    /// Second stage. It removes the previous dimmer, clears helpRoot, and waits until input is
    /// allowed and the game is unpaused. It then shows the on-fire button and rebuilds the overlay
    /// around the single block [1][1], with three more blocks made visible.
    /// </summary>
    private IEnumerator Start2()
    {
        Singleton<InputController>.Instance.DisableInput();

        // Destroys the first stage's dimmer immediately, before the 0.1-factor wait, so the board
        // is uncovered right away.
        if (helpRoot.transform != null && helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }

        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);

        // Destroy is deferred to the end of the frame, so removing children while enumerating
        // helpRoot does not disturb the loop.
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        // Disables input, then waits until other code sets canInput back to true, and disables it
        // again before waiting out any pause.
        Singleton<InputController>.Instance.DisableInput();
        while (!InputController.canInput)
        {
            yield return null;
        }
        Singleton<InputController>.Instance.DisableInput();
        while (GamePlayUI.instance.isGamePaused)
        {
            yield return null;
        }

        // Shows the on-fire button before the new dimmer is built. Because its container sorts at
        // order 2, it stays visible.
        GamePlayUI.instance.ShowOnFireButton(0);

        Singleton<InputController>.Instance.DisableInput();

        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.7f);

        var blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().sortingOrder = 0;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);

        var blockViewlist = new List<BlockManager>();

        candyList.Clear();

        candyList.Add(GamePlay.instance._BlockList[1][1]._Candy);

        blockViewlist.Add(GamePlay.instance._BlockList[1][1]);

        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

        // These three blocks are revealed through the dimmer but are not added to
        // HelpMatchCandyCount, so they are shown and not required.
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[1][7]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[7][1]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[7][7]);

        var helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120, -380, -7.6f);
        helpDialog.transform.localScale = Vector3.one;

        var helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_Boss_2");

        BlackBgHelp.instance.PortraitPosition = new Vector2(120f, -120f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(120f, -20f);

        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.2f);
        StartCoroutine(BlackBgHelp.instance.HandAnim(blockViewlist));
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
        Singleton<InputController>.Instance.EnableInput();
    }

    /// <summary>
    /// Ends stage two. It clears the expected blocks and the spotlight, removes every overlay child
    /// under helpRoot, and leaves input disabled.
    /// </summary>
    public void finish2Start3()
    {
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();

        if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }

        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        Singleton<InputController>.Instance.DisableInput();
    }

    /// <summary>
    /// Third stage, with no spotlighted block. After clearing helpRoot it briefly enables input,
    /// then fades in a fresh dimmer and shows a help box at the top. An OK button is added after a
    /// delay, and the coroutine then waits for the OK tap.
    /// </summary>
    public IEnumerator Start3()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();
        GamePlayUI.instance.ShowOnFireButton(0);

        if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }

        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);

        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        // Input is disabled for a 0.1-factor wait and then enabled again before the new overlay
        // appears.
        Singleton<InputController>.Instance.DisableInput();
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);

        Singleton<InputController>.Instance.EnableInput();
        BlackBgHelp.instance.BlackBgBlockDisable();

        var blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().sortingOrder = 0;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        // The prefab is expected to have a SpriteRenderer on child 0 and a UI Image on child 1.
        // Both are set to alpha 0 for one short wait and then to alpha 1, so the dimmer appears in
        // a single step.
        var sr = blackBg.transform.GetChild(0).GetComponent<SpriteRenderer>();
        var sr1 = blackBg.transform.GetChild(1).GetComponent<Image>();

        sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0);
        sr1.color = new Color(sr1.color.r, sr1.color.g, sr1.color.b, 0);

        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);

        sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1);
        sr1.color = new Color(sr1.color.r, sr1.color.g, sr1.color.b, 1);

        var helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        // Keeps the prefab's own x minus 100 and places the box at y 320, near the top of the
        // root.
        helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100f, 320f, -7.6f);
        helpDialog.transform.localScale = Vector3.one;

        var helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_Boss_3");

        var blockViewlist = new List<BlockManager>();

        // An empty list is passed, so no block is spotlighted in this stage.
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        BlackBgHelp.instance.PortraitPosition = new Vector2(120f, 0f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(120f, 0f);

        // The y works out to 10 - 20 = -10, giving a portrait tag position of (36, -10).
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, 10 - 20);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-100, 287f);

        var TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();

        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;

            TagRect.anchorMin = new Vector2(0.5f, 0f);
            TagRect.anchorMax = new Vector2(0.5f, 0f);
            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            TagRect.localRotation = Quaternion.Euler(0, 0, 180);
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        helpDialog.transform.Find("tag").gameObject.SetActive(false);

        // The OK button is created 0.5 × TimeDecreaseFactor seconds later by Invoke, which looks
        // the method up by name.
        Invoke("GenerateOkBtn", 0.5f * GamePlay.TimeDecreaseFactor);

        while (!taOKbtn)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Parents the button to the help box so it moves with the dialog. Instantiate names it
    /// "btnPurple(Clone)", and OnTouchUpEvent matches that exact name.
    /// </summary>
    private void GenerateOkBtn()
    {
        var blockButton = Instantiate(GamePlayUI.instance.PrefabbtnPurple);
        blockButton.transform.SetParent(helpRoot.transform.Find("HelpBox1(Clone)").transform);
        blockButton.transform.localPosition = new Vector3(-220f, -150, -210);
        blockButton.transform.localScale = new Vector3(1.5f, 1.5f, 1);

        var blockButtonText = blockButton.transform.Find("btnTxt").gameObject;

        var buttontext = blockButtonText.GetComponent<Text>();
        buttontext.gameObject.AddComponent<LocaleText_uGUI>();
        buttontext.setTextWithID("ok");
    }

    /// <summary>
    /// Ends stage three in the same way finish1Start2 does, but without the analytics log.
    /// </summary>
    public void finish3Start4()
    {
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();

        StartCoroutine("finishThisHelp");
    }

    private void OnEnable()
    {
        // Both the touch-up and mouse-up gestures go to one handler. OnDisable removes them
        // symmetrically, so the handler stops firing once this component is disabled or destroyed.
        IT_Gesture.onTouchUpE += OnTouchUpEvent;
        IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }

    private void OnDisable()
    {
        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
    }

    private void GenerateSkipBtn()
    {
        var skipButton = Instantiate(GamePlayUI.instance.PrefabbtnSkip);

        // Renamed so that OnTouchUpEvent can recognise it by the exact name "SkipBtn".
        skipButton.name = "SkipBtn";

        skipButton.transform.SetParent(helpRoot.transform);
        skipButton.transform.localScale = new Vector3(1f, 1f, 1);

        // The skip button position per orientation is stored on the btnSkip singleton. As with the
        // dialogs, only LandscapeLeft and Portrait are applied.
        btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -470f, -210);
        btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -360, -210);

        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            skipButton.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            skipButton.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
        }

        var skipButtonText = skipButton.transform.Find("btnTxt").gameObject;

        var buttontext = skipButtonText.GetComponent<Text>();
        buttontext.gameObject.AddComponent<LocaleText_uGUI>();
        buttontext.setTextWithID("txt_skip");
    }

    /// <summary>
    /// Casts a 2D ray from the board camera, up to distance 10, against layer 8 only (mask 1
    /// &lt;&lt; 8 = 256). Both button checks require InputController.canInput, so taps made while
    /// input is disabled are ignored.
    /// </summary>
    private void OnTouchUpEvent(Vector2 pos)
    {
        var ray = boardCam.ScreenPointToRay(pos);
        var hit = Physics2D.Raycast(ray.origin, ray.direction, 10, 1 << 8);

        if (hit.collider != null)
        {
            // An OK tap releases the wait in Start3, disables input so it cannot register twice,
            // plays tap feedback, and ends the help 0.5 × TimeDecreaseFactor seconds later.
            if (hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
            {
                taOKbtn = true;
                BlackBgHelp.instance.BlackBgBlockDisable();
                Singleton<InputController>.Instance.DisableInput();
                Singleton<UIAudioController>.Instance.PlayButtonTapSound();
                Singleton<UIAudioController>.Instance.OnButtonTap(hit.transform, ButtonTypes.None, true);
                Invoke("finishThisHelp", 0.5f * GamePlay.TimeDecreaseFactor);
            }
            // A skip tap clears the expected blocks and the spotlight and schedules the same
            // finish. Input is left as it is.
            if (hit.transform.name.Equals("SkipBtn") && InputController.canInput)
            {
                Singleton<UIAudioController>.Instance.PlayButtonTapSound();
                GamePlayUI.instance.HelpMatchCandyCount.Clear();
                BlackBgHelp.instance.BlackBgBlockDisable();
                Invoke("finishThisHelp", 0.5f * GamePlay.TimeDecreaseFactor);
            }
        }
    }

    /// <summary>
    /// Lighter teardown than finishThisHelp. It stops the highlight loop, resets the stage counter,
    /// and clears the help-on-screen and pause flags, but it neither resumes the game nor restores
    /// the on-fire sorting.
    /// </summary>
    private void OnDisablefinishThisHelp()
    {
        StopCoroutine("showMatch");
        GamePlay.instance.helpMatchBossStage = 0;
        GamePlayUI.instance.isHelpOnScreen = false;

        GamePlayUI.instance.isGamePaused = false;

        Destroy(helpRoot);
        Destroy(transform.GetComponent<HelpMatchBoss>());
    }

    /// <summary>
    /// Full teardown. It hides the objective arrow, returns the on-fire container to default
    /// sorting, stops the highlight loop, resets the boss help stage to 0, and resumes the game.
    /// Destroying this component also ends any coroutine still running on it, such as a waiting
    /// Start3.
    /// </summary>
    public void finishThisHelp()
    {
        GamePlayUI.instance.ObjectiveRoot.parent.transform.Find("arrow").gameObject.SetActive(false);

        GamePlayUI.instance.onFireContainer.GetComponent<Canvas>().sortingOrder = 0;
        GamePlayUI.instance.onFireContainer.GetComponent<Canvas>().overrideSorting = false;
        StopCoroutine("showMatch");
        GamePlay.instance.helpMatchBossStage = 0;
        GamePlayUI.instance.isHelpCompleted = false;
        GamePlayUI.instance.disablehelpOnScreen();

        GamePlayUI.instance.isGamePaused = false;
        GamePlayUI.instance.ResumeGame();

        Destroy(helpRoot);
        Destroy(transform.GetComponent<HelpMatchBoss>());
    }

    /// <summary>
    /// Highlight loop. It waits 2 s, fires "CandyHightLight" on every listed object that still
    /// exists and has an Animator, waits 3 s, and restarts itself. The first pulse comes at 2 s,
    /// then at 7 s, 12 s and so on, in scaled time unaffected by TimeDecreaseFactor.
    /// </summary>
    private IEnumerator showMatch()
    {
        yield return new WaitForSeconds(2f);
        if (candyList.Count > 0)
        {
            foreach (var candy in candyList)
            {
                // Entries can become null once a matched candy is destroyed, and the objective
                // images may have no Animator. Such entries are skipped rather than throwing.
                if (candy != null && candy.GetComponent<Animator>() != null)
                {
                    candy.GetComponent<Animator>().SetTrigger("CandyHightLight");
                }
            }
        }

        yield return new WaitForSeconds(3f);

        // Restarting by name keeps the loop stoppable by StopCoroutine("showMatch"), which halts
        // all coroutines of that name running on this component.
        StartCoroutine("showMatch");
    }
}
