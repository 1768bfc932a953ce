/*
 * Runs a one-time tutorial overlay that points the player at two board blocks whose candies make a
 * power combination. Start1 orders the pair and hands it to the Start11 coroutine. Start11 locks
 * input, builds a separately sorted canvas root holding a dark backdrop and a localized help box,
 * and starts a looping highlight of the two candies. While the component is enabled it listens for
 * touch and mouse releases. The skip button or finish1Start2 clears the highlighted blocks and
 * lifts the backdrop before finishThisHelp resets the shared flags, destroys the overlay and
 * removes this component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using LannoLin;
using LannoLin.Controllers;


public class HelpMatchPowerComb : MonoBehaviour
{
    private Transform block;
    private Transform candy;
    private List<GameObject> candyList = new List<GameObject>();
    private GameObject maskBg;
    private GameObject helpRoot;
    private Transform block1;
    private Transform block2;
    Camera boardCam;


    /// <summary>
    /// Marks the help as active, then picks which block goes first. The swap happens only when both
    /// blocks hold candies and only b2's candy is tagged "4". For example, tags "2" and "4" become
    /// (b2, b1), so the "4" candy always leads. A null candy on either side skips the swap.
    /// </summary>
    public void Start1(BlockManager b1, BlockManager b2, bool isStatic = false)
    {
        GamePlayUI.instance.isHelpCompleted = true;
        boardCam = GameProcess.instance.boardCam;
        if (b1._Candy != null && b1._Candy.tag != "4" && b2._Candy != null && b2._Candy.tag == "4")
        {
            StartCoroutine(Start11(b2, b1, isStatic));
        }
        else
        {
            StartCoroutine(Start11(b1, b2, isStatic));
        }
    }

    private IEnumerator Start11(BlockManager b1, BlockManager b2, bool isStatic = false)
    {
        // Input is locked before waiting. For a non-static start, the coroutine then idles frame
        // by frame until InputController.canInput is true.
        Singleton<InputController>.Instance.DisableInput();
        if (!isStatic)
        {
            while (!InputController.canInput)
            {
                yield return null;
            }
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0f);
        }

        // Locks input again after the wait, because the loop above ends only once input has become
        // allowed.
        Singleton<InputController>.Instance.DisableInput();
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1f);

        // The root gets its own Canvas with overrideSorting and sortingOrder 2, so the overlay
        // sorts independently of the gameplay canvas it is parented to. It sits at z -500 in front
        // of it.
        helpRoot = new GameObject("HelpMatchPowerComb");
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
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        // Layout waits until the screen on top of the StackManager stack is named "GamePlay".
        while (Singleton<StackManager>.Instance.PeekScreen().name != "GamePlay") //stack name
        {
            yield return null;
        }
        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);
        if (GamePlayUI.instance.CatCharacter != null && GamePlayUI.instance.CatCharacter.activeInHierarchy)
        {
            // Pulls the cat to z -2 while the help shows; finishThisHelp puts it back at z -1.
            GamePlayUI.instance.CatCharacter.transform.localPosition = new Vector3(GamePlayUI.instance.CatCharacter.transform.localPosition.x, GamePlayUI.instance.CatCharacter.transform.localPosition.y, -2);
        }
        // Both lists keep the order chosen in Start1, so the first entry is the leading block.
        // HelpMatchCandyCount stays filled with these two blocks until a finish path clears it.
        List<BlockManager> blockViewlist = new List<BlockManager>();
        candyList.Clear();
        candyList.Add(b1._Candy);
        candyList.Add(b2._Candy);
        // Started by name so that StopCoroutine("showMatch") in finishThisHelp can stop it.
        StartCoroutine("showMatch");
        blockViewlist.Add(b1);
        blockViewlist.Add(b2);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

        GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1) as GameObject;
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120f, -380f, -7.6f);
        helpDialog.transform.localScale = Vector3.one;
        helpDialog.transform.Find("HelpText").GetComponent<Text>().gameObject.AddComponent<LocaleText_uGUI>();
        LocalizationExtention.setTextWithID(helpDialog.transform.Find("HelpText").GetComponent<Text>(), "txt_help_matchPowerComb_1");

        BlackBgHelp.instance.PortraitPosition = new Vector2(120, -380);
        BlackBgHelp.instance.LandScapePosition = new Vector2(120, -250);
        // The box defaults to y -380 (portrait) or -250 (landscape). It moves to y 200 or 245 when
        // the first block's row ID is above 2, for example row 3.
        if (b1._RowID > 2)
        {
            BlackBgHelp.instance.PortraitPosition = new Vector2(120, 200);
            BlackBgHelp.instance.LandScapePosition = new Vector2(120, 245);
        }
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36, -10);

        // Only LandscapeLeft and Portrait are handled; any other orientation leaves the box at the
        // local position set above.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        // Paced by TimeDecreaseFactor: the hand animation starts 0.2 units later, and input
        // returns 0.3 units after that.
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.2f);
        StartCoroutine(BlackBgHelp.instance.HandAnim(blockViewlist));
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
        Singleton<InputController>.Instance.EnableInput();
    }


    /// <summary>
    /// Same teardown as the skip button, except finishThisHelp runs at once instead of after a
    /// delay.
    /// </summary>
    public void finish1Start2()
    {
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        StartCoroutine("finishThisHelp");
    }

    /// <summary>
    /// Subscribes to both touch-up and mouse-button-1-up. OnDisable removes the same handlers, so a
    /// disabled or destroyed component no longer receives gesture events.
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


    private IEnumerator GenerateSkipBtn(bool shouldChangePos)
    {
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);
        GameObject okBtn = Instantiate(GamePlayUI.instance.PrefabbtnSkip) as GameObject; // skip ui popup
        okBtn.name = "SkipBtn";
        okBtn.transform.SetParent(helpRoot.transform);
        okBtn.transform.localScale = new Vector3(1f, 1f, 1f);
        btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -470f, -210f);
        btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -350f, -210f);
        if (shouldChangePos)
        {
            btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, 70f, -210f);
            btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, 70f, -210f);
        }
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
        }
        GameObject btnTxt = okBtn.transform.Find("btnTxt").gameObject;
        Text helpokText = btnTxt.GetComponent<Text>();
        helpokText.gameObject.AddComponent<LocaleText_uGUI>();
        LocalizationExtention.setTextWithID(helpokText, "txt_skip");
    }


    private void OnTouchUpEvent(Vector2 pos)
    {
        // Casts from the board camera along the screen ray for up to 10 units. The mask 256 is 1
        // << 8, so only colliders on layer 8 are hit.
        Ray ray = boardCam.ScreenPointToRay(pos);
        RaycastHit2D hit2D =
                        Physics2D.Raycast(ray.origin, ray.direction, 10f, 256);
        if (hit2D.collider != null)
        {
            // Buttons are recognised by GameObject name, so a renamed prefab instance would no
            // longer match. Input is required to be enabled at tap time.
            if (hit2D.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
            {
                Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
                Singleton<InputController>.Instance.EnableInput();
                Singleton<UIAudioController>.Instance.PlayButtonTapSound();
            }

            // Skip clears the highlighted blocks and the backdrop immediately. The rest of the
            // teardown is invoked after 0.5 × TimeDecreaseFactor seconds.
            if (hit2D.transform.name.Equals("SkipBtn") && InputController.canInput)
            {
                Singleton<UIAudioController>.Instance.PlayButtonTapSound();
                GamePlayUI.instance.HelpMatchCandyCount.Clear();
                BlackBgHelp.instance.BlackBgBlockDisable();
                Invoke("finishThisHelp", 0.5f * GamePlay.TimeDecreaseFactor);
            }
        }
    }

    void OnDisablefinishThisHelp()
    {
        StopCoroutine("showMatch");
        GamePlayUI.instance.isGamePaused = false;
        GamePlay.instance.helpMatchPowerCombStage = 0;
        Destroy(helpRoot);
        Destroy(transform.GetComponent<HelpMatchPowerComb>());
    }

    /// <summary>
    /// Shared end point for both finish paths. It resets isHelpCompleted, the pause flag and
    /// helpMatchPowerCombStage to 0. Destroying helpRoot also removes the backdrop, the dialog and
    /// any child buttons, and destroying this component then triggers OnDisable's unsubscription.
    /// </summary>
    public void finishThisHelp()
    {
        StopCoroutine("showMatch");
        if (GamePlayUI.instance.CatCharacter != null && GamePlayUI.instance.CatCharacter.activeInHierarchy)
        {
            GamePlayUI.instance.CatCharacter.transform.localPosition = new Vector3(GamePlayUI.instance.CatCharacter.transform.localPosition.x, GamePlayUI.instance.CatCharacter.transform.localPosition.y, -1f);
        }
        GamePlayUI.instance.isHelpCompleted = false;
        GamePlayUI.instance.disablehelpOnScreen();
        GamePlayUI.instance.isGamePaused = false;
        GamePlay.instance.helpMatchPowerCombStage = 0;
        Destroy(helpRoot);
        Destroy(transform.GetComponent<HelpMatchPowerComb>());
    }


    /// <summary>
    /// Loops until stopped by name. Each cycle waits 2 s, triggers "CandyHightLight" on every candy
    /// that still exists and has an Animator, waits 3 s, then starts a fresh copy of itself, giving
    /// one highlight every 5 s. These waits use plain seconds scaled by Time.timeScale, not
    /// TimeDecreaseFactor.
    /// </summary>
    private IEnumerator showMatch()
    {
        yield return new WaitForSeconds(2f);
        if (candyList.Count > 0)
        {
            foreach (GameObject candyItem in candyList)
            {
                if (candyItem != null && candyItem.GetComponent<Animator>() != null)
                {
                    candyItem.GetComponent<Animator>().SetTrigger("CandyHightLight");
                }

            }
        }
        yield return new WaitForSeconds(3f);
        StartCoroutine("showMatch");
    }
}
