/*
 * Runs a two-step tutorial overlay for a mold match on fixed board cells. Start builds a helpRoot
 * canvas above the gameplay UI, dims the board except row 2 columns 2 to 4, shows a localized hint
 * box and a hand animation, then enables input. After finish1Start2 is called, Start2 clears the
 * overlay and rebuilds it for row 4 columns 1 to 5, once input is allowed again and the game is
 * unpaused. finishThisHelp tears everything down. The showMatch loop, started once, pulses
 * whatever candies candyList holds, so each step only has to refill that shared list.
 */
using LannoLin.Controllers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HelpMatchMold : MonoBehaviour
{
    /// <summary>
    /// Candies pulsed by showMatch; cleared at each step change and refilled with the cells of the
    /// current step.
    /// </summary>
    private System.Collections.Generic.List<UnityEngine.GameObject> candyList = new System.Collections.Generic.List<UnityEngine.GameObject>();
    private Transform block;
    private Transform candy;
    private UnityEngine.GameObject maskBg;
    private UnityEngine.GameObject helpRoot;
    private Transform block1;

    private Transform block2;
    private Camera boardCam;

    #region firstMatchSetup

    /// <summary>
    /// Unity runs this as a coroutine on enable, so the set-up can wait for the gameplay screen and
    /// pause between steps. isHelpCompleted is set true here and only set back to false in
    /// finishThisHelp.
    /// </summary>
    private IEnumerator Start()
    {
        GamePlayUI.instance.isHelpCompleted = true;
        boardCam = GameProcess.instance.boardCam;

        helpRoot = new GameObject("HelpMatchMold");

        // A RectTransform is added before parenting so the root lays out inside the UI canvas; the
        // z of -500 pushes it toward the camera.
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
        helpRoot.transform.localPosition = new Vector3(0f, 0f, -500f);

        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();
        helpRoot.AddComponent<Canvas>();
        // overrideSorting makes this nested Canvas use its own sortingOrder of 2 instead of the
        // parent canvas order, so the overlay draws above the board UI.
        helpRoot.GetComponent<Canvas>().overrideSorting = true;
        helpRoot.GetComponent<Canvas>().sortingOrder = 2;

        var blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);

        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().sortingOrder = 0;
        // Keeps the anchored x and y but forces z to 0 so the dimmer sits on the helpRoot plane.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        // Polls once per frame until the top of the screen stack is named "GamePlay"; the board
        // cells read below are used only after that.
        while (StackManager.Instance.PeekScreen().name != "GamePlay")
        {
            yield return null;
        }

        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);
        List<BlockManager> blockViewlist = new List<BlockManager>();

        // Cells are indexed [row][column]; these three are row 2, columns 2, 3 and 4, the first
        // match the player is shown.
        blockViewlist.Add(GamePlay.instance._BlockList[2][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][4]);

        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        candyList.Clear();
        candyList.Add(GamePlay.instance._BlockList[2][2]._Candy);
        candyList.Add(GamePlay.instance._BlockList[2][3]._Candy);
        candyList.Add(GamePlay.instance._BlockList[2][4]._Candy);

        // Started by name so finishThisHelp can stop it with StopCoroutine("showMatch"). It is
        // never restarted for step two; it reads the refilled candyList instead.
        StartCoroutine("showMatch");
        // HelpMatchCandyCount is refreshed with the same cells that were left visible.
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

        //dialogue
        var helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);

        helpDialog.transform.SetParent(helpRoot.transform);

        helpDialog.transform.localPosition = new Vector3(-120, -380f, -7.6f);
        helpDialog.transform.localScale = Vector3.one;

        var helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-96, 0);
        helpText.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(330, 160);
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txtMoldHelp");

        BlackBgHelp.instance.PortraitPosition = new Vector2(120f, -300f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(120f, -200f);

        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36f, -10f);

        // Only LandscapeLeft and Portrait are handled; any other orientation keeps the
        // localPosition set above.
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        // Delays are scaled by GamePlay.TimeDecreaseFactor; with a factor of 1 the hand starts
        // after 0.2 s and input opens 0.3 s later.
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.2f);

        StartCoroutine(BlackBgHelp.instance.HandAnim(blockViewlist));
        // Cells [1][3] and [3][3], above and below the middle of the highlighted row, are also
        // shown through the dimmer.
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[1][3]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[3][3]);
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
        InputController.Instance.EnableInput();
    }

    /// <summary>
    /// Ends step one: empties the pulse list so nothing flashes during the change, logs an
    /// analytics screen such as "Level_5_Move_1_Completed" for level 5, removes the cell cut-outs
    /// and starts Start2 by name.
    /// </summary>
    public void finish1Start2()
    {
        candyList.Clear();
        Singleton<FlurryController>.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_1_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        StartCoroutine("Start2");
    }

    /// <summary>
    /// Builds step two in the same way as Start, but first waits for the board to be ready again.
    /// </summary>
    private IEnumerator Start2()
    {
        InputController.Instance.DisableInput();
        // Unity gives instantiated copies a "(Clone)" suffix, so this finds the dimmer that Start
        // created.
        if (helpRoot.transform != null && helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);

        // Destroy is deferred to the end of the frame, so removing children while enumerating
        // helpRoot.transform does not disturb the loop.
        foreach (Transform t in helpRoot.transform)
        {
            Destroy(t.gameObject);
        }

        // Input is turned off, then the loop waits until InputController.canInput reads true, and
        // input is turned off again right after so the player cannot act while step two is built.
        InputController.Instance.DisableInput();
        while (InputController.canInput != true)
        {
            yield return null;
        }
        InputController.Instance.DisableInput();

        // Waits out any pause before showing the next hint.
        while (GamePlayUI.instance.isGamePaused == true)
        {
            yield return null;
        }

        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.4f);
        // Input is turned off once more after the delay; it stays off until the end of this
        // coroutine.
        InputController.Instance.DisableInput();

        var blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);

        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().sortingOrder = 0;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);

        candyList.Clear();
        // Row 4, columns 1 to 5: five cells for the second match.
        candyList.Add(GamePlay.instance._BlockList[4][1]._Candy);
        candyList.Add(GamePlay.instance._BlockList[4][2]._Candy);
        candyList.Add(GamePlay.instance._BlockList[4][3]._Candy);
        candyList.Add(GamePlay.instance._BlockList[4][4]._Candy);
        candyList.Add(GamePlay.instance._BlockList[4][5]._Candy);

        List<BlockManager> blockViewlist = new List<BlockManager>();

        blockViewlist.Add(GamePlay.instance._BlockList[4][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][5]);

        // Cells [5][3] and [3][3] above and below the middle of the row are kept visible.
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[5][3]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[3][3]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

        //dialogue
        var helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);

        helpDialog.transform.SetParent(helpRoot.transform);

        helpDialog.transform.localPosition = new Vector3(-120, -380f, -7.6f);
        helpDialog.transform.localScale = Vector3.one;

        var helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();

        helpText.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-96, 0);
        helpText.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(330, 160);
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txtMoldHint");

        // Only the dialog positions are changed for step two; the tag positions set in Start are
        // kept.
        BlackBgHelp.instance.PortraitPosition = new Vector2(120, 100f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(120, 220f);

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

    /// <summary>
    /// Ends step two with the same clearing, a "Move_2_Completed" analytics event and removal of
    /// the cell cut-outs.
    /// </summary>
    public void finish2Start3()
    {
        candyList.Clear();
        Singleton<FlurryController>.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Move_2_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();

        StartCoroutine("finishThisHelp");
    }

    /// <summary>
    /// Stops the pulse loop, resets helpMatchMoldStage to 0, lifts the help flags and unpauses the
    /// game.
    /// </summary>
    public void finishThisHelp()
    {
        StopCoroutine("showMatch");
        GamePlay.instance.helpMatchMoldStage = 0;

        GamePlayUI.instance.isHelpCompleted = false;
        GamePlayUI.instance.disablehelpOnScreen();

        GamePlayUI.instance.isGamePaused = false;

        // Removes the overlay tree, then only this component; the GameObject that carries it
        // stays.
        Destroy(helpRoot);
        Destroy(transform.GetComponent<HelpMatchMold>());
    }

    #endregion firstMatchSetup

    /// <summary>
    /// Cycles every 5 seconds: waits 2 s, fires the "CandyHightLight" trigger on each listed candy
    /// that still exists and has an Animator, waits 3 s, then starts itself again by name. When the
    /// list is empty a cycle does nothing but keeps the loop alive.
    /// </summary>
    private IEnumerator showMatch()
    {
        yield return new WaitForSeconds(2.0f);
        if (candyList.Count > 0)
        {
            foreach (var candy in candyList)
            {
                if ((candy != null) && (candy.GetComponent<Animator>() != null))
                {
                    candy.GetComponent<Animator>().SetTrigger("CandyHightLight");
                }
            }
        }

        yield return new WaitForSeconds(3.0f);

        StartCoroutine("showMatch");
    }
}
