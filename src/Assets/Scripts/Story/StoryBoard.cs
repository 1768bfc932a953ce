using UnityEngine;
using System.Collections.Generic;
using LannoLin.Controllers;

/// <summary>
/// Story popup shown once before a level; when it closes the level starts from the boost screen.
/// </summary>
public class StoryBoard : MonoBehaviour
{
    [HideInInspector]
    public int StoryBoardId;
    [HideInInspector]
    public int levelToPlay;
    [HideInInspector]
    public List<PowerDetails> powerDetails;

    public void ClosePopup()
    {
        PlayerPrefs.SetInt("storyBoard" + StoryBoardId + "_display", 1);
        PrespawedScreen boostScreen = Singleton<StackManager>.Instance.prespawedScreens.Find(o => o.screenName == "BoostScreen");
        if (boostScreen != null && boostScreen.screenObject != null)
        {
            boostScreen.screenObject.GetComponent<BoostScreen>().AfterStoryBoard(levelToPlay);
        }
        Destroy(gameObject);
    }
}
