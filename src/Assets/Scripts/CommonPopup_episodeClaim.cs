/*
 * Popup for claiming an episode reward. On Start it re-enables input, works out which episode the
 * reward belongs to and records that reward in PlayerPrefs. All of its buttons close through
 * StackManager. When the object is disabled with UnlockEpisode set, it either resumes the episode
 * screen's unlock flow or shows the treasure box.
 */
using UnityEngine;
using LannoLin.Controllers;
using UnityEngine.UI;

public class CommonPopup_episodeClaim : MonoBehaviour
{
	/// <summary>
	/// Not serialized, so only code can set it to false, and it must be set before Start to change
	/// which episode is chosen.
	/// </summary>
	[System.NonSerialized]
	public bool UnlockEpisode = true;

	void Start ()
	{
		Singleton<InputController>.Instance.EnableInput ();

        int _episodeNo = EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber;
        if (UnlockEpisode)
        {
            // Trace: episode 1 stays 1. Episode 3 gives 2, unless the last unlocked level is the
            // final level, in which case it stays 3.
            _episodeNo = (_episodeNo < 2) ? 1 : UserProfile.LastUnlokedLevel == UserProfile.TotalLevels ? _episodeNo : _episodeNo - 1;
        }
        PlayerPrefs.SetInt("EpisdoeCompleteReward_" + _episodeNo, 0);

        // A stored -1, the default when the key is absent, means no reward type has been recorded
        // yet; an existing type is never overwritten.
        if (PlayerPrefs.GetInt("EpisdoeCompleteReward_" + _episodeNo + "_RewardType", -1) == -1)
        {
            int _rewardType = (int)EpisodeScreenManager.instance._container_episodeLevel.transform.Find("TreasureBox").GetComponent<EpisodeTreasureDetails>().CurrentRewardType;
            PlayerPrefs.SetInt("EpisdoeCompleteReward_" + _episodeNo + "_RewardType", _rewardType);
        }
    }


    public void OnClosePressed (Transform clickedButton)
	{		
		if (InputController.canInput) {
			Singleton<InputController>.Instance.DisableInputForDelay (1f);
			Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.close_button);
			OnClose ();
		}
	}

	public void OnPositionPressed (Button clickedButton)
	{
		if (InputController.canInput) {
			Singleton<InputController>.Instance.DisableInputForDelay (0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.green_button_type_2);
			Invoke ("OnClose", 0.5f);
		}
	}

	public void OnNegativePressed (Button clickedButton)
	{
		if (InputController.canInput) {
			Singleton<InputController>.Instance.DisableInputForDelay (0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.purple_button);
			Invoke ("OnClose", 0.5f);
		}
	}

	void OnDisable ()
	{
        if (UnlockEpisode)
        {
            // Before the final level is unlocked, input is locked for 3 s while the manager's
            // AfterUnlockRewardsCollected coroutine runs; otherwise the treasure box is shown.
            if (UserProfile.LastUnlokedLevel != UserProfile.TotalLevels)
            {
                Singleton<InputController>.Instance.DisableInputForDelay(3f);
                EpisodeScreenManager.instance.StartCoroutine("AfterUnlockRewardsCollected");
            }
            else
            {
                EpisodeScreenManager.instance._container_episodeLevel.transform.Find("TreasureBox").GetComponent<EpisodeTreasureDetails>().DisplayTreasureBox();
            }
        }
	}

	void OnClose ()
	{
		Singleton<StackManager>.Instance.OnBackButtonPressed ();
	}

	
}
