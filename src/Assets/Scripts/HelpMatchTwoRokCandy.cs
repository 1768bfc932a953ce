/*
 * Runs a two-step in-game tutorial on the board. Start builds a separately sorted canvas under the
 * gameplay UI and dims everything except five cells. It then shows a localized dialog, starts a
 * hand animation and starts a looping highlight on those candies. finish1Start2 clears that step
 * and runs Start2, which empties helpRoot, waits for input and unpause, and repeats the same setup
 * for eight other cells. finish2Start3, or a tap on an object named "SkipBtn", leads to
 * finishThisHelp, which resets shared flags on GamePlayUI and GamePlay and destroys helpRoot and
 * this component. candyList is shared with showMatch, and GamePlayUI.HelpMatchCandyCount holds the
 * current step's cells.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LannoLin.Controllers;


public class HelpMatchTwoRokCandy : MonoBehaviour
{
    Transform block;
    Transform candy;
    GameObject maskBg;
    /// <summary>
    /// Parent of every object this tutorial creates; destroying it in finishThisHelp removes all of
    /// them at once.
    /// </summary>
    GameObject helpRoot;
    Transform block1;
    Transform block2;
	Camera boardCam;

	/// <summary>
	/// Candies whose Animators showMatch triggers; it is refilled for each step while the loop
	/// keeps running.
	/// </summary>
	List<GameObject> candyList = new List<GameObject>(); 
	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine, so the waits below delay enabling input
	/// without blocking the frame.
	/// </summary>
	IEnumerator Start()
	{
        // Set true here and back to false only in finishThisHelp.
        GamePlayUI.instance.isHelpCompleted = true;
        boardCam = GameProcess.instance.boardCam;


        helpRoot = new GameObject("HelpMatchTwoRokCandy");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -500);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();
        // overrideSorting with sortingOrder 2 makes this canvas use its own draw order rather than
        // the parent canvas's.
        helpRoot.AddComponent<Canvas>();
        helpRoot.GetComponent<Canvas>().overrideSorting = true;
        helpRoot.GetComponent<Canvas>().sortingOrder = 2;

        //Black BG
        GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);
        // SetParent keeps world position by default, so local z is forced back to 0 while the
        // anchored x and y are kept.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        blackBg.transform.Find("BlackBg").gameObject.SetActive(false);

        // Same intro positions as in Start2; they are assigned on BlackBgHelp.instance right after
        // the prefab is created.
        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);

       
        List<BlockManager> blockViewlist = new List<BlockManager>();

       
        //add for black highlight
        candyList.Clear();
        // Cells with first index 2 and second index 2 through 6, in the same order as
        // blockViewlist below.
        candyList.Add(GamePlay.instance._BlockList[2][2]._Candy);
        candyList.Add(GamePlay.instance._BlockList[2][3]._Candy);
        candyList.Add(GamePlay.instance._BlockList[2][4]._Candy);
        candyList.Add(GamePlay.instance._BlockList[2][5]._Candy);
        candyList.Add(GamePlay.instance._BlockList[2][6]._Candy);

        // Started by name so that StopCoroutine("showMatch") in the teardown methods can stop it;
        // the string overload only stops coroutines started by string.
        StartCoroutine("showMatch");

        blockViewlist.Add(GamePlay.instance._BlockList[2][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][6]);

        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        // Replaces any earlier contents with exactly this step's five cells; finish1Start2 clears
        // it again.
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
        //Help Dialog
        GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120, -380, -7.6f);
        helpDialog.transform.localScale = Vector3.one;

        UnityEngine.UI.Text helpText = helpDialog.transform.Find("HelpText").GetComponent<UnityEngine.UI.Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        // The text is set through a localization ID after adding LocaleText_uGUI, not as a literal
        // string.
        helpText.setTextWithID("txt_help_TwoRockCandy_1");

        BlackBgHelp.instance.PortraitPosition = new Vector2(0, -300);
        BlackBgHelp.instance.LandScapePosition = new Vector2(0, -200);


        // Only LandscapeLeft and Portrait are handled; in any other orientation the dialog keeps
        // the localPosition set above.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        // Both waits scale with TimeDecreaseFactor; at a factor of 1 the hand animation starts
        // after 0.2 s and input returns 0.3 s later.
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.2f);
        StartCoroutine(BlackBgHelp.instance.HandAnim(blockViewlist));


        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
        Singleton<InputController>.Instance.EnableInput();
	}

	/// <summary>
	/// Ends step one by clearing its cells and the dimming block, then starts Start2 by name.
	/// </summary>
	public void finish1Start2()
	{
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
		StartCoroutine("Start2");
	}

	IEnumerator Start2()
	{
		Singleton<InputController>.Instance.DisableInput();

		// Instantiate names clones "<prefab>(Clone)", so this finds the dimming prefab added in
		// the previous step.
		if (helpRoot.transform != null && helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
			
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);

		// Destroy is deferred to the end of the frame, so removing children while iterating
		// helpRoot's transform does not disturb the loop.
		foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }



		Singleton<InputController>.Instance.DisableInput();

		// Polls each frame until InputController.canInput is true, then disables input again
		// before continuing.
		while (!InputController.canInput)
		{
			yield return null;
		}

		Singleton<InputController>.Instance.DisableInput();


		// Holds the second step back frame by frame while the game is paused.
		while (GamePlayUI.instance.isGamePaused)
		{
			yield return null;
		}

		Singleton<InputController>.Instance.DisableInput();

        //Black BG
		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(false);

		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);

        
		List<BlockManager> blockViewlist = new List<BlockManager>();

        candyList.Clear();
		// Eight cells: first index 0 through 5 at second index 8, then [6][7] and [5][6], matched
		// one to one in blockViewlist.
		candyList.Add(GamePlay.instance._BlockList[0][8]._Candy);
		candyList.Add(GamePlay.instance._BlockList[1][8]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][8]._Candy);
		candyList.Add(GamePlay.instance._BlockList[3][8]._Candy);
		candyList.Add(GamePlay.instance._BlockList[4][8]._Candy);
		candyList.Add(GamePlay.instance._BlockList[5][8]._Candy);
		candyList.Add(GamePlay.instance._BlockList[6][7]._Candy);
		candyList.Add(GamePlay.instance._BlockList[5][6]._Candy);



      

		blockViewlist.Add(GamePlay.instance._BlockList[0][8]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][8]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][8]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][8]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][8]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][8]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][7]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][6]);


		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		

        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
		//Help Dialog
		GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120, -380, -7.6f);
		helpDialog.transform.localScale = Vector3.one;



		UnityEngine.UI.Text helpText = helpDialog.transform.Find("HelpText").GetComponent<UnityEngine.UI.Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		// Second-step text ID; the dialog offsets below differ from step one.
		helpText.setTextWithID("txt_help_TwoRockCandy_2");


		BlackBgHelp.instance.PortraitPosition = new Vector2(-110, -300);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-130, -200);


		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }


		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.2f);

		StartCoroutine(BlackBgHelp.instance.HandAnim(blockViewlist));

		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);




        Singleton<InputController>.Instance.EnableInput();

	}

	/// <summary>
	/// Ends step two by clearing its cells and the dimming block, then requests finishThisHelp by
	/// name.
	/// </summary>
	public void finish2Start3()
	{
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
		StartCoroutine("finishThisHelp");
	}


    /// <summary>
    /// Touch-up and mouse-button-1-up both go to the same handler; OnDisable removes the same
    /// delegates, so a destroyed component gets no more events.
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
    /// Names the button "SkipBtn", the exact name OnTouchUpEvent compares against, and places it by
    /// orientation with a z of -210.
    /// </summary>
    void GenerateSkipBtn()
	{
		GameObject skipBtn = Instantiate(GamePlayUI.instance.PrefabbtnSkip);
        skipBtn.name = "SkipBtn";
		skipBtn.transform.SetParent(helpRoot.transform);
		skipBtn.transform.localScale = new Vector3(1, 1, 1);


        btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -470, -210);
        btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -360, -210);





        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
        }
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
        }


		GameObject btnSkipTxtIns = skipBtn.transform.Find("btnTxt").gameObject;
        UnityEngine.UI.Text btnTxt = btnSkipTxtIns.GetComponent<UnityEngine.UI.Text>();
        btnTxt.gameObject.AddComponent<LocaleText_uGUI>();
        btnTxt.setTextWithID("txt_skip");
	}




    void OnTouchUpEvent(Vector2 pos)
    {
        Ray rayPos;
        // The ray comes from the board camera, and the 2D raycast reaches 10 units and checks only
        // layer 8 (mask 1 << 8).
        rayPos = boardCam.ScreenPointToRay(pos);
        RaycastHit2D hit = Physics2D.Raycast(rayPos.origin, rayPos.direction, 10, 1 << 8);

        if (hit.collider != null)
        {
            if (hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
            {
                Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
                Singleton<InputController>.Instance.EnableInput();
                Singleton<UIAudioController>.Instance.PlayButtonTapSound();
            }

            // A skip needs canInput; it clears the step state at once and runs finishThisHelp
            // after 0.5 × TimeDecreaseFactor seconds, which is 0.5 s at a factor of 1.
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
    /// Teardown that clears isHelpOnScreen directly instead of calling disablehelpOnScreen, and
    /// leaves isHelpCompleted and HelpMatchCandyCount unchanged.
    /// </summary>
    void OnDisablefinishThisHelp()
    {

        StopCoroutine("showMatch");
        GamePlayUI.instance.isHelpOnScreen = false;
        GamePlayUI.instance.isGamePaused = false;
        GamePlay.instance.helpMatchTwoRokCandyStage = 0;
        Destroy(helpRoot);
        Destroy(transform.GetComponent<HelpMatchTwoRokCandy>());
    }
    /// <summary>
    /// Full teardown: stops the highlight loop and resets the stage to 0. It clears the cell list,
    /// isHelpCompleted and the pause flag, then destroys helpRoot and this component, which also
    /// runs OnDisable.
    /// </summary>
    public void finishThisHelp()
    {
        StopCoroutine("showMatch");
        GamePlay.instance.helpMatchTwoRokCandyStage = 0;
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.isHelpCompleted = false;
        GamePlayUI.instance.disablehelpOnScreen();
        GamePlayUI.instance.isGamePaused = false;
        Destroy(helpRoot);
        Destroy(transform.GetComponent<HelpMatchTwoRokCandy>());
    }

    /// <summary>
    /// The first trigger fires after 2 s, then every 5 s, and these waits are not scaled by
    /// TimeDecreaseFactor. Each pass reads candyList anew, so after Start2 refills it the loop
    /// highlights the eight step-two candies.
    /// </summary>
    IEnumerator showMatch()
    {
        yield return new WaitForSeconds(2f);
        if (candyList.Count > 0)
        {
            foreach (GameObject go in candyList)
            {
                // Unity's null check also catches candies destroyed since the list was filled;
                // candies without an Animator are skipped.
                if (go != null && go.GetComponent<Animator>() != null)
                {
                    go.GetComponent<Animator>().SetTrigger("CandyHightLight");
                }
            }
        }
        yield return new WaitForSeconds(3f);
        // Restarting by name each time keeps every new instance stoppable by
        // StopCoroutine("showMatch").
        StartCoroutine("showMatch");
    }
   

}
