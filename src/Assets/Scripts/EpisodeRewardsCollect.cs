using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using LannoLin.Controllers;


public class EpisodeRewardsCollect : MonoBehaviour,INavigationController {




	[HideInInspector]public treasureType TresureTypeToShow;
	EpisodeRewardData rewarddata  = new EpisodeRewardData();
	[HideInInspector]public RewardTimerDetails RewardDataToDisplay;
	public Transform TreasureRewardContainer;
	public Transform RewardContent;
	public Transform TreasureImgContainer;
	public bool EnablePush ;	
	bool isOtherShare;
	GameObject TW_Share;
	GameObject FB_Share;

	int facebooksharestatus = 0;
	int twittersharestatus = 0;
	
	string screenName = "EpisodeComplete";
	int episodenumber = 1;

	bool isTwitterShareSuccessfully=false;
	[NonSerialized]
	public  bool CallUnlockEpisode;
	public AudioClip coinSplashCound;


	private void OnEnable()
	{
		InputController.Instance.DisableInputForDelay (1f);
		if (EnablePush) {
			Singleton<StackManager>.Instance.PushScreen (this.gameObject);
		}
		if (GamePlayUI.instance== null || !GamePlayUI.instance.IsCageMode) {
			screenName = "FairyReward";
			StartAnimation ();
		}
		FacebookManager.OnLoginCompleted +=OnLoginCompleted;

		facebooksharestatus = 0;
		twittersharestatus = 0;
	
	
	}

	GameObject Panel1;
	GameObject Panel2;

	void Start()
	{
		if (GamePlayUI.instance== null || !GamePlayUI.instance.IsCageMode) {
	
		TreasureRewardContainer.gameObject.SetActive (false);
		Panel1 = TreasureRewardContainer.Find ("panel-1").gameObject; 
		Panel2 = TreasureRewardContainer.Find ("panel-2").gameObject; 
		foreach (Transform child in Panel1.transform) {
			Destroy (child.gameObject);
		}
		foreach (Transform child in Panel2.transform) {
			Destroy (child.gameObject);
		}
		GiveEpisodeRewards (RewardDataToDisplay.rewardData);
		DisplayRewards ();
		Invoke ("ActivateRewardContainer", 0.7f);
		TW_Share = transform.Find ("MainContent/Bottom-Panel/btn-TW").gameObject;
		FB_Share = transform.Find ("MainContent/Bottom-Panel/btn-FB").gameObject;
		if (Constants.isFacebookAvaiable) {
			
			if (PlayerPrefs.GetInt ("isEpisodeCompleteTwitterShare", 0) == 1) {
				TW_Share.transform.Find ("img-coin").gameObject.SetActive (false);
			}
			if (Singleton<FacebookManager>.Instance.isTwitterAvaiable == false) {
				TW_Share.SetActive (false);
				isOtherShare = true;
			}
		} else {
			TW_Share.SetActive (false);
			FB_Share.SetActive (false);
			transform.Find ("MainContent/Bottom-Panel/btn-great").gameObject.SetActive (true);
		}
		}
		else
		{
			GamePlayUI.instance.isGamePaused = true;
			setCageModerewards ();

			Invoke ("StartAnimation",0.5f);
			Invoke ("ActivateRewardContainer", 0.7f);
			TW_Share = transform.Find ("MainContent/Bottom-Panel/btn-TW").gameObject;
			FB_Share = transform.Find ("MainContent/Bottom-Panel/btn-FB").gameObject;
			if (Constants.isFacebookAvaiable) {

				if (PlayerPrefs.GetInt ("isFairyRewardTwitterShare", 0) == 1) {
					TW_Share.transform.Find ("img-coin").gameObject.SetActive (false);
				}
				if (Singleton<FacebookManager>.Instance.isTwitterAvaiable == false) {
					TW_Share.SetActive (false);
					isOtherShare = true;
				}
			} else {
				TW_Share.SetActive (false);
				FB_Share.SetActive (false);
				transform.Find ("MainContent/Bottom-Panel/btn-great").gameObject.SetActive (true);
			}

		}
		if(CallUnlockEpisode)
		{
			FlurryController.Instance.LogFlurryScreen("Episode_Completed",false,true,"Flurry;GoogleAnalytics;Firebase");
		}else
		{
			FlurryController.Instance.LogFlurryScreen("Episode_Completed_Claim",false,true, "Flurry;GoogleAnalytics;Firebase");
		}

	}
	public void PlaySoundsForAnimation(AudioClip clipToPlay)
	{
		if(AudioManager.isSoundEnabled ==true)
			this.transform.audioSource().PlayOneShot(clipToPlay);
	}
	IEnumerator PlaySoundsWithDelay(AudioClip clipToPlay,float delay)
	{
		yield return new WaitForSeconds (delay);
		if(AudioManager.isSoundEnabled ==true)
			this.transform.audioSource().PlayOneShot(clipToPlay);

	}

	public void OnGreatButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput == false) {
			return;
		}
		InputController.Instance.DisableInputForDelay (0.5f);
		Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.Green_button_type_1, true);
		Invoke ("OnClose", 0.5f);
	}

	public void StartAnimation()
	{
		if (GamePlayUI.instance != null && GamePlayUI.instance.IsCageMode) {
			GameObject PortalObj = GameObject.Find ("PortalObject");
			if (PortalObj != null) {
				PortalObj.transform.Find ("portal_popup_particle").gameObject.SetActive (true);
			}
		}
		Vector3 NewPosition = this.transform.position;

		if (GamePlayUI.instance == null || !GamePlayUI.instance.IsCageMode) {
		 this.gameObject.SetLayerRecursively (5);
		}
		this.transform.SetParent (Singleton<GameUIController>.Instance.UICanvas.transform);
		this.transform.localScale = Vector3.one;
		iTween.ScaleTo(this.transform.Find("MainContent").gameObject, iTween.Hash("x",1,"y",1f,"time",1.2f, "easeType",iTween.EaseType.easeOutBack));
		iTween.MoveTo(this.gameObject, iTween.Hash("delay", 0.1f ,"x", NewPosition.x, "y", NewPosition.y, "time", 0.5f,"easeType",iTween.EaseType.easeOutSine));
		StartCoroutine ("ChangeParentAndPosition");
	}

	IEnumerator ChangeParentAndPosition()
	{
		yield return new WaitForSeconds(0.5f);
		iTween.ValueTo (this.gameObject, iTween.Hash ("from", this.GetComponent<RectTransform> ().anchoredPosition, 
			"to", new Vector2 (0, 0), "time", 0.5f, "onupdate", (object newVal) => {
				this.GetComponent<RectTransform> ().anchoredPosition = (Vector2)newVal;
			}
		));

		this.GetComponent<Canvas>().overrideSorting = false;
	
	} 

	public void ClaimbuttonClick()
	{
		if (InputController.canInput == false) {
			return;
		}
		InputController.Instance.DisableInputForDelay (1f);
		if(GamePlayUI.instance == null || !GamePlayUI.instance.IsCageMode)
		{
		DisplayRewards ();
		Debug.Log ("Episode Name : " + Singleton<LocaleManager>.Instance.GetTextFromID ("txt_Episode_" + episodenumber + "_Name"));
		}
		else
		{
			UpdateCageModeData(CageModeRewardDetails);
		}
	}

	bool DisplayGems;

	bool DisplayCoins;

	int gemsToAdd;
	public void DisplayRewards()
	{
		if (RewardDataToDisplay != null) {
			if (RewardDataToDisplay != null && RewardDataToDisplay.rewardData != null) {
				if (RewardDataToDisplay.rewardData.Count > 0) {
					List<RewardDetails> lstRewards = RewardDataToDisplay.rewardData;
					bool UpdateValues = false;
					lstRewards.ForEach (f => {
						if (f.Id == GameRewardType.Gems) {
							gemsToAdd = f.Value;
							UserProfile.AddGems (gemsToAdd, false, "Free");
							UpdateValues = true;
							UserProfile.UpdateGemsBalance ();
						} 
					});

					if (UpdateValues && Constants.AWSSync) {
						lastRequestStage = DataBaseManager.RequestStages.Updating;
						Invoke ("StartThresholdTimerForDeductGems", UserProfile.DefaultThresoldTime);
						Singleton<DataBaseManager>.Instance.EnableCommonSync (false, UserProfile.DefaultThresoldTime);
						Singleton<DataBaseManager>.Instance.UpdateUserProfileGolds (true, (obj) => {
							InputController.Instance.DisableInputForDelay (1f);
							CancelInvoke ("StartThresholdTimerForDeductGems");

							if (lastRequestStage == DataBaseManager.RequestStages.Updating) {
				
								if (obj == DataBaseManager.RequestStatus.Success) {
					
									episodenumber = EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber;
									if (CallUnlockEpisode) {
										episodenumber = (episodenumber < 2 ? 1 : (UserProfile.LastUnlokedLevel == UserProfile.TotalLevels ? episodenumber : (episodenumber - 1)));
									}
									SetEpisodeRewardDetails (episodenumber);
									PlayerPrefs.SetInt ("EpisdoeCompleteReward_" + episodenumber + string.Empty, 1);


									lastRequestStage = DataBaseManager.RequestStages.Successful;

									foreach (RewardDetails reward in lstRewards) {
										if (reward.Id != GameRewardType.Gems) {
											UserProfile.instance.UpdateCollectedRewards (reward.Id, reward.Value);
										}
									}
									DeactivateClaimButton ();
								} else {

									StartThresholdTimerForDeductGems ();
								
									lastRequestStage = DataBaseManager.RequestStages.Exception;
								}
							} else if (lastRequestStage == DataBaseManager.RequestStages.Cancelled) {

					
								if (obj == DataBaseManager.RequestStatus.Success) {
						
									if(Singleton<StackManager>.Instance.PeekScreen() !=  null &&  Singleton<StackManager>.Instance.PeekScreen().name.Contains("CommonPopup"))
									{
										Singleton<StackManager>.Instance.OnBackButtonPressed (true);
									}

									if (gemsToAdd > 0) {
										UserProfile.AddGems (gemsToAdd, false, "Free");
										UserProfile.UpdateGemsBalance ();
									}
									episodenumber = EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber;
									if (CallUnlockEpisode) {
										episodenumber = (episodenumber < 2 ? 1 : (UserProfile.LastUnlokedLevel == UserProfile.TotalLevels ? episodenumber : (episodenumber - 1)));
									}
									DeactivateClaimButton ();
						
									SetEpisodeRewardDetails (episodenumber);
									PlayerPrefs.SetInt ("EpisdoeCompleteReward_" + episodenumber + string.Empty, 1);
									lastRequestStage = DataBaseManager.RequestStages.Successful;

									foreach (RewardDetails reward in lstRewards) {
										if (reward.Id != GameRewardType.Gems) {
											UserProfile.instance.UpdateCollectedRewards (reward.Id, reward.Value);
										}
									}
								}
							}
						});
					} else {
						episodenumber = EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber;
						if (CallUnlockEpisode) {
							episodenumber = (episodenumber < 2 ? 1 : (UserProfile.LastUnlokedLevel == UserProfile.TotalLevels ? episodenumber : (episodenumber - 1)));
						}
						DeactivateClaimButton ();
						SetEpisodeRewardDetails (episodenumber);
						PlayerPrefs.SetInt ("EpisdoeCompleteReward_" + episodenumber + string.Empty, 1);
						foreach (RewardDetails reward in lstRewards) {
							if (reward.Id != GameRewardType.Gems) {
								UserProfile.instance.UpdateCollectedRewards (reward.Id, reward.Value);
							}
						}
					}
				}
			}
			TreasureImgContainer.Find ("reward-gold").gameObject.SetActive (RewardDataToDisplay.rewardType == treasureType.gold ? true : false);
			TreasureImgContainer.Find ("reward-silver").gameObject.SetActive (RewardDataToDisplay.rewardType == treasureType.silver ? true : false);
			TreasureImgContainer.Find ("reward-wood").gameObject.SetActive (RewardDataToDisplay.rewardType == treasureType.wood ? true : false);
		}
	}

	void ActiveClaimButton()
	{
		TW_Share = transform.Find ("MainContent/Bottom-Panel/btn-TW").gameObject;
		FB_Share = transform.Find ("MainContent/Bottom-Panel/btn-FB").gameObject;
		TW_Share.SetActive (false);
		FB_Share.SetActive (false);
		transform.Find ("MainContent/Bottom-Panel/btn-great").gameObject.SetActive (false);
		transform.Find ("MainContent/Bottom-Panel/btn-claim").gameObject.SetActive (true);
	}

	void DeactivateClaimButton()
	{
			transform.Find("MainContent/Bottom-Panel/btn-claim").gameObject.SetActive(false);
		TW_Share = transform.Find ("MainContent/Bottom-Panel/btn-TW").gameObject;
		FB_Share = transform.Find ("MainContent/Bottom-Panel/btn-FB").gameObject;

			if (Constants.isFacebookAvaiable) {
				if (PlayerPrefs.GetInt ("isEpisodeCompleteTwitterShare", 0) == 1) {
					TW_Share.transform.Find ("img-coin").gameObject.SetActive (false);
				}
				if (Singleton<FacebookManager>.Instance.isTwitterAvaiable) {
					TW_Share.SetActive (true);
				} else {
					TW_Share.SetActive (false);
					isOtherShare = true;
				}
				FB_Share.SetActive (true);
				transform.Find ("MainContent/Bottom-Panel/btn-great").gameObject.SetActive (false);
			} else {
				TW_Share.SetActive (false);
				FB_Share.SetActive (false);
				transform.Find ("MainContent/Bottom-Panel/btn-great").gameObject.SetActive (true);
			}
	}

	int count=0;
	void GiveEpisodeRewards(List<RewardDetails> lstRewards)
	{
		if (lstRewards.Count < 5) {
			Panel2.gameObject.SetActive (false);
		}
		foreach (RewardDetails data in lstRewards) {
			GameObject reward = GameObject.Instantiate (RewardContent.gameObject) as GameObject;
			if (count % 2==0 && Panel2.gameObject.activeSelf) {
				reward.transform.SetParent (Panel2.transform);
			} else {
				reward.transform.SetParent (Panel1.transform);
			}
			reward.name = "reward-" + count;
			reward.transform.localScale = Vector3.one;
			reward.transform.Find ("txt-reward").GetComponent<Text> ().text = data.Value + string.Empty;
			RewardImageManager obj = UserProfile.instance.rewardimageslist.rewardImages.Find (o => o.rewardType == data.Id);
			if (obj.rewardImage != null) {
				reward.transform.Find("img-reward").GetComponent<Image>().sprite = obj.rewardImage;
			}
			reward.SetActive (true);

			if (data.Id == GameRewardType.Coin) {
				DisplayCoins = true;
			} else if (data.Id == GameRewardType.Gems) {
				DisplayGems = true;
			}

			Invoke ("ActivateRewardsParticles", 3.5f);
			count++;
		}
	}

	protected DataBaseManager.RequestStages lastRequestStage = DataBaseManager.RequestStages.NotDefined;

	void StartThresholdTimerForDeductGems()
	{
		if (lastRequestStage == DataBaseManager.RequestStages.Updating) {
			lastRequestStage = DataBaseManager.RequestStages.Cancelled;

			if (gemsToAdd > 0) {
				UserProfile.DeductGems (gemsToAdd, false);
				UserProfile.UpdateGemsBalance ();
			}
			Singleton<DataBaseManager>.Instance.DisableCommonSync (false);
			Singleton<StackManager>.Instance.ShowMessage ("txt_error", "msg_internet",false);

			ActiveClaimButton ();
		}
	}

	//Cage Mode Reward
	public void setCageModerewards()
	{
		FairyModeRewardsData data =  Singleton<DailyRewardManager>.Instance.GetRewardsForCurrentDay(true);
		if (data!=null) {
			Panel1 = TreasureRewardContainer.Find ("panel-1").gameObject; 
			Panel2 = TreasureRewardContainer.Find ("panel-2").gameObject; 
			System.Reflection.FieldInfo[] fields = typeof(FairyModeRewardsData).GetFields ();
			int count = 0;
			for (int i = 0; i < fields.Length; i++) {
				if (fields [i].GetValue (data).ToString ().TryParseInt (-1) > 0 && fields [i].Name != "SequenceId") {
					count++;
				}
			}
			if (count < 5) {
				Panel2.gameObject.SetActive (false);
			}
				
			SetData (GameRewardType.Bomb, data.Bomb);
			SetData (GameRewardType.Coin, data.Coin);
			SetData (GameRewardType.Gems, data.Gems);
			SetData (GameRewardType.Hammer, data.Hammer);
			SetData (GameRewardType.Horizontal_Stripe, data.Horizontal_Stripe);
			SetData (GameRewardType.InfiniteLife, data.InfiniteLife);
			SetData (GameRewardType.MovesPlus, data.MovesPlus);
			SetData (GameRewardType.OnFire, data.OnFire);
			SetData (GameRewardType.Rainbow, data.Rainbow);
			SetData (GameRewardType.Swap, data.Swap);
			SetData (GameRewardType.Vertical_Stripe, data.Vertical_Stripe);
			Invoke ("ActivateRewardsParticles", 3.5f);

			if (data.Gems > 0) {
				gemsToAdd = data.Gems;
			}
			UpdateCageModeData (CageModeRewardDetails);
		}
	}
	public List<RewardDetails> CageModeRewardDetails=new List<RewardDetails>();
	public void SetData(GameRewardType id,int value)
	{
		if (value > 0) {
			CageModeRewardDetails.Add(new RewardDetails (id, value));
			GameObject reward = GameObject.Instantiate (RewardContent.gameObject) as GameObject;
			if (count % 2==0 && Panel2.gameObject.activeSelf) {
				reward.transform.SetParent (Panel2.transform);
			} else {
				reward.transform.SetParent (Panel1.transform);
			}
			reward.name = "reward-" + count;
			reward.transform.localScale = Vector3.one;
			reward.transform.Find ("txt-reward").GetComponent<Text> ().text = value + string.Empty;
			RewardImageManager obj = UserProfile.instance.rewardimageslist.rewardImages.Find (o => o.rewardType == id);
			if (obj.rewardImage != null) {
				reward.transform.Find("img-reward").GetComponent<Image>().sprite = obj.rewardImage;
			}

			if (id == GameRewardType.Coin) {
				DisplayCoins = true;
			} else if (id == GameRewardType.Gems) {
				DisplayGems = true;
			}

			reward.SetActive (true);

			count++;
		}
	}

	void UpdateCageModeData(List<RewardDetails> lstRewards)
	{
		bool UpdateValues = false;
		lstRewards.ForEach (f => {
			if (f.Id == GameRewardType.Gems) {
				gemsToAdd = f.Value;
				UserProfile.AddGems (gemsToAdd, false, "Free");
				UpdateValues = true;
				UserProfile.UpdateGemsBalance ();
			} 
		});
		if (UpdateValues ) {
			lastRequestStage = DataBaseManager.RequestStages.Updating;
			Invoke ("StartThresholdTimerForDeductGems", UserProfile.DefaultThresoldTime);
			Singleton<DataBaseManager>.Instance.EnableCommonSync (false, UserProfile.DefaultThresoldTime);
			Singleton<DataBaseManager>.Instance.UpdateUserProfileGolds (true, (obj) => {
				InputController.Instance.DisableInputForDelay (1f);
				CancelInvoke ("StartThresholdTimerForDeductGems");

				if (lastRequestStage == DataBaseManager.RequestStages.Updating) {

					if (obj == DataBaseManager.RequestStatus.Success) {

						Singleton<DailyRewardManager>.Instance.OnDailyRewardCollect();
						lastRequestStage = DataBaseManager.RequestStages.Successful;

						DeactivateClaimButton ();

						foreach (RewardDetails obj1 in lstRewards) {
							if (obj1.Id != GameRewardType.Gems) {
								UserProfile.instance.UpdateCollectedRewards (obj1.Id, obj1.Value);
							}
						}
					}else {
						StartThresholdTimerForDeductGems ();

						lastRequestStage = DataBaseManager.RequestStages.Exception;
					}
				} else if (lastRequestStage == DataBaseManager.RequestStages.Cancelled && obj == DataBaseManager.RequestStatus.Success) {
					
					if(Singleton<StackManager>.Instance.PeekScreen() !=  null &&  Singleton<StackManager>.Instance.PeekScreen().name.Contains("CommonPopup"))
					{
						Singleton<StackManager>.Instance.OnBackButtonPressed (true);
					}
				
					if (gemsToAdd > 0) {
						UserProfile.AddGems (gemsToAdd, false, "Free");
						UserProfile.UpdateGemsBalance ();
					}
					DeactivateClaimButton ();

					Singleton<DailyRewardManager>.Instance.OnDailyRewardCollect();
					lastRequestStage = DataBaseManager.RequestStages.Successful;
				

						foreach (RewardDetails obj1 in lstRewards) {
							if (obj1.Id != GameRewardType.Gems) {
								UserProfile.instance.UpdateCollectedRewards (obj1.Id, obj1.Value);
							}
						}
					
				}
			});
		} else {
			DeactivateClaimButton ();

			Singleton<DailyRewardManager>.Instance.OnDailyRewardCollect();

				foreach (RewardDetails obj1 in lstRewards) {
					UserProfile.instance.UpdateCollectedRewards (obj1.Id, obj1.Value);
				}

		}
	}


	void ActivateRewardsParticles()
	{
		if (DisplayCoins || DisplayGems) {
			this.transform.audio_playOneShot (coinSplashCound);
		}
		TreasureImgContainer.Find ("Gold-Gems_particles").Find ("gold_coins").gameObject.SetActive (DisplayCoins);
		TreasureImgContainer.Find ("Gold-Gems_particles").Find ("gold_gems").gameObject.SetActive (DisplayGems);
	}


	void ActivateRewardContainer()
	{
		TreasureRewardContainer.gameObject.SetActive (true);
		this.GetComponent<Canvas> ().sortingOrder = 0;

	}

	public void OnFBShareClick(Button clickedButton)
	{
		if (InputController.canInput == false) {
			return;
		}
		InputController.Instance.DisableInputForDelay (0.5f);
		Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.blue_button_type_fconnect, true);
		Invoke ("OnFBShare", 0.5f);
	}

	void OnFBShare()
	{
		if (!UserProfile.instance.isInternetAvailable ()) {
			GameObject connectionScreen = Singleton<StackManager>.Instance.SpawnUIScreen ("Facebook-Connection", false, 0.5f, true);
			connectionScreen.GetComponent<LoginToFacebook> ().isConnectionCalled = false;
		} else if (Singleton<FacebookManager>.Instance.isUserLoggedIn ()) {
			ShareDialogCalled ();
		} else {
			Singleton<StackManager>.Instance.SpawnUIScreen ("Facebook-Connection", false, 0.5f, true);
		}
	}


	void OnLoginCompleted(bool isSuccess)
	{
		if (isSuccess) {
			Invoke ("ShareDialogCalled", 0.5f);
		}
	}

	void ShareDialogCalled()
	{
		if (Singleton<FacebookManager>.Instance.isUserLoggedIn ()) {
			facebooksharestatus = 1;
			List<int> personaltityList = new List<int>{ 1, 3, 4, 5, 6, 8, 9, 11, 14 };
			int rand = UnityEngine.Random.Range (0, personaltityList.Count);

			string pathString = Singleton<FacebookManager>.Instance.FBBanner_Path + "level_completed_banner_" + personaltityList [rand] + ".jpg";

			if (GamePlayUI.instance == null || !GamePlayUI.instance.IsCageMode) {

				Singleton<FacebookManager>.Instance.ShareMessage (
					"Episode Completed!", 
					"I've completed " + Singleton<LocaleManager>.Instance.GetTextFromID ("txt_Episode_" + episodenumber + "_Name") + " in Gummy Paradise!", 
					Singleton<FacebookManager>.Instance.FBStoreLink, 
					pathString, OnShareCompleted);
			}
			else
			{
				Singleton<FacebookManager>.Instance.ShareMessage (
					Singleton<LocaleManager>.Instance.GetTextFromID("txtCageFbTitle"), 
					Singleton<LocaleManager>.Instance.GetTextFromID("txtCageFbShare"), 
					Singleton<FacebookManager>.Instance.FBStoreLink, 
					pathString, OnShareCompleted);
			}
		}
	}


	void OnShareCompleted(bool isDone)
	{
		if (isDone) {
			facebooksharestatus = 2;
			Singleton<DataBaseManager>.Instance.InsertSharingData (screenName, "Facebook", false, true);
			if (isOtherShare) {
				OnClose ();
			}
			isOtherShare = true;
			FB_Share.SetActive (false);
		}
	}

	public void OnTWShareClick(Button clickedButton)
	{
		if (InputController.canInput == false) {
			return;
		}
		InputController.Instance.DisableInputForDelay (0.5f);
		Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.blue_button_type_fconnect, true);
		Invoke ("OnTWShare", 0.5f);
	}

	void OnTWShare()
	{
		if (UserProfile.instance.isInternetAvailable ()) {
			if (Singleton<FacebookManager>.Instance.twitterInstance.isUserLoggin () == false) {
				Singleton<FacebookManager>.Instance.twitterInstance.Login ((IsUserLogedIn) => {
					if (IsUserLogedIn) {
						OnSuccessfullyTwittwePost ();
					}
				});
			} else {
				OnSuccessfullyTwittwePost ();
			}
		} else {
			Singleton<StackManager>.Instance.ShowMessage ("txt_error", "msg_internet", false);
		}
	}

	void OnSuccessfullyTwittwePost()
	{
		twittersharestatus = 1;

		string twstr="txtTwEpisodeComplete";
		string text=Singleton<LocaleManager>.Instance.GetTextFromID (twstr)+string.Empty;
		if (GamePlayUI.instance == null || !GamePlayUI.instance.IsCageMode) {
			text = Singleton<LocaleManager>.Instance.GetFormattedTextFromID (twstr, new TextFormation ("###", Singleton<LocaleManager>.Instance.GetTextFromID ("txt_Episode_" + episodenumber + "_Name")));
		}
		else
		{
			twstr="txtCageTwShare";
			text=Singleton<LocaleManager>.Instance.GetTextFromID(twstr)+string.Empty;
		}


		Singleton<FacebookManager>.Instance.twitterInstance.PostDialog (text + " " + Singleton<FacebookManager>.Instance.TWStoreLink, (isShare) => {
			if (isShare && !isTwitterShareSuccessfully) {
				isTwitterShareSuccessfully=true;
				twittersharestatus = 2;

				if(GamePlayUI.instance == null ||!GamePlayUI.instance.IsCageMode)
				{
				
				if (PlayerPrefs.GetInt ("isEpisodeCompleteTwitterShare", 0) == 0) {
					UserProfile.AddGems (5, true, "Free");
					Singleton<DataBaseManager>.Instance.InsertSharingData ("EpisodeComplete", "Twitter", true, true);
				} else {
					Singleton<DataBaseManager>.Instance.InsertSharingData ("EpisodeComplete", "Twitter", false, true);
				}

				PlayerPrefs.SetInt ("isEpisodeCompleteTwitterShare", 1);
				}
				else
				{
				if (PlayerPrefs.GetInt ("isFairyRewardTwitterShare", 0) == 0) {
					UserProfile.AddGems (5, true, "Free");
					Singleton<DataBaseManager>.Instance.InsertSharingData ("FairyReward", "Twitter", true, true);
				} else {
					Singleton<DataBaseManager>.Instance.InsertSharingData ("FairyReward", "Twitter", false, true);
				}

				PlayerPrefs.SetInt ("isFairyRewardTwitterShare", 1);

				}

				if (isOtherShare) {
					OnClose ();
				}
				isOtherShare = true;
				TW_Share.SetActive (false);
			}
		});
	}

	public void OnCloseButtonClick(Button clickedButton)
	{
		if (InputController.canInput == false) {
			return;
		}
		InputController.Instance.DisableInputForDelay (0.5f);
		Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.close_button, true);
		OnClose ();
	}

	void OnClose()
	{
		if (Singleton<StackManager>.Instance.PeekScreen() !=  null &&  Singleton<StackManager>.Instance.PeekScreen().name.Contains("Facebook-Connection"))
		{
			Singleton<StackManager>.Instance.OnBackButtonPressed (true);
		}
		Singleton<StackManager>.Instance.OnBackButtonPressed (true);
	}

	public bool OnBackButton ()
	{
		if (GamePlayUI.instance != null && GamePlayUI.instance.IsCageMode) {
			if (!AnimationDone) {
				StartCoroutine ("DisabelAnimForCageMode");
				return false;
			} else {
				return true;
			}
		}
		return false;
	}

	bool AnimationDone = false;

	IEnumerator DisabelAnimForCageMode()
	{
		GamePlayUI.instance.ResetLevel ();
		yield return new WaitForSeconds (0.2f);
		GameObject BlackBgDynamic = GameObject.Find ("BlackBg(Clone)");
		if (BlackBgDynamic != null) {
			iTween.FadeTo(BlackBgDynamic ,iTween.Hash("alpha",0f,"time",0.5f, "easeType",iTween.EaseType.linear));
			Destroy (BlackBgDynamic.gameObject);
		}
		DG.Tweening.DOTweenAnimation[] animations = this.gameObject.GetComponentsInChildren<DG.Tweening.DOTweenAnimation> ();
		foreach (var anim in animations) {
			anim.DORestartById ("0");
		}
		Transform PortalObject = GamePlayUI.instance.TopPanel.transform.Find ("PortalObject");
		if (PortalObject != null) {
			if (AudioManager.isSoundEnabled) {
				PortalObject.GetComponent<AudioSource> ().loop = false;
				PortalObject.GetComponent<AudioSource> ().PlayOneShot (GamePlaySounds.instance.PortalEnd);
			}
			iTween.ScaleTo(PortalObject.gameObject ,iTween.Hash("x",0,"y",0,"time",0.5f, "easeType",iTween.EaseType.easeInBack));
			Destroy (PortalObject.gameObject,0.5f);
		}
			iTween.ScaleTo(this.gameObject ,iTween.Hash("delay",0.1f, "x",0,"y",0,"time",0.5f, "easeType",iTween.EaseType.easeInBack));
		yield return new WaitForSeconds (0.6f);
		Transform Cage = GamePlayUI.instance.TopPanel.transform.Find ("cage");
		if (Cage != null) {
			Destroy (Cage.gameObject);
		}
		Transform Fairy = GamePlayUI.instance.TopPanel.transform.Find ("Fairy");
		if (Fairy != null) {
			Destroy (Fairy.gameObject);
		}
		AnimationDone = true;
		Singleton<StackManager>.Instance.OnBackButtonPressed (true);
	}


	void OnDisable()
	{
		FacebookManager.OnLoginCompleted -=OnLoginCompleted;
		if (GamePlayUI.instance != null && GamePlayUI.instance.IsCageMode) {
			Singleton<DailyRewardManager>.Instance.OnDailyRewardCollect();
			Singleton<OrientationDetector>.Instance.UnlockOrientation (true);
			if (twittersharestatus == 1) {
				Singleton<DataBaseManager>.Instance.InsertSharingData(screenName, "Twitter", false, false);
			}
			if (facebooksharestatus == 1) {
				Singleton<DataBaseManager>.Instance.InsertSharingData(screenName, "Facebook", false, false);
			}
		}
		else
		{
		if(CallUnlockEpisode == true && episodenumber != UserProfile.instance.InGameEpisodes)
		{
			EpisodeScreenManager.instance.StartCoroutine("AfterUnlockRewardsCollected");

		}else
		{

			EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 0;
			Transform PopupContainer =  EpisodeScreenManager.instance._container_episodeLevel.Find("TreasureBox/PopupContainer");
			foreach (Transform obj in PopupContainer.parent) {
				if (obj.name != "PopupContainer" && obj.gameObject.activeSelf) {
					obj.Find("black_bg").GetComponent<DG.Tweening.DOTweenAnimation>().DORestartById("1");
					obj.gameObject.SetActive(false);
					break;
				}
			}
			EpisodeScreenManager.instance.StartCoroutine("StateManager");
		}

			if (twittersharestatus == 1) {
				Singleton<DataBaseManager>.Instance.InsertSharingData(screenName, "Twitter", false, false);
			}
			if (facebooksharestatus == 1) {
				Singleton<DataBaseManager>.Instance.InsertSharingData(screenName, "Facebook", false, false);
			}
		}

			if(GamePlayUI.instance!= null && GamePlayUI.instance.IsCageMode)
			{
				GamePlayUI.instance.IsCageMode = false;
				GamePlayUI.instance.isGamePaused = false;
			}

	}

	void SetEpisodeRewardDetails(int episodeno)
	{
		rewarddata.Unique_Id = UserProfile.uniqueId;
		rewarddata.UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
		rewarddata.UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
		rewarddata.EpisodeNo = episodeno;
		rewarddata.StartTime = UserProfile.instance.ConvertBinaryToDateTime (PlayerPrefs.GetString ("Episode_" + episodeno + "_StartTime", "0"), UnbiasedTime.Instance.Now()).ToString("yyyy-MM-dd HH':'mm':'ss");
		rewarddata.CompletedTime = UserProfile.instance.ConvertBinaryToDateTime (PlayerPrefs.GetString ("Episode_" + episodeno + "_CompleteTime", "0"), UnbiasedTime.Instance.Now()).ToString("yyyy-MM-dd HH':'mm':'ss");
		if(RewardDataToDisplay.rewardType == treasureType.gold)
		{
			rewarddata.TreasureBoxType = "gold";
		}
		else
		{
			if(RewardDataToDisplay.rewardType == treasureType.silver)
			{
				rewarddata.TreasureBoxType = "silver";
			}
			else
			{
				if(RewardDataToDisplay.rewardType == treasureType.wood)
				{
					rewarddata.TreasureBoxType = "wood";
				}
			}
		}

		Invoke ("CalculateTotalEpisodeDuration",0.2f);
	}

	void CalculateTotalEpisodeDuration()
	{
		TimeSpan duration = rewarddata.CompletedTime.TryParseDateTime (UnbiasedTime.Instance.Now ()) - rewarddata.StartTime.TryParseDateTime (UnbiasedTime.Instance.Now ());
		duration = TimeSpan.FromSeconds(duration.TotalSeconds);
		if (duration.Days > 0) {
			rewarddata.TotalDuration = duration.Days.ToString ("D2") + ":" + duration.Hours.ToString ("D2") + ":" + duration.Minutes.ToString ("D2") + ":" + duration.Seconds.ToString ("D2");
		} else {
			rewarddata.TotalDuration = duration.Hours.ToString ("D2") + ":" + duration.Minutes.ToString ("D2") + ":" + duration.Seconds.ToString ("D2");
		}
		Singleton<DataBaseManager>.Instance.InsertEpisodeCompletedData (rewarddata);
	}

}
