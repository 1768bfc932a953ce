/*
 * Life refill popup with three ways to get lives back: spend gems on a full refill, watch a
 * rewarded video for one life, or ask friends through the Facebook screens. Start picks which
 * buttons are visible from the lives count, Facebook availability and ad availability, then draws
 * the hearts. When AWSSync is set, a gem refill first fetches the gold balance from the server,
 * then deducts it and writes it back; each step has a timeout Invoke that undoes its state and
 * shows an internet error. Life count events keep the hearts current and close the screen once
 * lives rise from zero.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class LifeScreen : MonoBehaviour
{
	public GameObject btnAskFriends;
	public GameObject btnReload;
	public GameObject btnWatchAds;
	public GameObject btnGreat;
	public GameObject lifeRefillInstruction;
	public Text LifeText;
	public GameObject txt_refillmessage;

	/// <summary>
	/// isCloseButtonPress marks a close through the X button and is read in OnDisable.
	/// isReloadClicked marks a pending server gold check. isLifeCountZero records that the screen
	/// opened with zero lives. isWatchedVideo is set while a rewarded video is requested.
	/// </summary>
	bool isCloseButtonPress;
	bool isReloadClicked;
	bool isLifeCountZero;
	bool isWatchedVideo;

	/// <summary>
	/// Set when a video completes; because it is static, the value persists after the popup closes.
	/// </summary>
	public static bool HasWatchedVideoAd = false;
	/// <summary>
	/// Tracks the gem deduction request so the server callback and the timeout can tell whether
	/// they still own it. It moves from Sending to Updating, then to Successful, Exception or
	/// Cancelled.
	/// </summary>
	DataBaseManager.RequestStages lastRequestStage = DataBaseManager.RequestStages.NotDefined;


	/// <summary>
	/// Gem price of a full refill. The same amount is refunded on failure and added to the level's
	/// LifeRefillCoins.
	/// </summary>
	private int LifeRefillCoinValue = 15;
	private void Start()
	{
		Singleton<InputController>.Instance.DisableInputForDelay(0.5f);

		// The reload button is hidden whenever lives remain; with zero lives it keeps its prefab
		// state.
		if (Singleton<LifeController>.Instance.livesCount > 0)
		{
			btnReload.SetActive(false);
		}
		if (Singleton<LifeController>.Instance.livesCount == 0)
		{
			isLifeCountZero = true;
		}
		if (txt_refillmessage != null)
		{
			if (Singleton<FacebookManager>.Instance.isUserLoggedIn())
			{
				txt_refillmessage.GetComponent<Text>().setTextWithID("txt_liferefillconnect");
			}
			else
			{
				txt_refillmessage.GetComponent<Text>().setTextWithID("txt_liferefillconnect");
			}
			if (!Constants.isFacebookAvaiable)
			{
				txt_refillmessage.SetActive(false);
			}
		}
		if (LifeText != null)
		{
			LifeText.text = LifeRefillCoinValue + "";
		}
		Singleton<FlurryController>.Instance.LogFlurryScreen("Life_Refill",false,true);
		// Without Facebook, the ask-friends button is hidden. With zero lives the reload button is
		// forced visible; otherwise the Great button is shown if the prefab has one.
		if (!Constants.isFacebookAvaiable)
		{
			if (Singleton<LifeController>.Instance.livesCount == 0)
			{
				btnReload.SetActive(true);
			}
			else if (btnGreat != null)
			{
				btnGreat.SetActive(true);
			}
			btnAskFriends.SetActive(false);
			if (Singleton<LifeController>.Instance.livesCount != Singleton<LifeController>.Instance.maxLivesCount)
			{
				btnReload.transform.parent.GetComponent<VerticalLayoutGroup>().spacing = 40;
			}
		}
		// The watch-ads button is visible only when AdMob reports a life-screen video as
		// available.
		if (btnWatchAds != null)
		{
			btnWatchAds.SetActive(false);
			if (Singleton<AdMobController>.Instance.IsAdAvailable(AdMobController.AdPlacement.LifeScreen,AdMobController.AdType.Video))
			{
				btnWatchAds.SetActive(true);
			}
		}
		SetHearts();
	}

	public void OnGreatButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			//Disable the input for some time
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);

			//Plays the sound
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);

			Invoke("OnClose", 0.5f);
		}
	}

	/// <summary>
	/// Shows one heart per remaining life among the first five children of the heart container, so
	/// the container needs at least five children. For example, 3 lives activates children 0 to 2
	/// and hides 3 and 4.
	/// </summary>
	void SetHearts()
	{
		Transform heartContainer = this.transform.Find("MainContent/Content/Image-Hearts");
		int supportCount = 5;

		for (int i = 0; i < supportCount; i++)
		{
			if (i < Singleton<LifeController>.Instance.livesCount)
			{
				heartContainer.GetChild(i).gameObject.SetActive(true);
			}
			else
			{
				heartContainer.GetChild(i).gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// SupersonicAds and AdMobController events both go to the same handlers. The locale refresh is
	/// delayed by 0.1 seconds through Invoke by name.
	/// </summary>
	private void OnEnable()
	{
		LifeController.OnLifeCountUpdatedEvent += OnLifeCountUpdated;
		DataBaseManager.OnUserGoldDetailFetched += OnUserGoldReceived;
		LocaleManager.OnLocaleChangedEvent += onLocalchange;
		SupersonicAds.OnAdVideoCompleted += SupersonicAds_OnAdVideoCompleted;
		SupersonicAds.OnAdVideoFailed += SupersonicAds_OnAdVideoFailed;

        AdMobController.OnAdVideoCompleted += SupersonicAds_OnAdVideoCompleted;
        AdMobController.OnAdVideoFailed += SupersonicAds_OnAdVideoFailed;
		Invoke("callonLocalchange", 0.1f);
	}

	private void OnDisable()
	{
		LifeController.OnLifeCountUpdatedEvent -= OnLifeCountUpdated;
		DataBaseManager.OnUserGoldDetailFetched -= OnUserGoldReceived;
		LocaleManager.OnLocaleChangedEvent -= onLocalchange;
		SupersonicAds.OnAdVideoCompleted -= SupersonicAds_OnAdVideoCompleted;
		SupersonicAds.OnAdVideoFailed -= SupersonicAds_OnAdVideoFailed;

        AdMobController.OnAdVideoCompleted -= SupersonicAds_OnAdVideoCompleted;
        AdMobController.OnAdVideoFailed -= SupersonicAds_OnAdVideoFailed;
        // If the player closed with the X while still at zero lives, a cross-promotion screen is
        // shown. This happens only with internet and a banner available, and at most once, because
        // the PlayerPrefs key is then set to 1.
        if (isCloseButtonPress && Singleton<LifeController>.Instance.livesCount == 0 && PlayerPrefs.GetInt("ClickedBalloonParadiseLifeController", 0) == 0)
		{
			if (UserProfile.instance.isInternetAvailable() && Singleton<CrossPromotionBannerManager>.Instance.LastShowedBanner != null)
			{
				PlayerPrefs.SetInt("ClickedBalloonParadiseLifeController", 1);

				GameObject go = Singleton<StackManager>.Instance.SpawnUIScreen("TryOtherGameScreen", false, true);
				go.GetComponent<TryOtherGameScreen>().BtnSpotAd = EpisodeScreen.instance.SpotAdContainer;
				go.GetComponent<TryOtherGameScreen>().clickedfrom = "LifeController";
			}
		}
		// Releases the common sync on every disable, matching the EnableCommonSync calls made
		// during a gem refill.
		Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
	}

	/// <summary>
	/// Records the ad view, then either lets the episode screen run its completion coroutine or
	/// adds one life directly, and closes the popup shortly after.
	/// </summary>
	void SupersonicAds_OnAdVideoCompleted()
	{
		Singleton<DataBaseManager>.Instance.UpdateAdViewData(DataBaseManager.AdResponse.Completed, AdMobController.AdPlacement.LifeScreen);
		
		HasWatchedVideoAd = true;

		if (EpisodeScreenManager.instance != null)
		{
			EpisodeScreenManager.instance.StartCoroutine("OnWatchVideoComplete");
		}
		else
		{
			LifeController.Instance.AddLife(1, false);
			LifeController.Instance.RefreshTimerData();
		}
		Invoke("OnClose", 0.1f);
	}

	void SupersonicAds_OnAdVideoFailed()
	{
		isWatchedVideo = false;
		Singleton<DataBaseManager>.Instance.UpdateAdViewData(DataBaseManager.AdResponse.Failed, AdMobController.AdPlacement.LifeScreen);
	}

	void callonLocalchange()
	{
		onLocalchange(Singleton<LocaleManager>.Instance.currentLocale);
	}

	void onLocalchange(Locale obj)
	{
		if (Singleton<LifeController>.Instance.livesCount < Singleton<LifeController>.Instance.maxLivesCount)
		{
			lifeRefillInstruction.SetActive(true);
		}
	}

	private void OnLifeCountUpdated(int livesCount, bool isInfiniteLives)
	{
		if (!isInfiniteLives)
		{
			if (livesCount >= Singleton<LifeController>.Instance.maxLivesCount)
			{
				lifeRefillInstruction.SetActive(false);
			}
			else
			{
				lifeRefillInstruction.SetActive(true);
			}
		}
		SetHearts();
		// The auto-close is skipped while a video was requested, because the completion handler
		// closes the screen itself. Otherwise, a screen that opened with zero lives closes once
		// lives rise above zero.
		if (!isWatchedVideo)
		{
			if (isLifeCountZero && Singleton<LifeController>.Instance.livesCount > 0)
			{
				isLifeCountZero = false;
				OnClose();
			}
		}
	}

	public void OnCloseButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			//Disable the input for some time
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);

			//Plays the sound
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);

			isCloseButtonPress = true;

			OnClose();
		}
	}

	/// <summary>
	/// With AWSSync, the gold balance is checked on the server before spending; without internet,
	/// only an error is shown. Without AWSSync, the refill goes straight to OnReload.
	/// </summary>
	public void OnReloadClick(Button clickedButton)
	{
		if (InputController.canInput)
		{
			if (Constants.AWSSync)
			{
				if (UserProfile.instance.isInternetAvailable())
				{
					//Disable the input for some time
					Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
					
					lastRequestStage = DataBaseManager.RequestStages.Sending;

					//Plays the sound
					Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.green_button_type_2);

					Invoke("CheckGoldOnServer", 0.5f);
				}
				else
				{
					Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet");
				}
			}
			else
			{
				OnReload();
			}
		}
	}

	void CheckGoldOnServer()
	{
		// isReloadClicked blocks a second check while one is pending. A timeout of
		// DefaultThresoldTime is armed before the request. A full profile fetch is used if no sync
		// has happened yet; otherwise only the gold is fetched.
		if (Constants.AWSSync && !isReloadClicked)
		{
			isReloadClicked = true;
			Invoke("StartThresholdTimer", UserProfile.DefaultThresoldTime);
			Singleton<DataBaseManager>.Instance.EnableCommonSync(false);
			if (!Singleton<DataBaseManager>.Instance.isSyncBefore)
			{
				Singleton<DataBaseManager>.Instance.GetUserProfileData(UserProfile.uniqueId);
			}
			else
			{
				Singleton<DataBaseManager>.Instance.GetUserGold();
			}
		}
		else
		{
			OnUserGoldReceived(true);
		}
	}

	/// <summary>
	/// Cancels the timeout and goes on to OnReload only when isReloadClicked was set by a pending
	/// check from this popup.
	/// </summary>
	void OnUserGoldReceived(bool isReceived)
	{
		Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
		CancelInvoke("StartThresholdTimer");
		if (isReloadClicked)
		{
			isReloadClicked = false;
			OnReload();
		}
	}

	/// <summary>
	/// Timeout path for the gold check. It clears the pending flag so a later gold callback won't
	/// start a refill.
	/// </summary>
	void StartThresholdTimer()
	{
		isReloadClicked = false;
		Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
		Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet");
	}

	/// <summary>
	/// Timeout for the deduction. If the request is still Updating, it is marked Cancelled and the
	/// gems are refunded locally, so the Updating check in the server callback ignores a late
	/// reply.
	/// </summary>
	void StartThresholdTimerForDeductGems()
	{
		if (lastRequestStage == DataBaseManager.RequestStages.Updating)
		{
			lastRequestStage = DataBaseManager.RequestStages.Cancelled;
			UserProfile.AddGems(LifeRefillCoinValue, false);
			UserProfile.UpdateGemsBalance();
			Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
			Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet");
		}
	}

	void OnReload()
	{
        // Gems are deducted locally first and refunded on server failure or timeout. For example,
        // with 40 gems the balance drops to 25 before the server answers, and returns to 40 if the
        // request fails.
        if (UserProfile.GemsBalance >= LifeRefillCoinValue)
        {
            UserProfile.DeductGems(LifeRefillCoinValue, false);
            UserProfile.UpdateGemsBalance();
            if (Constants.AWSSync)
            {
                lastRequestStage = DataBaseManager.RequestStages.Updating;
                Invoke("StartThresholdTimerForDeductGems", UserProfile.DefaultThresoldTime);
                Singleton<DataBaseManager>.Instance.EnableCommonSync(false, UserProfile.DefaultThresoldTime);
                Singleton<DataBaseManager>.Instance.UpdateUserProfileGolds(true, (obj) =>
                {
                    Singleton<InputController>.Instance.DisableInputForDelay(1f);
                    CancelInvoke("StartThresholdTimerForDeductGems");
                    // Acts only if neither the timeout nor an earlier reply has moved the stage
                    // past Updating.
                    if (lastRequestStage == DataBaseManager.RequestStages.Updating)
                    {
                        if (obj == DataBaseManager.RequestStatus.Success)
                        {
                            lastRequestStage = DataBaseManager.RequestStages.Successful;
                            // Outside Cage mode, the spent gems are added to the current level's
                            // LifeRefillCoins before lives are filled to the maximum.
                            if (UserProfile.instance.levelmode != UserProfile.LevelMode.Cage)
                            {
                                LevelData data = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel);
                                data.LifeRefillCoins += LifeRefillCoinValue;
                                UserProfile.instance.UpdateLevelData(data, true, EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);
                            }
                            Singleton<LifeController>.Instance.AddLife(Singleton<LifeController>.Instance.maxLivesCount, true);

                            Singleton<LifeController>.Instance.RefreshTimerData();
                            Invoke("OnClose", 0.5f);
                        }
                        else
                        {
                            lastRequestStage = DataBaseManager.RequestStages.Exception;
                            UserProfile.AddGems(LifeRefillCoinValue, false);
                            UserProfile.UpdateGemsBalance();
                            Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet");
                        }
                    }
                });
            }
            else
            {
                if (UserProfile.instance.levelmode != UserProfile.LevelMode.Cage)
                {
                    LevelData data = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel);
                    data.LifeRefillCoins += LifeRefillCoinValue;
                    UserProfile.instance.UpdateLevelData(data, true, EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);
                }
                Singleton<LifeController>.Instance.AddLife(Singleton<LifeController>.Instance.maxLivesCount, true);
                Singleton<LifeController>.Instance.RefreshTimerData();
                Invoke("OnClose", 0.5f);
            }
        }
        else
        {
            // Not enough gems: this popup closes and the gems shop opens instead.
            OnClose();
            Singleton<StackManager>.Instance.OpenGemsShopScreen("LifeScreen");
            Singleton<FlurryController>.Instance.LogFlurryScreen("Visit_From_No_Life_Screen", true,false);
        }
	}

	void OnClose()
	{
		Singleton<StackManager>.Instance.OnBackButtonPressed();
	}

	public void OnAskFriendsButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			//Disable the input for some time
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);

			//Plays the sound
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.blue_button_type_1);

			Invoke("onLifeScreen", 0.4f);
		}
	}

	void onLifeScreen()
	{
		if (!UserProfile.instance.isInternetAvailable())
		{
			GameObject go = Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, true);
			go.GetComponent<LoginToFacebook>().isConnectionCalled = false;
		}
		else
		{
			// Turns off the despawn animation and delay, so this popup leaves at once before the
			// Facebook screen opens.
			if (GetComponent<WindowTransition>() != null)
			{
				GetComponent<WindowTransition>().doAnimateOnDespawn = false;
				GetComponent<WindowTransition>().DespawnDelay = 0;
			}
			// This popup is popped off the stack only when no video was requested. The Facebook
			// lives or connection screen opens either way.
			if (!isWatchedVideo)
			{
				Singleton<StackManager>.Instance.OnBackButtonPressed();
			}
			if (Singleton<FacebookManager>.Instance.isUserLoggedIn())
			{
				Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Lives", false, 0.7f, true);
			}
			else
			{
				Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection", false, 0.7f, true);
			}
		}
	}

	public void OnWatchButtonPress(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			//Disable the input for some time
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);

			//Plays the sound
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Pink_button_type_1);

			Invoke("WatchAdPlay", 0.4f);
		}
	}

	void WatchAdPlay()
	{
		if (UserProfile.instance.isInternetAvailable())
		{
			Singleton<FlurryController>.Instance.LogFlurryScreen("2_Watch_Ad_From_No_Life_Left",true,false);
            if (btnWatchAds != null)
            {
                btnWatchAds.SetActive(false);
            }
            // Set before the ad starts so OnLifeCountUpdated doesn't close the screen while the
            // video reward is pending; the watch button is hidden first.
            isWatchedVideo = true;
			Singleton<AdMobController>.Instance.ShowRewardedVideo(AdMobController.AdPlacement.LifeScreen);
		}
		else
		{
			Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet");
		}
	}
}
