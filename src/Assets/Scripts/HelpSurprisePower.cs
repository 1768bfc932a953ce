/*
 * Runs a three-step tutorial overlay on the gameplay screen as a chain of coroutines on this
 * component. Start builds a sorted canvas root and waits until the gameplay screen is on top. It
 * then masks four board cells, highlights their candies in a repeating loop, shows a localized
 * dialog and re-enables input. Calls to finish1Start2 and finish2Start3 clear the current step and
 * start the next coroutine, which empties the overlay, waits for input and an unpaused game, and
 * rebuilds the mask and dialog. The third step adds an OK button; tapping it, detected by a
 * board-camera raycast, leads to finishThisHelp and callMe, which reset the shared flags and
 * destroy the overlay root and this component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LannoLin.Controllers;

public class HelpSurprisePower : MonoBehaviour
{
    Transform block;
    Transform candy;
    GameObject maskBg;

    /// <summary>
    /// Root object under the gameplay canvas that parents every overlay piece of every step; the
    /// step coroutines empty it, and callMe and OnDisablefinishThisHelp destroy it.
    /// </summary>
    GameObject helpRoot;
    Transform block1;
    Transform block2;

    /// <summary>
    /// Candies the showMatch loop animates; each step refills it and the finish methods clear it.
    /// Step three adds nothing, so the highlights stop there.
    /// </summary>
    List<GameObject> candyList = new List<GameObject>();
    /// <summary>
    /// Camera used to turn touch-up screen positions into rays; assigned in Start.
    /// </summary>
    Camera boardCam;

    /// <summary>
    /// Unity runs this as a coroutine before the first frame, after OnEnable has already subscribed
    /// the touch handler.
    /// </summary>
    IEnumerator Start()
    {
        // Raised while the help runs; callMe lowers it again.
        GamePlayUI.instance.isHelpCompleted = true;
        
        boardCam = GameProcess.instance.boardCam;

        helpRoot = new GameObject("HelpSurprisePower");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
        helpRoot.transform.localPosition = new Vector3(0f, 0f, -500f);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();

        // A nested Canvas with overrideSorting draws the overlay at its own sorting order 2
        // instead of inheriting the parent canvas order.
        helpRoot.AddComponent<Canvas>();
        helpRoot.GetComponent<Canvas>().overrideSorting = true;
        helpRoot.GetComponent<Canvas>().sortingOrder = 2;

        //BackGround Black
        GameObject blackBg  = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f,1f);

        // Keeps the prefab's anchored x and y and only forces z to 0 relative to the root.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
                // Polls once per frame until the top of the screen stack is named GamePlay, so
                // cells and dialog are set up only once gameplay is showing; if it never becomes
                // top, the step never starts.
                while(StackManager.Instance.PeekScreen().name != "GamePlay")
        {
            yield return null;
        }

        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);


        List<BlockManager> blockViewlist = new List<BlockManager>();
        candyList.Clear();
        // The four candies and the four cells below come from the same indices in the same order:
        // [0][4], [1][4], [2][4] and [2][5].
        candyList.Add(GamePlay.instance._BlockList[0][4]._Candy);
        candyList.Add(GamePlay.instance._BlockList[1][4]._Candy);
        candyList.Add(GamePlay.instance._BlockList[2][4]._Candy);
        candyList.Add(GamePlay.instance._BlockList[2][5]._Candy);

        // Started by name so the string-based StopCoroutine in finishThisHelp can stop it; it
        // keeps running across steps and reads candyList afresh on each pass.
        StartCoroutine("showMatch");

        
        blockViewlist.Add(GamePlay.instance._BlockList[0][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[1][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][5]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        // HelpMatchCandyCount receives the same cells as the mask; the finish methods, the skip
        // button and callMe clear it again.
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

        // The dialog is parented to helpRoot so the next step's child cleanup removes it.
        GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120, -380, -7.6f);
        helpDialog.transform.localScale = Vector3.one;
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_gift_1");

        BlackBgHelp.instance.PortraitPosition = new Vector2(120f, -200f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(120f, -200f);
        // Only LandscapeLeft and Portrait reposition the dialog; any other orientation keeps the
        // local position set above.
        if ( OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
		    helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            
        } else if ( OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
		    helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        // Both waits scale with GamePlay.TimeDecreaseFactor. With a factor of 1, the hand
        // animation starts 0.2 s after the dialog and input returns 0.3 s later, 0.5 s in total.
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.2f);

        // HandAnim runs as a coroutine owned by this component, so destroying this component stops
        // it.
        StartCoroutine(BlackBgHelp.instance.HandAnim(blockViewlist));

        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.3f);

        InputController.Instance.EnableInput();
    }


    /// <summary>
    /// Ends step one: logs a Level_&lt;current level&gt;_Move_1_Completed screen event, clears the
    /// step's candies, cell list and mask, then starts Start2 by name.
    /// </summary>
    public void	finish1Start2()
    {
        FlurryController.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel+"_Move_1_Completed");
        candyList.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        StartCoroutine("Start2");
    }
    /// <summary>
    /// Tears down step two's predecessor and rebuilds, following the same pattern as Start with
    /// three different cells and text key txt_help_gift_2.
    /// </summary>
    IEnumerator Start2()
    {
        
        // The objective panel's canvas drops back to normal sorting during the transition. It is
        // raised again to order 2, matching helpRoot, once the step is rebuilt.
        GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().sortingOrder = 0;
        GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().overrideSorting = false;
        // The dark background is removed first; the remaining children, such as the dialog, go
        // after a 0.1-factor wait.
        if(helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.1f);
        
  
        // Destroy is deferred to the end of the frame, so iterating the children while destroying
        // them does not skip any.
        foreach (Transform item in helpRoot.transform)
        {
            Destroy(item.gameObject);
        }
        // Input is disabled, then the coroutine waits for canInput to turn true and for the game
        // to be unpaused. It disables input again after each wait so nothing is playable while the
        // next step is built.
        InputController.Instance.DisableInput();
        while(!InputController.canInput)
        {
            yield return null;
        }
        InputController.Instance.DisableInput();
        while(GamePlayUI.instance.isGamePaused)
        {
            yield return null;
        }
        InputController.Instance.DisableInput();
        GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().overrideSorting = true; 
        GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().sortingOrder = 2; 
        

        //BackGround Black
        GameObject blackBg  = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f,1f);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
	
     
        
        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);


        List<BlockManager> blockViewlist = new List<BlockManager>();
        candyList.Clear();
        // Cell [2][5] is shared with step one; the three cells here are [2][5], [3][5] and [4][6].
        candyList.Add(GamePlay.instance._BlockList[2][5]._Candy);
        candyList.Add(GamePlay.instance._BlockList[3][5]._Candy);
        candyList.Add(GamePlay.instance._BlockList[4][6]._Candy);
	
       
        
        blockViewlist.Add(GamePlay.instance._BlockList[2][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][6]);  
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
	    GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

        GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120, -380, -7.6f);
        helpDialog.transform.localScale = Vector3.one;
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_gift_2");

        // Unlike step one, the orientation offsets differ here: y is 200 in portrait and -260 in
        // landscape.
        BlackBgHelp.instance.PortraitPosition   = new Vector2(120f, 200f);
        BlackBgHelp.instance.LandScapePosition  = new Vector2(120f, -260f);

        if ( OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
		    helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        
        } else if ( OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
		    helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }


        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.2f);
        StartCoroutine(BlackBgHelp.instance.HandAnim(blockViewlist));

        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.3f);

        InputController.Instance.EnableInput();
    }

    public void finish2Start3()
    {
        FlurryController.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel+"_Move_2_Completed");
        candyList.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        StartCoroutine("Start3");
    }
    /// <summary>
    /// Clears step two and waits as Start2 does, then shows a single exposed cell with a dialog
    /// and, after a delay, an OK button. No candies are added, so the highlight loop idles.
    /// </summary>
    IEnumerator Start3()
    {
        
        GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().sortingOrder = 0;
        GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().overrideSorting = false;

        if(helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.1f);
        
        
        foreach (Transform item in helpRoot.transform)
        {
            Destroy(item.gameObject);
        }

        InputController.Instance.DisableInput();
        
        while(!InputController.canInput)
        {
            yield return null;
        }
        InputController.Instance.DisableInput();
        while(GamePlayUI.instance.isGamePaused)
        {
            yield return null;
        }
        InputController.Instance.DisableInput();
        

        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.1f);
            
        // Input is turned back on before the dialog is built here; the earlier steps enable it at
        // the end.
        InputController.Instance.EnableInput();
        BlackBgHelp.instance.BlackBgBlockDisable();


        GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().overrideSorting = true; 
        GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().sortingOrder = 2; 


        //BackGround Black
        GameObject blackBg  = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f,1f);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
	
      // Waits 0.1 s at a factor of 1 before the dialog appears.
      yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.1f);
        GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        // x is taken from the instance's local position after parenting and moved 100 units left;
        // y is fixed at 320.
        helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100f, 320f, -7.6f);
        helpDialog.transform.localScale = Vector3.one;
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_gift_3");

        List<BlockManager> blockViewlist = new List<BlockManager>();
        // An empty list is passed to the mask, and ViewCandyBlock then exposes only cell [3][5].
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[3][5]);

        BlackBgHelp.instance.PortraitPosition   = new Vector2(120f, -230f);
        BlackBgHelp.instance.LandScapePosition  = new Vector2(120f, -160f);
        BlackBgHelp.instance.PortraitTagPosition   = new Vector2(36f, -10f);
        BlackBgHelp.instance.LandScapeTagPosition  = new Vector2(-100, 287f);

        // Only in LandscapeLeft is the tag re-anchored to the bottom centre and turned 180
        // degrees.
        RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();
        
        if ( OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
		    helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            TagRect.anchorMin   = new Vector2(0.5f, 0);
            TagRect.anchorMax   = new Vector2(0.5f,0);
            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            TagRect.localRotation    = Quaternion.Euler(0f,0f,180f);
            
            
        } 
  
        else if ( OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
		    helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        // The tag object is hidden after either orientation branch.
        helpDialog.transform.Find("tag").gameObject.SetActive(false);
        // Invoke by name waits 0.5 s of scaled game time, not multiplied by TimeDecreaseFactor,
        // before GenerateOkBtn runs.
        Invoke("GenerateOkBtn",0.5f);
	
        }

    /// <summary>
    /// Adds the OK button inside the step-three dialog, found by its instance name HelpBox1(Clone).
    /// Taps are handled in OnTouchUpEvent, which reacts to an object named btnPurple(Clone).
    /// </summary>
    void GenerateOkBtn()
    {
        GameObject btnOk          = Instantiate(GamePlayUI.instance.PrefabbtnPurple);
        btnOk.transform.SetParent(helpRoot.transform.Find("HelpBox1(Clone)").transform);
        btnOk.transform.localPosition = new Vector3(-220f, -150f, -210f);
        btnOk.transform.localScale    = new Vector3(1.5f, 1.5f, 1f);
        GameObject btnOkText=btnOk.transform.Find("btnTxt").gameObject;
        Text btnText = btnOkText.GetComponent<Text>();
        btnText.gameObject.AddComponent<LocaleText_uGUI>();
        btnText.setTextWithID("ok");

    }

    /// <summary>
    /// Reached through Invoke from OnTouchUpEvent; logs the Move_3 event, stops the highlight loop
    /// started by name and hands teardown to callMe.
    /// </summary>
    public void finishThisHelp()
    {
        FlurryController.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel+"_Move_3_Completed");
        candyList.Clear();
        StopCoroutine("showMatch");
        
        StartCoroutine("callMe");
        

    }

    /// <summary>
    /// Each cycle waits 2 s, fires CandyHightLight on each listed candy, waits 3 s and starts a
    /// fresh copy by name. Highlights therefore repeat every 5 s, first at 2 s and next at 7 s,
    /// until StopCoroutine("showMatch") or this component is destroyed.
    /// </summary>
    IEnumerator showMatch()
    {
        yield return new WaitForSeconds(2f);
        if (candyList.Count > 0)
        {
            foreach (var item in candyList)
            {
                // Skips entries whose candy object is null or destroyed (Unity's null check) and
                // candies without an Animator.
                if(item != null && item.GetComponent<Animator>() != null)
                {
                    item.GetComponent<Animator>().SetTrigger("CandyHightLight");
                }
            }
        }
        yield return new WaitForSeconds(3f);
        StartCoroutine("showMatch");
    }

    /// <summary>
    /// Resets the same flags as callMe and destroys helpRoot and this component, without the fade.
    /// </summary>
    void OnDisablefinishThisHelp()
    {
        StopCoroutine("showMatch");
        
        GamePlayUI.instance.isHelpOnScreen = false;

        GamePlayUI.instance.isGamePaused = false;

        GamePlay.instance.helpMatchNewGiftStage = 0;
        Destroy(helpRoot);
        Destroy(GetComponent<HelpSurprisePower>());
    }


    /// <summary>
    /// Runs the final teardown. It fades and removes the dark background, waits 0.1 ×
    /// TimeDecreaseFactor and destroys the remaining overlay children. It then resets the help,
    /// pause and gift-stage state, clears the mask and cell list, and destroys helpRoot and this
    /// component, which fires OnDisable.
    /// </summary>
    IEnumerator callMe()
    {
        if ( helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            helpRoot.transform.Find("BlackBgHelp(Clone)").transform.Find("BlackBg").gameObject.FadeOutAlpha(0.2f, 0, true);
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.1f);        
        
        foreach (Transform item in helpRoot.transform)
        {
            Destroy(item.gameObject);
        }
        GamePlayUI.instance.isHelpCompleted = false;
        GamePlayUI.instance.disablehelpOnScreen();
        GamePlayUI.instance.isGamePaused = false;

        GamePlay.instance.helpMatchNewGiftStage = 0;
        BlackBgHelp.instance.BlackBgBlockDisable();
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        Destroy(helpRoot);
        Destroy(GetComponent<HelpSurprisePower>());
    }

    /// <summary>
    /// Touch-up and mouse-button-up events both route to OnTouchUpEvent; OnDisable removes the same
    /// handlers so a destroyed component stops receiving them.
    /// </summary>
    private void OnEnable()
    {
        IT_Gesture.onTouchUpE += OnTouchUpEvent;
        IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }
    private void OnDisable()
    {
        // Both teardown paths destroy this component, so each resets helpSurprisePowerStage to 0
        // here.
        GamePlay.instance.helpSurprisePowerStage = 0;
        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
    }

    /// <summary>
    /// Builds a skip button named SkipBtn under helpRoot, positioned per orientation through
    /// btnSkip's stored positions, with localized text txt_skip; OnTouchUpEvent matches that name.
    /// </summary>
    void GenerateSkipBtn()
    {
        GameObject btnSkipObj          = Instantiate(GamePlayUI.instance.PrefabbtnSkip);
        btnSkipObj.name  =  "SkipBtn";
        btnSkipObj.transform.SetParent(helpRoot.transform);
        btnSkipObj.transform.localScale = new Vector3(1f, 1f, 1f);
        btnSkip.instance.PortraitSkipBtnPosition    = new Vector3(0f, -470f, -210f);
        btnSkip.instance.LandScapeSkipBtnPosition   = new Vector3(0f, -360f, -210f);
        if ( OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
		    btnSkipObj.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
        } else if ( OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
		    btnSkipObj.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
        }

        GameObject btnSkipObjText=btnSkipObj.transform.Find("btnTxt").gameObject;
        Text btnSkipText = btnSkipObjText.GetComponent<Text>();
        btnSkipText.gameObject.AddComponent<LocaleText_uGUI>();
        btnSkipText.setTextWithID("txt_skip");
    }

    /// <summary>
    /// Casts a 2D ray from the board camera through the touch point, at most 10 units long with
    /// layer mask 256 (1 &lt;&lt; 8, so only layer 8). It acts on the first collider hit, by name.
    /// </summary>
    private void OnTouchUpEvent(Vector2 pos)
    {
        Ray ray = boardCam.ScreenPointToRay(pos);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10, 256);
        if (hit.collider != null)
        {
            // Responds only while canInput is true; it then blocks input for 0.5 s and schedules
            // finishThisHelp after 0.5 × TimeDecreaseFactor, e.g. 0.5 s at a factor of 1.
            if (hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
            {
                InputController.Instance.DisableInputForDelay(0.5f);
                UIAudioController.Instance.PlayButtonTapSound();
                UIAudioController.Instance.OnButtonTap(hit.transform);
                Invoke("finishThisHelp",0.5f * GamePlay.TimeDecreaseFactor);
            }

            // The skip path clears the cell list and mask right away and schedules the same
            // finish, but does not block input first.
            if (hit.transform.name.Equals("SkipBtn") && InputController.canInput)
            {
                UIAudioController.Instance.PlayButtonTapSound();
                GamePlayUI.instance.HelpMatchCandyCount.Clear();
                BlackBgHelp.instance.BlackBgBlockDisable();
                Invoke("finishThisHelp",0.5f * GamePlay.TimeDecreaseFactor);
            }

            
                
        }
    }



}
