/*
 * Runs a two-step tutorial for a rock candy level. It dims the board, leaves chosen cells visible,
 * shows a localized help box and a pointing hand, and then turns input back on. Start builds an
 * overlay root that sorts above the gameplay canvas and waits for the GamePlay screen to be on top
 * before setting up step one. The public finish1Start2 and finish2Start3 methods close a step, and
 * Start2 clears the overlay and rebuilds it for the second move. candyList is shared with
 * showMatch, which keeps pulsing a highlight on whatever candies the list holds until
 * finishThisHelp stops it and destroys the overlay and this component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

public class HelpMatchRokCandy : MonoBehaviour {

    private Transform block;
    private Transform candy;
    private GameObject maskBg;
    /// <summary>
    /// Root object for every piece of this tutorial's UI. It is created in Start, its children are
    /// replaced in Start2, and it is destroyed when the help ends.
    /// </summary>
    private GameObject helpRoot;
    Transform block1;
    Transform block2;

    /// <summary>
    /// Camera used to turn touch-up screen points into rays in OnTouchUpEvent.
    /// </summary>
    private Camera boardCam;

    /// <summary>
    /// Candies highlighted by showMatch. It is refilled for each step, and the running showMatch
    /// loop reads it again on every pulse.
    /// </summary>
    private List<GameObject> candyList = new List<GameObject>();

    /// <summary>
    /// Unity runs Start as a coroutine because it returns IEnumerator, so the waits below pause
    /// only this setup.
    /// </summary>
    IEnumerator Start()
    {
        // Set true here and back to false in finishThisHelp.
        GamePlayUI.instance.isHelpCompleted = true;
        boardCam = GameProcess.instance.boardCam;
        helpRoot = new GameObject("HelpMatchRokCandy");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
        // A negative local z puts the overlay in front of the gameplay UI.
        helpRoot.transform.localPosition = new Vector3(0f, 0f, -500f);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();
        // Its own Canvas with overrideSorting and order 2 draws this root above canvases with a
        // lower sorting order.
        helpRoot.AddComponent<Canvas>();
        helpRoot.GetComponent<Canvas>().overrideSorting = true;
        helpRoot.GetComponent<Canvas>().sortingOrder = 2;
        GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        // Keeps the anchored x and y and only zeroes z, so the dimmer sits flat on the overlay
        // plane.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        // Setup stalls here, with the dimmer already showing, until the top screen on the
        // StackManager stack is named "GamePlay".
        while (StackManager.Instance.PeekScreen().name != "GamePlay")
        {
            yield return null;
        }
        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);

        List<BlockManager> blockViewlist = new List<BlockManager>();
        candyList.Clear();
        // These are row 1, columns 2 to 4. The board must have at least 2 rows and 5 columns.
        candyList.Add(GamePlay.instance._BlockList[1][2]._Candy);
        candyList.Add(GamePlay.instance._BlockList[1][3]._Candy);
        candyList.Add(GamePlay.instance._BlockList[1][4]._Candy);
        // Started by name so that StopCoroutine("showMatch") in finishThisHelp can stop it. The
        // list is filled first, so the first pulse, two seconds later, finds these candies.
        StartCoroutine("showMatch");
        blockViewlist.Add(GamePlay.instance._BlockList[1][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[1][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[1][4]);

        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        // HelpMatchCandyCount holds the same cells as the dimmer cutouts. Each finish method
        // clears it.
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

        GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120, -380, -7.6f);
        helpDialog.transform.localScale = Vector3.one;
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();

        helpText.setTextWithID("txt_help_RockCandy_1");

        BlackBgHelp.instance.PortraitPosition = new Vector2(120, 280);
        BlackBgHelp.instance.LandScapePosition = new Vector2(120, -200);
        // Only LandscapeLeft and Portrait are handled. Any other orientation keeps the
        // localPosition set above.
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        // The delays scale with TimeDecreaseFactor. With a factor of 1, the hand starts after 0.2
        // s and input opens at 0.5 s.
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.2f);
        StartCoroutine(BlackBgHelp.instance.HandAnim(blockViewlist));
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
        // Input is enabled last, so taps are accepted only after the hand animation has begun.
        InputController.Instance.EnableInput();
    }
    public void finish1Start2()
    {
        // For example, level 12 logs "Level_12_Move_1_Completed". The last argument lists the
        // targets, separated by semicolons.
        FlurryController.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_1_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        // Started by string, like showMatch, so it can be referred to by name.
        StartCoroutine("Start2");
    }

    IEnumerator Start2()
    {
        // Drops the objective panel's canvas back to normal sorting while step two is built. It is
        // raised again to order 2 below.
        GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().sortingOrder = 0;
        GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().overrideSorting = false;
        InputController.Instance.DisableInput();
        if (helpRoot.transform != null)
        {
            // The first step's dimmer is found by its instantiated clone name and removed before
            // the other children.
            if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
            {
                Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
            }
        }
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);
        // Destroy is deferred to the end of the frame, so removing children while iterating the
        // transform does not break the loop.
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        InputController.Instance.DisableInput();
        // Waits until InputController.canInput reports true, then until the game is unpaused.
        // DisableInput is called again after each wait so input stays off while step two is built.
        while (!InputController.canInput)
        {
            yield return null;
        }
        InputController.Instance.DisableInput();
        while (GamePlayUI.instance.isGamePaused)
        {
            yield return null;
        }
        InputController.Instance.DisableInput();
        GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().overrideSorting = true;
        GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().sortingOrder = 2;
        GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);

        List<BlockManager> blockViewlist = new List<BlockManager>();
        candyList.Clear();
        // Seven cells for the second move: (1,1), (2,2) and row 3, columns 1 to 5. showMatch is
        // not restarted, because its running loop picks up this new list on its next pulse.
        candyList.Add(GamePlay.instance._BlockList[1][1]._Candy);
        candyList.Add(GamePlay.instance._BlockList[2][2]._Candy);
        candyList.Add(GamePlay.instance._BlockList[3][1]._Candy);
        candyList.Add(GamePlay.instance._BlockList[3][2]._Candy);
        candyList.Add(GamePlay.instance._BlockList[3][3]._Candy);
        candyList.Add(GamePlay.instance._BlockList[3][4]._Candy);
        candyList.Add(GamePlay.instance._BlockList[3][5]._Candy);

        blockViewlist.Add(GamePlay.instance._BlockList[1][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][5]);

        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

        GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120, -380, -7.6f); helpDialog.transform.localScale = Vector3.one;
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();

        helpText.setTextWithID("txt_help_RockCandy_1");
        BlackBgHelp.instance.PortraitPosition = new Vector2(120, 280);
        // Landscape y is -250 here, against -200 in step one, so the box sits lower for this
        // layout.
        BlackBgHelp.instance.LandScapePosition = new Vector2(120, -250);
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.2f);
        StartCoroutine(BlackBgHelp.instance.HandAnim(blockViewlist));
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
        InputController.Instance.EnableInput();
    }

    public void finish2Start3()
    {
        // Same analytics call as step one, with the Move_2 event name.
        FlurryController.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_2_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        StartCoroutine("finishThisHelp");
    }



    /// <summary>
    /// OnEnable and OnDisable are paired so the gesture events stop calling OnTouchUpEvent once
    /// this component is disabled or destroyed.
    /// </summary>
    private void OnEnable()
    {
        IT_Gesture.onTouchUpE += OnTouchUpEvent;
        IT_Gesture.onMouse1UpE += OnTouchUpEvent;

    }
    void OnDisable()
    {
        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
    }
    void GenerateSkipBtn()
    {
        GameObject skipButton = Instantiate(GamePlayUI.instance.PrefabbtnSkip);
        // OnTouchUpEvent recognizes the skip button by this exact name.
        skipButton.name = "SkipBtn";
        skipButton.transform.SetParent(helpRoot.transform);
        skipButton.transform.localScale = new Vector3(1, 1, 1);

        btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -470, -210);
        btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -360, -210);
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            skipButton.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
        }
        else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            skipButton.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
        }
        GameObject skipTxt = skipButton.transform.Find("btnTxt").gameObject;
        Text skipText = skipTxt.GetComponent<Text>();
        skipText.gameObject.AddComponent<LocaleText_uGUI>();

        skipText.setTextWithID("txt_skip");
    }

    /// <summary>
    /// Handles every touch-up and mouse-button-1-up reported by IT_Gesture while this component is
    /// enabled.
    /// </summary>
    private void OnTouchUpEvent(Vector2 pos)
    {
        //Touch Ray
        Ray TouchRay = boardCam.ScreenPointToRay(pos);

        //TouchRayHit
        RaycastHit2D TouchRayHit = Physics2D.Raycast(TouchRay.origin, TouchRay.direction, 10f, 1 << 8);
        // The raycast above only hits layer 8 (mask 1 << 8 = 256), up to 10 units along the camera
        // ray. Misses do nothing.
        if (TouchRayHit.collider != null)
        {
            // Both branches check InputController.canInput, so taps are ignored while input is
            // disabled.
            if (TouchRayHit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
            {
                InputController.Instance.DisableInputForDelay(.5f);
                InputController.Instance.EnableInput();
                UIAudioController.Instance.PlayButtonTapSound();
            }

            if (TouchRayHit.transform.name.Equals("SkipBtn") && InputController.canInput)
            {
                UIAudioController.Instance.PlayButtonTapSound();
                GamePlayUI.instance.HelpMatchCandyCount.Clear();
                BlackBgHelp.instance.BlackBgBlockDisable();
                // Cleanup of the highlight and dimmer happens at once, and the teardown runs after
                // 0.5 × TimeDecreaseFactor seconds, for example 0.5 s at a factor of 1.
                Invoke("finishThisHelp", .5f * GamePlay.TimeDecreaseFactor);
            }

        }
    }
    /// <summary>
    /// Same teardown as finishThisHelp, but it clears isHelpOnScreen directly and leaves
    /// isHelpCompleted and HelpMatchCandyCount as they are.
    /// </summary>
    void OnDisablefinishThisHelp()
    {
        StopCoroutine("showMatch");
        GamePlayUI.instance.isHelpOnScreen = false;
        GamePlayUI.instance.isGamePaused = false;
        GamePlay.instance.helpMatchRokCandyStage = 0;
        Destroy(helpRoot);
        // Destroying this component also triggers OnDisable, which unsubscribes the touch
        // handlers.
        Destroy(this.transform.GetComponent<HelpMatchRokCandy>());
    }
    public void finishThisHelp()
    {
        // Stopping by name works because every showMatch run was started with the string overload.
        StopCoroutine("showMatch");
        GamePlay.instance.helpMatchRokCandyStage = 0;
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.isHelpCompleted = false;
        // Resets the tutorial stage to 0, clears the cell list and unpauses before destroying the
        // overlay, so gameplay resumes without the help.
        GamePlayUI.instance.disablehelpOnScreen();
        GamePlayUI.instance.isGamePaused = false;
        Destroy(helpRoot);
        Destroy(this.transform.GetComponent<HelpMatchRokCandy>());
    }

    /// <summary>
    /// Endless highlight loop: a 2 s wait, one trigger per candy, then a 3 s wait, giving a pulse
    /// every 5 s. These waits do not scale with TimeDecreaseFactor.
    /// </summary>
    IEnumerator showMatch()
    {
        yield return new WaitForSeconds(2f);
        if(candyList.Count>0)
        {
            foreach(GameObject candyObj in candyList)
            {
            // Skips candies that are null or already destroyed, and candies without an Animator.
            if (candyObj != null && candyObj.GetComponent<Animator>() != null)
                candyObj.GetComponent<Animator>().SetTrigger("CandyHightLight");
            }
        }
        yield return new WaitForSeconds(3f);
        // Restarting by name, instead of looping, keeps each run stoppable through
        // StopCoroutine("showMatch").
        StartCoroutine("showMatch");
    }
}
