/*
 * When this screen opens, it finds the marker for the displayed episode's last unlocked level, and
 * it scrolls that marker to the center whenever the screen is disabled. Both buttons lock input
 * for 4.5 s, play a tap sound for their button type, and close the screen through the stack's back
 * action.
 */
using UnityEngine;
using LannoLin;
using LannoLin.Controllers;
using UnityEngine.UI;

public class EpisodeTreasureIntro : MonoBehaviour
{
    Transform LastUnlockedLevelObj = null;



    void OnEnable()
    {
        int LastLevelInEpisode = 0;
        if (EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber == 1)
        {
            LastLevelInEpisode = UserProfile.LastUnlokedLevel;
        }
        else
        {
            // Converts the global level number to one within the episode by subtracting the
            // previous episode's last level (47 - 40 gives Level-7); if the previous episode has
            // no entry, Find returns null and this line throws.
            LastLevelInEpisode = UserProfile.LastUnlokedLevel - UserProfile.instance.AllEpisodeLastLevelDetails.Find(Details => Details._episodeNumber == EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber - 1)._lastLevelNumber;
        }
       LastUnlockedLevelObj = EpisodeScreenManager.instance._container_episodeLevel.Find("Level-" + LastLevelInEpisode);
    }

    void OnDisable()
    {
        // Runs on every disable, so the centering happens however the screen closes.
        EpisodeScreenManager.instance.BringThisLevelToCenter(LastUnlockedLevelObj, true, 1.5f);
    }

    public void OnOKClick(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(4.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1, true);
            Singleton<StackManager>.Instance.OnBackButtonPressed(true);
        }
    }

    public void OnCloseClick(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(4.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            Singleton<StackManager>.Instance.OnBackButtonPressed(true);
        }
    }
}
