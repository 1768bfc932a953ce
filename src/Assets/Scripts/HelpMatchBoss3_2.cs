/*
 * Builds a tutorial overlay for a boss stage: a dimmed backdrop and a localized help box, with
 * every infected block and its neighbours kept visible through the backdrop. Start is a coroutine
 * that builds everything under one helpRoot object. It schedules GenerateOkBtn with Invoke,
 * re-enables input after the same delay and then yields until taOKbtn is set. Touch and mouse-up
 * events, subscribed only while the component is enabled, are raycast from the board camera. A tap
 * on the OK or skip button clears the help state and schedules finishThisHelp, which resets game
 * flags and destroys the overlay and this component.
 */
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HelpMatchBoss3_2 : MonoBehaviour
{
    private Transform block;
    private Transform candy;
    private GameObject maskBg;
    /// <summary>
    /// Candies that showMatch pulses with a highlight trigger; nothing in this class adds to it, so
    /// it starts and stays empty here.
    /// </summary>
    private List<GameObject> candyList = new List<GameObject>();
    private GameObject helpRoot;
    private Transform block1;
    private Transform block2;
    private Camera boardCam;
    /// <summary>
    /// Set only by a tap on the OK button; Start yields every frame until it becomes true.
    /// </summary>
    private bool taOKbtn;

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so the setup runs in the first frame and the
    /// waits that follow span later frames.
    /// </summary>
    private IEnumerator Start()
    {
        // Raised here and lowered again in finishThisHelp.
        GamePlayUI.instance.isHelpCompleted = true;
        taOKbtn = false;
        boardCam = GameProcess.instance.boardCam;
        helpRoot = new GameObject("HelpMatchBoss3_2");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -500);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();
        // A nested Canvas with overrideSorting lets the overlay use its own sortingOrder of 2
        // instead of its parent canvas's order.
        helpRoot.AddComponent<Canvas>();
        helpRoot.GetComponent<Canvas>().overrideSorting = true;
        helpRoot.GetComponent<Canvas>().sortingOrder = 2;
        GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1f);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().sortingOrder = 0;
        // Keeps the backdrop's anchored x and y but sets its z to 0, flat on the help root's
        // plane.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(
            blackBg.GetComponent<RectTransform>().anchoredPosition.x,
            blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        var helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        // Shifts the box 100 units left of its prefab x; the orientation branch below overwrites
        // this in LandscapeLeft or Portrait.
        helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100,320, -7.6f);
        helpDialog.transform.localScale = Vector3.one;
        var helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_Boss3_3");
        
        var blockViewlist = new List<BlockManager>();
        // Receives an empty list here, and the blocks to show are passed one at a time to
        // ViewCandyBlock below.
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        
        // Gathers each infected block plus its non-null neighbours without duplicates. For
        // example, infected A and B that share neighbour C give C once, at the point where A's
        // neighbours are added.
        List<BlockManager> ViewCandyBlocklist = new List<BlockManager>();
        foreach (BlockManager mb in GamePlay.instance.InfectedBlocks)
        {
            if (ViewCandyBlocklist.Contains(mb) == false)
            {
                ViewCandyBlocklist.Add(mb);
            }

            foreach (BlockManager mbl in mb._AdjacentBlocks)
            {
                if (mbl != null && ViewCandyBlocklist.Contains(mbl) == false)
                {
                    ViewCandyBlocklist.Add(mbl);
                }
            }
        }

        for (int i = 0; i < ViewCandyBlocklist.Count; i++)
        {
            BlackBgHelp.instance.ViewCandyBlock(ViewCandyBlocklist[i]);
        }

        // Written to the shared BlackBgHelp instance and read back just below;
        // LandScapeTagPosition is not set here, so the landscape tag uses whatever value it
        // already holds.
        BlackBgHelp.instance.PortraitPosition = new Vector2(120, -360);
        BlackBgHelp.instance.LandScapePosition = new Vector2(280, -220);

        RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();

        // Only LandscapeLeft and Portrait are handled; in any other orientation the box keeps the
        // position set above.
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            TagRect.anchorMin = new Vector2(0.5f, 0);
            TagRect.anchorMax = new Vector2(0.5f, 0);
            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            TagRect.localRotation = Quaternion.Euler(0, 0, 180);

        }
        else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        // The tag is hidden whichever orientation applied, after it has been positioned.
        helpDialog.transform.Find("tag").gameObject.SetActive(false);
        // The button appears after the same 0.3 × TimeDecreaseFactor seconds the coroutine waits
        // before enabling input.
        Invoke("GenerateOkBtn", 0.3f * GamePlay.TimeDecreaseFactor);
        
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
        InputController.Instance.EnableInput();
        
        while (!taOKbtn) yield return null;
    }

    /// <summary>
    /// Finds the box by its instantiated name HelpBox1(Clone). OnTouchUpEvent later recognizes this
    /// button by its own clone name, btnPurple(Clone).
    /// </summary>
    private void GenerateOkBtn()
    {
        var okBtn = Instantiate(GamePlayUI.instance.PrefabbtnPurple);
        okBtn.transform.SetParent(helpRoot.transform.Find("HelpBox1(Clone)").transform);
        okBtn.transform.localPosition = new Vector3(-220, -150, -210);
        okBtn.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        var txtBtn = okBtn.transform.Find("btnTxt").gameObject;
        var okLabel = txtBtn.GetComponent<Text>();
        okLabel.gameObject.AddComponent<LocaleText_uGUI>();
        okLabel.setTextWithID("ok");
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable detaches the handler when finishThisHelp
    /// destroys the component, because Unity calls OnDisable before destruction.
    /// </summary>
    private void OnEnable()
    {
        IT_Gesture.onTouchUpE += OnTouchUpEvent;
        IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }

    private void OnDisable()
    {
        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
    }

    /// <summary>
    /// Names the button SkipBtn, the name OnTouchUpEvent matches. It stores both orientation
    /// positions on the shared btnSkip instance, then applies the one for the current orientation.
    /// </summary>
    private void GenerateSkipBtn()
    {
        GameObject skipBtn = Instantiate(GamePlayUI.instance.PrefabbtnSkip);
        skipBtn.name = "SkipBtn";
        skipBtn.transform.SetParent(helpRoot.transform);
        skipBtn.transform.localScale = new Vector3(1, 1, 1);
        btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -470, -210);
        btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -360, -210);

        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
        }
        else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
        }

        var txtBtn = skipBtn.transform.Find("btnTxt").gameObject;
        var skipLabel = txtBtn.GetComponent<Text>();
        skipLabel.gameObject.AddComponent<LocaleText_uGUI>();
        skipLabel.setTextWithID("txt_skip");
    }

    private void OnTouchUpEvent(Vector2 pos)
    {
        // The ray goes through the release point; the mask 256 limits hits to layer 8 within a
        // distance of 10.
        Ray ray = boardCam.ScreenPointToRay(pos);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10, 256);
        if (hit.collider != null)
        {
            // Both buttons need InputController.canInput. Only the OK path sets taOKbtn, which
            // lets Start finish.
            if (hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
            {
                taOKbtn = true;
                GamePlayUI.instance.HelpMatchCandyCount.Clear();
                BlackBgHelp.instance.BlackBgBlockDisable();
                UIAudioController.Instance.PlayButtonTapSound();
                UIAudioController.Instance.OnButtonTap(hit.transform, ButtonTypes.None, true);
                // Finishing waits 0.5 × TimeDecreaseFactor seconds.
                Invoke("finishThisHelp", 0.5f * GamePlay.TimeDecreaseFactor);
            }

            if (hit.transform.name.Equals("SkipBtn") && InputController.canInput)
            {
                UIAudioController.Instance.PlayButtonTapSound();
                GamePlayUI.instance.HelpMatchCandyCount.Clear();
                BlackBgHelp.instance.BlackBgBlockDisable();
                Invoke("finishThisHelp", 0.5f * GamePlay.TimeDecreaseFactor);
            }
        }
    }

    /// <summary>
    /// Unlike finishThisHelp, this clears isHelpOnScreen directly instead of calling
    /// disablehelpOnScreen, and leaves isHelpCompleted unchanged.
    /// </summary>
    private void OnDisablefinishThisHelp()
    {
        StopCoroutine("showMatch");
        GamePlayUI.instance.isHelpOnScreen = false;
        GamePlayUI.instance.isGamePaused = false;
        GamePlay.instance.helpMatchBoss3_2Stage = 0;
        Destroy(helpRoot);
        Destroy(transform.GetComponent<HelpMatchBoss3_2>());
    }

    /// <summary>
    /// Called by name through Invoke, so renaming it breaks both button paths. It stops the
    /// showMatch loop, resets the stage counter and flags, then destroys the overlay root and this
    /// component.
    /// </summary>
    public void finishThisHelp()
    {
        StopCoroutine("showMatch");
        GamePlay.instance.helpMatchBoss3_2Stage = 0;
        GamePlayUI.instance.isHelpCompleted = false;
        GamePlayUI.instance.disablehelpOnScreen();
        GamePlayUI.instance.isGamePaused = false;
        Destroy(helpRoot);
        Destroy(transform.GetComponent<HelpMatchBoss3_2>());
    }

    /// <summary>
    /// Repeats every 5 seconds: waits 2, triggers CandyHightLight on each candy that still exists
    /// and has an Animator, waits 3, then restarts itself by name so StopCoroutine("showMatch") can
    /// end the newest run.
    /// </summary>
    IEnumerator showMatch()
    {
        yield return new WaitForSeconds(2);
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
        yield return new WaitForSeconds(3);
        StartCoroutine("showMatch");
    }
}
