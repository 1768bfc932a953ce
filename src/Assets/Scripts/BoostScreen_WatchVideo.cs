/*
 * Shows a boost power popup in one of two modes, chosen by isWatchVideoScreen (true by default).
 * In offer mode it invites the player to watch a rewarded video for a power. In reward mode it
 * thanks the player and grants that power. Start reveals the content panel for Power_Id and sets
 * up the title, button and analytics for the mode. The watch button checks for internet, closes
 * this screen and asks AdMobController for a rewarded video. OnBackButton always returns true; it
 * hides the effects and, in reward mode, hands control back to BoostScreen to start the game.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

/// <summary>
/// Per-power state held in BoostScreen.powerDetails; the reward path here finds an entry by
/// power_id, sets isGetFreePower and raises GetFreePowerCount.
/// </summary>
[System.Serializable]
public class PowerDetails
{
	public int power_id;
	public int power_count;
	public bool isLocked;
	public int coinValue;
	public bool isUsed;
	public int UnlockLevelNo;
	public int GetFreePowerCount;
	public bool isGetFreePower;

	/// <summary>
	/// The optional arguments default to not used, unlock level 0, and no free power granted with a
	/// count of 0.
	/// </summary>
	public PowerDetails (int _power_id, int _power_count, bool _isLocked, int _coinValue, bool _isUsed = false, int _UnlockLevelNo = 0,bool _isGetFreePower = false,int _GetFreePowerCount = 0)
	{
		power_id = _power_id;
		power_count = _power_count;
		isLocked = _isLocked;
		coinValue = _coinValue;
		isUsed = _isUsed;
		UnlockLevelNo = _UnlockLevelNo;
		isGetFreePower = _isGetFreePower;
		GetFreePowerCount = _GetFreePowerCount;
	}
}

public class BoostScreen_WatchVideo : MonoBehaviour
{
	public Transform PowerContainer;
	public Text Title;
	/// <summary>
	/// Selects which Content_NN panel Start reveals; 0 skips all of Start's setup, and only 1 to 12
	/// have a panel.
	/// </summary>
	public int Power_Id;
	[HideInInspector]
	public Transform ObjBoostScreen;
	/// <summary>
	/// Set only when the watch flow actually starts, so OnBackButton logs a close-without-watching
	/// event only while it is still false.
	/// </summary>
	private bool isWatchButtonPress = false;
	[HideInInspector]
	public bool isWatchVideoScreen = true;


	void OnEnable ()
	{
	}

	void Start ()
	{
		GameObject contentObj = null;
		// With Power_Id 0 nothing is shown or logged; a value outside 1 to 12 leaves contentObj
		// null, but the mode setup below still runs.
		if (Power_Id != 0) {
			switch (Power_Id) {
			case 1:
				contentObj = PowerContainer.Find ("Content_01").gameObject;
				PowerContainer.Find ("Content_01").gameObject.SetActive (true);
				break;
				
			case 2:
				contentObj = PowerContainer.Find ("Content_02").gameObject;
				PowerContainer.Find ("Content_02").gameObject.SetActive (true);
				break;
				
			case 3:
				contentObj = PowerContainer.Find ("Content_03").gameObject;
				PowerContainer.Find ("Content_03").gameObject.SetActive (true);
				break;
				
			case 4:
				contentObj = PowerContainer.Find ("Content_04").gameObject;
				PowerContainer.Find ("Content_04").gameObject.SetActive (true);
				break;
				
			case 5:
				contentObj = PowerContainer.Find ("Content_05").gameObject;
				PowerContainer.Find ("Content_05").gameObject.SetActive (true);
				break;
				
			case 6:
				contentObj = PowerContainer.Find ("Content_06").gameObject;
				PowerContainer.Find ("Content_06").gameObject.SetActive (true);
				break;
				
			case 7:
				contentObj = PowerContainer.Find ("Content_07").gameObject;
				PowerContainer.Find ("Content_07").gameObject.SetActive (true);
				break;
				
			case 8:
				contentObj = PowerContainer.Find ("Content_08").gameObject;
				PowerContainer.Find ("Content_08").gameObject.SetActive (true);
				break;
				
			case 9:
				contentObj = PowerContainer.Find ("Content_09").gameObject;
				PowerContainer.Find ("Content_09").gameObject.SetActive (true);
				break;
				
			case 10:
				contentObj = PowerContainer.Find ("Content_10").gameObject;
				PowerContainer.Find ("Content_10").gameObject.SetActive (true);
				break;
				
			case 11:
				contentObj = PowerContainer.Find ("Content_11").gameObject;
				PowerContainer.Find ("Content_11").gameObject.SetActive (true);
				break;
				
			case 12:
				contentObj = PowerContainer.Find ("Content_12").gameObject;
				PowerContainer.Find ("Content_12").gameObject.SetActive (true);
				break;
			}


			// Offer mode: hides the rays' first child, shows the watch button and relabels the
			// chosen panel's Text child with the watch-video string.
			if (isWatchVideoScreen) {
				PowerContainer.Find ("daily_reward_congratulation_rays").GetChild(0).gameObject.SetActive (false);
				PowerContainer.Find ("daily_reward_congratulation_rays").gameObject.SetActive (true);
				Title.setTextWithID ("txtWatchVideo");
				transform.Find ("MainContent/Bottom-Panel/btn-WatchVideo").gameObject.SetActive (true);
				Singleton<FlurryController>.Instance.LogFlurryScreen ("Watch_Video_Screen",false);
		
				if (contentObj != null) {
					contentObj.transform.Find ("Text").GetComponent<Text> ().setTextWithID ("txtWatchVideo1");
				}
				contentObj = null;
			} else {
                // Reward mode: plays the flash and, if sound is on, the attached audio, then
                // grants the free power on the matching BoostScreen entry.
                PowerContainer.Find("boost_get_back_flash").gameObject.SetActive(true);
				PowerContainer.Find ("daily_reward_congratulation_rays").gameObject.SetActive (true);
				if (LannoLin.Controllers.AudioManager.isSoundEnabled)
					transform.audioSource().Play();
				// Find returns null when no entry has this power_id, so the next line needs
				// Power_Id to be present in powerDetails.
				PowerDetails _powerDetails = ObjBoostScreen.GetComponent <BoostScreen> ().powerDetails.Find (o => o.power_id == Power_Id);
				_powerDetails.isGetFreePower = true;
				_powerDetails.GetFreePowerCount++;
				// Called after the entry is changed, so BoostScreen redraws with the new
				// free-power state.
				ObjBoostScreen.GetComponent<BoostScreen> ().SetPowerData (Power_Id);
				Title.setTextWithID ("txtThanksWatch");
				transform.Find ("MainContent/Bottom-Panel/btn-great").gameObject.SetActive (true);
				Singleton<FlurryController>.Instance.LogFlurryScreen ("Watch_Video_Reward_Screen",false);


				
			}
		}

	
	}

	public void OnWatchVideoButtonClick (Button clickedButton)
	{
		// Ignored while input is locked; the lock set here lasts 0.7 s, longer than the 0.5 s
		// delay before WatchVideo.
		if (InputController.canInput) {
			Singleton<InputController>.Instance.DisableInputForDelay (0.7f);
			Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.Green_button_type_1);
			
			// Without internet the ad is never requested, and an error message is shown instead.
			if (UserProfile.instance.isInternetAvailable ()) {
				Invoke ("WatchVideo", 0.5f);
			} else {
				Singleton<StackManager>.Instance.ShowMessage ("txt_error", "msg_internet", false);

			}
		}

	}
	
	
	private void WatchVideo ()
	{
		// Set before OnClose, so OnBackButton, which reads it, skips the close-ad analytics event.
		isWatchButtonPress = true;
        OnClose();
       Singleton<FlurryController>.Instance.LogFlurryScreen("3_2_WatchAd_From_Boost_Screen", true);
        Singleton<AdMobController>.Instance.ShowRewardedVideo (AdMobController.AdPlacement.BoostScreen);
        }
	
	/// <summary>
	/// Reward-mode button: it closes the screen after 0.5 s under a 1.5 s input lock.
	/// </summary>
	public void OnGreatClick (Button clickedButton)
	{
		if (InputController.canInput) {
			Singleton<InputController>.Instance.DisableInputForDelay (1.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.Green_button_type_1);
			Invoke ("OnClose", 0.5f);

		}
	}

	public void OnCloseClick (Transform clickedButton)
	{
		if (InputController.canInput) {
			Singleton<InputController>.Instance.DisableInputForDelay (0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.close_button);
			OnClose ();
		}
	}

	/// <summary>
	/// Every close goes through StackManager's back handling rather than disabling this object
	/// directly.
	/// </summary>
	private void OnClose ()
	{
		Singleton<StackManager>.Instance.OnBackButtonPressed ();
	}

	/// <summary>
	/// Both effect objects are hidden first; then reward mode restarts play through BoostScreen,
	/// while offer mode only logs.
	/// </summary>
	public bool OnBackButton ()
	{
        PowerContainer.Find ("daily_reward_congratulation_rays").gameObject.SetActive (false);
        PowerContainer.Find("boost_get_back_flash").gameObject.SetActive(false);

        if (!isWatchVideoScreen) {
			ObjBoostScreen.GetComponent <BoostScreen> ().WatchVideo_StartGame ();
		}
        else
        {
            if (!isWatchButtonPress) {
				Singleton<FlurryController>.Instance.LogFlurryScreen ("3_1_CloseAd_From_Boost_Screen", true);
			}
		} 
		return true;
	}
}
