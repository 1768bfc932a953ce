/*
 * Shows the level's goals in a popup. ObjectiveTemplate is cloned once for each active entry under
 * GamePlayUI's ObjectiveRoot, and each clone gets that entry's count text and icon. The
 * GameObject's name selects the mode. A pause variant shows the goals without animation and puts a
 * tick on finished ones, while the start-of-level variant plays staggered entry animations and
 * closes after 2.5 seconds or on the close button. Closing plays the "Exits" DOTween animation and
 * tells GamePlayUI, at most once per instance. When the popup sits at the root canvas level and
 * the level is not a multi-goal reach-goal level, it also starts GamePlayUI's goal-path reveal.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using System.Collections.Generic;
using LannoLin.Controllers;

public class LevelObjective : MonoBehaviour
{
    public static LevelObjective instance;
    public Transform ObjectiveTemplate;
    public GameObject MsgText;
    /// <summary>
    /// Set for the pause variant; it makes ShowLevelObjective place templates directly instead of
    /// animating them.
    /// </summary>
    bool isGamePauseCalled = false;
    /// <summary>
    /// Ensures the exit animation and the OnObjectiveRemoved call happen only once.
    /// </summary>
    bool isClosed = false;
    void Awake()
    {
		// The panel is re-centred before the singleton check, so this also happens in a duplicate
		// that is about to be destroyed.
		transform.GetChild(0).transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void OnEnable()
    {
        // The pause name is checked first because it also contains "Level-Objective-". In the
        // other order, a pause popup would also schedule the automatic exit.
        if (transform.name.Contains("Level-Objective-Pause-"))
		{
			isGamePauseCalled = true;
		}
		else if(transform.name.Contains("Level-Objective-")){
			Invoke ("InitExitAnimation", 2.5f);
		}
        ShowLevelObjective();
			                
    }

	void InitExitAnimation(){
		// A manual close cancels the pending automatic close so that it cannot run again later.
		if (IsInvoking ("InitExitAnimation")) {
			CancelInvoke ("InitExitAnimation");
		}
		if (!isClosed) {
			transform.GetChild (0).GetComponent<DOTweenAnimation> ().DORestartById ("Exits");
			GamePlayUI.instance.OnObjectiveRemoved ();
		}
		isClosed = true;
	}

	public void OnExitAnimationCompleted(){
		
	}

    private void ShowLevelObjective()
    {
        int i = 1;
        List<float> deyalStarAnimList = new List<float>();
		// Entry delays step by 0.11 s: the first animated goal starts at 0.7, the second at 0.81,
		// and so on. Each value is removed once used, so the next goal takes the following one.
		deyalStarAnimList.Add (0.7f);
		deyalStarAnimList.Add (0.81f);
		deyalStarAnimList.Add (0.92f);
		deyalStarAnimList.Add (1.03f);
        foreach (Transform tempTransform in GamePlayUI.instance.ObjectiveRoot)
        {
            if (tempTransform.gameObject.activeSelf)
            {

                if (ObjectiveTemplate != null)
                {
					ObjectiveTemplate.parent.gameObject.SetActive(true);
                    MsgText.GetComponent<Text>().setTextWithID("txt_levelObj");
                    Transform template = Instantiate(ObjectiveTemplate) as Transform;
                    template.SetParent(ObjectiveTemplate.parent);
                    // i only grows when a template is made, so the names run Objective_Template1,
                    // 2, … without gaps even when inactive entries are skipped.
                    template.name = "Objective_Template" + i.ToString();
                    template.Find("Text").GetComponent<Text>().text =
                        tempTransform.transform.Find("txt-Count").GetComponent<Text>().text;
                    template.gameObject.SetActive(true);

                    if (GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Bird)
                    {

                    }
                    else if (GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Jelly)
                    {
                    }
                    else if (GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Mold)
                    {
                    }
                    else if (GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Stone)
                    {
                    }
                    else if (GamePlayUI.instance.thisLevelObjective == ObjectiveMode.GummyRabbit)
                    {

                    }
                    else if (GamePlayUI.instance.thisLevelObjective == ObjectiveMode.RokCandy)
                    {
                        // Rock candy goals pick between two preset images from the stored
                        // "Objective_rockCanday" value. A value of 0, or no stored value, shows
                        // Image_collectable; anything else shows Image_rockCandy.
                        if (PlayerPrefs.GetInt("Objective_rockCanday", 0) == 0)
                        {
                            template.Find("Image_collectable").gameObject.SetActive(true);

                        }
                        else
                        {
                            template.Find("Image_rockCandy").gameObject.SetActive(true);

                        }

                    }
                    else
                    {
                        // Modes outside the listed ones copy the icon sprite from the in-game
                        // entry. The entry named img-gameobjective-22 is the exception and keeps
                        // the template's image.
                        if(tempTransform.name!="img-gameobjective-22")
                            template.Find("Image").GetComponent<Image>().sprite =
                            tempTransform.transform.Find("img-objective").GetComponent<Image>().sprite;
                    }



                    if (!isGamePauseCalled)
                    {
                        if (template.GetComponent<ButtonUIState>() != null)
                        {
                            template.GetComponent<ButtonUIState>().initDelay = deyalStarAnimList[0];
                            deyalStarAnimList.RemoveAt(0);
                            template.GetComponent<ButtonUIState>().StartAnimationAfterDelay();
                        }
                    }
                    else {
                        // Pause templates skip the entry animation, so their scale and position
                        // are set here. A count that parses to 0 replaces the number with the
                        // "yes" tick.
                        template.GetComponent<RectTransform>().localScale = Vector3.one;
						template.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
						template.Find("yes").gameObject.SetActive (false);
						if (int.Parse (tempTransform.transform.Find ("txt-Count").GetComponent<Text> ().text) == 0) {
							template.Find ("Text").gameObject.SetActive (false);
							template.Find ("yes").gameObject.SetActive (true);
						}
					}


                    i++;
                }
            }
        }
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
        }

        Transform tempTrans = GamePlayUI.instance.GamePlayRootPanel.transform.Find("Board");
        if (tempTrans != null)
        {
            // The reveal is only considered when this popup has no parent or sits directly under
            // the UI canvas, compared by name.
            if (transform.parent == null || transform.parent.name == Singleton<GameUIController>.Instance.UICanvas.name)
            {
				// This condition amounts to "not both ReachGoalEnabled and MultiGoalEnable". For
				// example, with both on the reveal is skipped, and any other combination starts
				// the coroutine by name.
				if (!GamePlay.instance.ReachGoalEnabled ||
					(GamePlay.instance.ReachGoalEnabled && !GamePlay.instance.MultiGoalEnable))
                    GamePlayUI.instance.StartCoroutine("DisplayHiddenContentsForGoalPath");
            }
        }
    }

    public void OnCloseButtonPress()
	{
		// Pause variant names also contain this text, so the close button works for both variants.
		if (!isClosed && transform.name.Contains("Level-Objective-"))
			InitExitAnimation ();
    }
}
