/*
 * Runs a scripted multi-step boss tutorial on top of the game board. Start builds an overlay root
 * under the gameplay canvas, darkens the board except five cells, loops a highlight animation on
 * their candies and the three boss objective images, and plays a hand hint. The public
 * finish1Start2 leads to Start3, which shows a dialog that gets an OK button; tapping OK in
 * OnTouchUpEvent starts Start2, which spotlights one cell. finish2Start3 or finish3Start4 then end
 * the tutorial. The steps share helpRoot, candyList and the HelpMatchCandyCount list on
 * GamePlayUI, and finishThisHelp tears down the overlay and removes this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HelpMatchBoss2 : MonoBehaviour
{

    Transform block;
    Transform candy;
    GameObject maskBg;
    GameObject helpRoot;

    Transform block1;
    Transform block2;



    Camera boardCam;

    /// <summary>
    /// Set true only when the OK button is tapped; Start3 spins on it, so its coroutine stays alive
    /// until that tap.
    /// </summary>
    bool taOKbtn;




    /// <summary>
    /// Objects whose Animator gets the highlight trigger on each pass of showMatch. Start2 clears
    /// and refills it while the loop runs, so the next pass highlights the new set.
    /// </summary>
    List<GameObject> candyList = new List<GameObject>();



    /// <summary>
    /// Unity runs this as a coroutine. Setup happens at once, but the highlight work waits for the
    /// GamePlay screen. Input is enabled only at the very end, after 0.5 times TimeDecreaseFactor
    /// seconds in total (0.5 s with a factor of 1).
    /// </summary>
    IEnumerator Start()
    {
        // Raised while the tutorial runs and lowered again in finishThisHelp.
        GamePlayUI.instance.isHelpCompleted = true;

        boardCam = GameProcess.instance.boardCam;
        helpRoot = new GameObject("HelpMatchBoss2");
        helpRoot.AddComponent<RectTransform>();
        // Every overlay piece is parented under helpRoot, so a single Destroy of helpRoot in the
        // finish methods removes them all.
        helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -500);
        helpRoot.transform.localScale = Vector3.one;

        helpRoot.AddComponent<PowerHide>();

        helpRoot.AddComponent<Canvas>();
        // A nested Canvas with overrideSorting draws the overlay with its own sorting order (2)
        // rather than inheriting the parent canvas order.
        helpRoot.GetComponent<Canvas>().overrideSorting = true;
        helpRoot.GetComponent<Canvas>().sortingOrder = 2;

        GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().sortingOrder = 0;
        // Keeps the prefab's x and y anchoring but flattens z to 0 inside the root, which itself
        // sits at z -500.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);



        // Holds the tutorial setup until the stack manager's top screen is named GamePlay, checked
        // once per frame.
        while (Singleton<LannoLin.Controllers.StackManager>.Instance.PeekScreen().name != "GamePlay")
        {
            yield return null;
        }


        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);





        List<BlockManager> blockViewlist = new List<BlockManager>();
        candyList.Clear();
        // The five candies here are the same cells added to blockViewlist below, followed by the
        // objective icons of the first three children of the boss objective container. GetChild(2)
        // needs at least three children.
        candyList.Add(GamePlay.instance._BlockList[2][1]._Candy);
        candyList.Add(GamePlay.instance._BlockList[3][1]._Candy);
        candyList.Add(GamePlay.instance._BlockList[4][2]._Candy);
        candyList.Add(GamePlay.instance._BlockList[4][3]._Candy);
        candyList.Add(GamePlay.instance._BlockList[4][4]._Candy);
        candyList.Add(GamePlayUI.instance.BossObjectiveContainer.GetChild(0).Find("img-objective").gameObject);
        candyList.Add(GamePlayUI.instance.BossObjectiveContainer.GetChild(1).Find("img-objective").gameObject);
        candyList.Add(GamePlayUI.instance.BossObjectiveContainer.GetChild(2).Find("img-objective").gameObject);
        // Started by name so that StopCoroutine("showMatch") in the finish methods can stop it;
        // renaming the method breaks both silently.
        StartCoroutine("showMatch");


        blockViewlist.Add(GamePlay.instance._BlockList[2][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        // The shared list receives exactly the five spotlighted blocks; the finish methods clear
        // it before moving on.
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.2f);

        StartCoroutine(BlackBgHelp.instance.HandAnim(blockViewlist));

        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);

        Singleton<LannoLin.Controllers.InputController>.Instance.EnableInput();



    }



    /// <summary>
    /// Logs the move-1 analytics screen, removes the spotlight and opens the dialog step. It starts
    /// Start3, not Start2; Start2 only begins from the OK tap.
    /// </summary>
    public void finish1Start2()
    {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_1_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        StartCoroutine("Start3");
    }



    /// <summary>
    /// Second board step, reached from the OK button tap. It clears the previous overlay, then
    /// spotlights only cell [6][6] and its candy, reveals two more cells, shows the
    /// txt_help_Boss2_3 dialog and replays the hand hint.
    /// </summary>
    IEnumerator Start2()
    {
        Singleton<LannoLin.Controllers.InputController>.Instance.DisableInput();

        // The named black background is destroyed at once. The remaining children go after a short
        // wait in the loop below; Destroy takes effect at the end of the frame, so iterating the
        // children while destroying them is allowed.
        if (helpRoot.transform != null && helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }

        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);

        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        Singleton<LannoLin.Controllers.InputController>.Instance.DisableInput();

        GamePlayUI.instance.ShowOnFireButton(0f);

        Singleton<LannoLin.Controllers.InputController>.Instance.DisableInput();

        GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().sortingOrder = 0;
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);

        List<BlockManager> blockViewlist = new List<BlockManager>();
        candyList.Clear();
        candyList.Add(GamePlay.instance._BlockList[6][6]._Candy);
        blockViewlist.Add(GamePlay.instance._BlockList[6][6]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

        // When cell [4][4] holds the Hero1 type that cell is revealed; otherwise cell [3][1] is.
        // Cell [3][6] is revealed in either case.
        if (GamePlay.instance._BlockList[4][4]._BlockType == (int)MatchCandiesManager.ItemTypes.Hero1)
        {
            BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][4]);
        }
        else
        {
            BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[3][1]);
        }
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[3][6]);


        GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);

        helpDialog.transform.localPosition = new Vector3(-120, -380, -7.6f);

        helpDialog.transform.localScale = Vector3.one;

        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_Boss2_3");

        BlackBgHelp.instance.PortraitPosition = new Vector2(120f, 130f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(120f, 240f);


        // Only LandscapeLeft and Portrait reposition the dialog. Any other orientation keeps the
        // localPosition set above.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else
            if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.2f);
        StartCoroutine(BlackBgHelp.instance.HandAnim(blockViewlist));

        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
        Singleton<LannoLin.Controllers.InputController>.Instance.EnableInput();

    }

    /// <summary>
    /// Logs the move-2 analytics screen and ends the tutorial. Apart from the logging, it does the
    /// same as finish3Start4.
    /// </summary>
    public void finish2Start3()
    {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_2_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        StartCoroutine("finishThisHelp");
    }



    /// <summary>
    /// Dialog step started by finish1Start2. It clears the overlay, then waits until input is
    /// allowed and the game is unpaused, re-disabling input between waits. It builds a dialog
    /// without a spotlight and schedules the OK button, then stays alive until taOKbtn is set.
    /// </summary>
    public IEnumerator Start3()
    {
        Singleton<LannoLin.Controllers.InputController>.Instance.DisableInput();

        if (helpRoot.transform != null && helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }

        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);

        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        Singleton<LannoLin.Controllers.InputController>.Instance.DisableInput();

        // Waits for canInput to become true from elsewhere, then turns input off again right
        // after, so the dialog setup happens with input blocked.
        while (!LannoLin.Controllers.InputController.canInput)
        {
            yield return null;
        }


        Singleton<LannoLin.Controllers.InputController>.Instance.DisableInput();

        while (GamePlayUI.instance.isGamePaused)
        {
            yield return null;
        }


        Singleton<LannoLin.Controllers.InputController>.Instance.DisableInput();

        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);
        // Input is re-enabled here, before the dialog exists, so taps are possible while it is
        // being built.
        Singleton<LannoLin.Controllers.InputController>.Instance.EnableInput();



        BlackBgHelp.instance.BlackBgBlockDisable();



        GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().sortingOrder = 0;
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        // The x offset is relative to the prefab's own local x; in the two handled orientations,
        // anchoredPosition below overrides this placement.
        helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100, 320, -7.6f);
        helpDialog.transform.localScale = Vector3.one;

        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_Boss2_2");
        List<BlockManager> blockViewlist = new List<BlockManager>();
        // An empty list is passed, so this step's black background spotlights no blocks; only the
        // ViewCandyBlock calls below reveal cells.
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        if (GamePlay.instance._BlockList[4][4]._BlockType == (int)MatchCandiesManager.ItemTypes.Hero1)
        {
            BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][4]);
        }
        else
        {
            BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[3][1]);
        }


        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[3][6]);

        BlackBgHelp.instance.PortraitPosition = new Vector2(120f, -290f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(180f, 220f);

        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-100f, 287f);

        RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();

        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;

            // In landscape the tag is re-anchored to the bottom centre and flipped 180 degrees. It
            // is then hidden for every orientation a few lines later.
            TagRect.anchorMin = new Vector2(0.5f, 0);
            TagRect.anchorMax = new Vector2(0.5f, 0);
            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            TagRect.localRotation = Quaternion.Euler(0, 0, 180);
        }
        else
            if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        helpDialog.transform.Find("tag").gameObject.SetActive(false);

        // Invoked by name after half a TimeDecreaseFactor, giving the dialog time to appear before
        // the OK button is added.
        Invoke("GenerateOkBtn", 0.5f * GamePlay.TimeDecreaseFactor);

        while (!taOKbtn)
        {
            yield return null;
        }


    }


    /// <summary>
    /// Puts the purple OK button inside the first child named HelpBox1(Clone) under helpRoot, which
    /// is the dialog Start3 instantiated. The tap handler recognises the button by its default
    /// clone name btnPurple(Clone), so that name must not be changed.
    /// </summary>
    void GenerateOkBtn()
    {
        GameObject btnPurple = Instantiate(GamePlayUI.instance.PrefabbtnPurple);
        btnPurple.transform.SetParent(helpRoot.transform.Find("HelpBox1(Clone)").transform);
        btnPurple.transform.localPosition = new Vector3(-220f, -150, -210);
        btnPurple.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        GameObject btnOk = btnPurple.transform.Find("btnTxt").gameObject;
        Text LevelBtnOkTxt = btnOk.GetComponent<Text>();
        LevelBtnOkTxt.gameObject.AddComponent<LocaleText_uGUI>();

        LevelBtnOkTxt.setTextWithID("ok");
    }



    /// <summary>
    /// Same teardown as finish2Start3, without the analytics log.
    /// </summary>
    public void finish3Start4()
    {
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        StartCoroutine("finishThisHelp");
    }



    /// <summary>
    /// Touch-up and mouse-up both go to the same handler. Destroying this component triggers
    /// OnDisable, which unsubscribes both.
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
    /// Builds a skip button under helpRoot and renames it SkipBtn, the exact name OnTouchUpEvent
    /// looks for. Its position comes from the btnSkip singleton values set here, chosen per
    /// orientation.
    /// </summary>
    void GenerateSkipBtn()
    {
        GameObject btnSkip = Instantiate(GamePlayUI.instance.PrefabbtnSkip);
        btnSkip.name = "SkipBtn";
        btnSkip.transform.SetParent(helpRoot.transform);
        btnSkip.transform.localScale = new Vector3(1f, 1f, 1f);
        global::btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0f, -470f, -210f);
        global::btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0f, -360f, -210f);

        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            btnSkip.transform.GetComponent<RectTransform>().anchoredPosition3D = global::btnSkip.instance.LandScapeSkipBtnPosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            btnSkip.transform.GetComponent<RectTransform>().anchoredPosition3D = global::btnSkip.instance.PortraitSkipBtnPosition;
        }
        GameObject btnSkipTxt = btnSkip.transform.Find("btnTxt").gameObject;
        Text btnSkipTxtText = btnSkipTxt.GetComponent<Text>();
        btnSkipTxtText.gameObject.AddComponent<LocaleText_uGUI>();

        btnSkipTxtText.setTextWithID("txt_skip");
    }
    /// <summary>
    /// Casts a ray from the board camera through the release point, with a length of 10 and hitting
    /// only physics layer 8 (mask 1 &lt;&lt; 8). The hit object's name then decides the action, and
    /// each action also requires canInput.
    /// </summary>
    void OnTouchUpEvent(Vector2 pos)
    {
        Ray ray = boardCam.ScreenPointToRay(pos);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10.0f, 1 << 8);
        if (hit.collider != null)
        {
            if ((hit.transform).name.Equals("btnPurple(Clone)") && LannoLin.Controllers.InputController.canInput)
            {
                taOKbtn = true;
                GamePlayUI.instance.HelpMatchCandyCount.Clear();
                BlackBgHelp.instance.BlackBgBlockDisable();
                Singleton<UIAudioController>.Instance.PlayButtonTapSound();
                Singleton<UIAudioController>.Instance.OnButtonTap(hit.transform, ButtonTypes.None, true);
                // Started by name, so renaming Start2 breaks this without a compile error.
                StartCoroutine("Start2");
            }


            if ((hit.transform).name.Equals("SkipBtn") && LannoLin.Controllers.InputController.canInput)
            {
                Singleton<UIAudioController>.Instance.PlayButtonTapSound();
                GamePlayUI.instance.HelpMatchCandyCount.Clear();
                BlackBgHelp.instance.BlackBgBlockDisable();
                // The delay lets the tap sound and the spotlight removal happen before the overlay
                // and this component are destroyed.
                Invoke("finishThisHelp", 0.5f * GamePlay.TimeDecreaseFactor);
            }


        }
    }
    /// <summary>
    /// Variant of finishThisHelp that lowers isHelpOnScreen directly instead of calling
    /// disablehelpOnScreen. It leaves isHelpCompleted as it is.
    /// </summary>
    void OnDisablefinishThisHelp()
    {
        StopCoroutine("showMatch");
        GamePlayUI.instance.isHelpOnScreen = false;
        GamePlayUI.instance.isGamePaused = false;
        GamePlay.instance.helpMatchBoss2Stage = 0;
        Destroy(helpRoot);
        Destroy(transform.GetComponent<HelpMatchBoss2>());
    }
    /// <summary>
    /// Final teardown. It stops the highlight loop, resets the boss help stage to 0, clears the
    /// help and pause flags, then destroys the overlay root and this component, which also
    /// unsubscribes the gesture handlers.
    /// </summary>
    public void finishThisHelp()
    {
        StopCoroutine("showMatch");
        GamePlay.instance.helpMatchBoss2Stage = 0;
        GamePlayUI.instance.isHelpCompleted = false;
        GamePlayUI.instance.disablehelpOnScreen();
        GamePlayUI.instance.isGamePaused = false;
        Destroy(helpRoot);
        Destroy(transform.GetComponent<HelpMatchBoss2>());
    }

    /// <summary>
    /// Endless highlight loop: each pass waits 2 s, fires the CandyHightLight trigger on every
    /// listed object that still exists and has an Animator, waits 3 s, then restarts itself by
    /// name. With the initial 2 s wait, triggers land at 2 s, 7 s, 12 s and so on, until
    /// StopCoroutine("showMatch") runs.
    /// </summary>
    IEnumerator showMatch()
    {
        yield return new WaitForSeconds(2);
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
        yield return new WaitForSeconds(3);
        // The restart is done by name so the string-based StopCoroutine also stops each new
        // instance.
        StartCoroutine("showMatch");
    }
}
