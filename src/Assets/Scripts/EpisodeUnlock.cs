/*
 * Runs the episode-unlocked popup. On enable it fades in the background, plays the unlock clip
 * with the UI music muted, and picks which share buttons to show; once the fade ends it writes the
 * episode name into the text. The Facebook and Twitter shares each follow the same path: a tap
 * handler that waits 0.5 s, a login step when needed, and a completion callback that marks the
 * share done. The isOtherShare flag links the two paths so that the second share to finish closes
 * the popup. The two status fields let OnDisable record shares that were opened but never
 * finished.
 */
using LannoLin;
using LannoLin.Controllers;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EpisodeUnlock : MonoBehaviour
{
	private Image thisCanvasGroup;

	public int episodeToUnlock;

	public AudioClip episodeUnlockSound;

	/// <summary>
	/// Becomes true once one share has finished, or at once when Twitter is not offered; a later
	/// successful share then closes the popup.
	/// </summary>
	private bool isOtherShare;

	private GameObject TW_Share;

	private GameObject FB_Share;

	private int bannerNumber = 1;

	/// <summary>
	/// Share progress: 0 not started, 1 dialog opened, 2 completed. OnDisable logs any share still
	/// at 1.
	/// </summary>
	private int facebooksharestatus;

	/// <summary>
	/// Same 0/1/2 progress scheme as facebooksharestatus, used for the Twitter post.
	/// </summary>
	private int twittersharestatus;

	private void Start()
	{
	}

	private void OnEnable()
	{
		// Removed in OnDisable, so only the popup while it is shown reacts to a finished Facebook
		// login.
		FacebookManager.OnLoginCompleted += OnLoginCompleted;
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.3f, "easetype", "linear", "onupdate", new System.Action<object>(delegate(object newVal)
		{
			base.transform.Find("BG").GetComponent<CanvasGroup>().alpha = (float)newVal;
		})));
		// Matches the 0.3 s tween, so the text is set once the background is fully visible.
		Invoke("AfterFadeInAlpha", 0.3f);
		// UI music stays silent for the length of the unlock clip, then StartBGSound brings it
		// back.
		Singleton<UIAudioController>.Instance.UIBGSound.volume = 0f;
		EpisodeScreenManager.instance.transform.audio_playOneShot(episodeUnlockSound);
		Invoke("StartBGSound", episodeUnlockSound.length);
		TW_Share = base.transform.Find("MainContent/Bottom-Panel/btn-TW-share").gameObject;
		FB_Share = base.transform.Find("MainContent/Bottom-Panel/btn-share").gameObject;
		if (Constants.isFacebookAvaiable)
		{
			// The coin badge marks the one-time Twitter reward and is hidden once that reward has
			// been claimed.
			if (PlayerPrefs.GetInt("isEpisodeUnlockTwitterShare", 0) == 1 && TW_Share.transform.Find("container/img-coin") != null)
			{
				TW_Share.transform.Find("container/img-coin").gameObject.SetActive(value: false);
			}
			FB_Share.SetActive(value: true);
			if (Singleton<FacebookManager>.Instance.isTwitterAvaiable)
			{
				TW_Share.SetActive(value: true);
			}
			else
			{
				TW_Share.SetActive(value: false);
				// With only Facebook offered, setting this now makes a finished Facebook share
				// close the popup straight away.
				isOtherShare = true;
			}
		}
		else
		{
			FB_Share.SetActive(value: false);
			TW_Share.SetActive(value: false);
			base.transform.Find("MainContent/Bottom-Panel/btn-great").gameObject.SetActive(value: true);
		}
		twittersharestatus = 0;
		facebooksharestatus = 0;
		UserProfile.instance.UpdateCurrentUserType();
		Singleton<FlurryController>.Instance.LogFlurryScreen("Episode_Unlocked", isSendAnalytics: false, isSessionCountCheck: true, "Flurry;GoogleAnalytics;Firebase");
	}

	private void StartBGSound()
	{
		Singleton<UIAudioController>.Instance.UIBGSound.volume = 1f;
	}

	private void AfterFadeInAlpha()
	{
		// The episode comes from the last unlocked level and replaces any value set on the
		// component.
		episodeToUnlock = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);
		bannerNumber = episodeToUnlock;
		base.transform.Find("MainContent/Text").GetComponent<Text>().text = Singleton<LocaleManager>.Instance.GetFormattedTextFromID("txtEpisodeUnlocked", new TextFormation("###", Singleton<LocaleManager>.Instance.GetTextFromID("txt_Episode_" + episodeToUnlock + "_Name")));
	}

	public void OnGreatButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);
			Invoke("OnClose", 0.5f);
		}
	}

	public void OnshareButtonPressed(Button clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.blue_button_type_fconnect);
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Invoke("OnshareButton", 0.5f);
		}
	}

	private void OnshareButton()
	{
		// Offline shows an error. A logged-in user goes straight to the dialog. Otherwise the
		// connection screen opens, and OnLoginCompleted carries on with the share after login.
		if (!UserProfile.instance.isInternetAvailable())
		{
			Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet", useLocalization: false);
		}
		else if (Singleton<FacebookManager>.Instance.isUserLoggedIn())
		{
			ShareDialogCalled();
		}
		else
		{
			Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection");
		}
	}

	private void ShareDialogCalled()
	{
		if (Singleton<FacebookManager>.Instance.isUserLoggedIn())
		{
			facebooksharestatus = 1;
			List<int> list = new List<int>
			{
				1,
				3,
				4,
				5,
				6,
				8,
				9,
				11,
				14
			};
			// Random.Range with int arguments excludes the upper bound, so any entry of the list
			// can be picked as the banner image number.
			int index = Random.Range(0, list.Count);
			string picture = Singleton<FacebookManager>.Instance.FBBanner_Path + "level_completed_banner_" + list[index] + ".jpg";
			Singleton<FacebookManager>.Instance.ShareMessage("Episode Unlocked!", "I've unlocked " + Singleton<LocaleManager>.Instance.GetTextFromID("txt_Episode_" + episodeToUnlock + "_Name") + " in Gummy Paradise!", Singleton<FacebookManager>.Instance.FBStoreLink, picture, OnShareCompleted);
		}
	}

	private void OnLoginCompleted(bool isSuccess)
	{
		if (isSuccess)
		{
			// Pops the connection screen, then opens the share dialog after 1 s.
			Singleton<StackManager>.Instance.OnBackButtonPressed();
			Invoke("ShareDialogCalled", 1f);
		}
	}

	private void OnShareCompleted(bool isDone)
	{
		if (isDone)
		{
			// Checked before it is set, so this share closes the popup only if the other share
			// already finished or Twitter is not offered.
			if (isOtherShare)
			{
				OnClose();
			}
			isOtherShare = true;
			FB_Share.SetActive(value: false);
			facebooksharestatus = 2;
			Singleton<DataBaseManager>.Instance.InsertSharingData("EpisodeUnlock", "Facebook", isRewardGiven: false, isShareDone: true);
		}
	}

	public void OnTwShareClick(GameObject button)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(button.transform, ButtonTypes.blue_button_type_1);
			Invoke("TwShare", 0.5f);
		}
	}

	private void TwShare()
	{
		if (UserProfile.instance.isInternetAvailable())
		{
			if (!Singleton<FacebookManager>.Instance.twitterInstance.isUserLoggin())
			{
				Singleton<FacebookManager>.Instance.twitterInstance.Login(delegate(bool IsUserLogedIn)
				{
					if (IsUserLogedIn)
					{
						OnSuccessfullyTwittwePost();
					}
				});
			}
			else
			{
				OnSuccessfullyTwittwePost();
			}
		}
		else
		{
			Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet", useLocalization: false);
		}
	}

	private void OnSuccessfullyTwittwePost()
	{
		twittersharestatus = 1;
		// The message key cycles through txtTwEuMsg1 to txtTwEuMsg3 and starts at 1 when nothing
		// is stored yet.
		int @int = PlayerPrefs.GetInt("isEpisodeUnlockTwitterShareId", 1);
		string text = "txtTwEuMsg" + @int;
		string text2 = Singleton<LocaleManager>.Instance.GetTextFromID(text) + string.Empty;
		// Only English text has the episode name put in place of ###; other locales post the
		// message text unchanged.
		if (Singleton<LocaleManager>.Instance.currentLocale.languageLocale == "EN")
		{
			text2 = Singleton<LocaleManager>.Instance.GetFormattedTextFromID(text, new TextFormation("###", Singleton<LocaleManager>.Instance.GetTextFromID("txt_Episode_" + episodeToUnlock + "_Name")));
		}
		Singleton<FacebookManager>.Instance.twitterInstance.PostDialog(text2 + " " + Singleton<FacebookManager>.Instance.TWStoreLink, delegate(bool isShare)
		{
			if (isShare)
			{
				twittersharestatus = 2;
				// The 5-gem reward is given only on the first successful post ever; later posts
				// are logged with no reward.
				if (PlayerPrefs.GetInt("isEpisodeUnlockTwitterShare", 0) == 0)
				{
					UserProfile.AddGems(5);
					Singleton<DataBaseManager>.Instance.InsertSharingData("EpisodeUnlock", "Twitter", isRewardGiven: true, isShareDone: true);
				}
				else
				{
					Singleton<DataBaseManager>.Instance.InsertSharingData("EpisodeUnlock", "Twitter", isRewardGiven: false, isShareDone: true);
				}
				PlayerPrefs.SetInt("isEpisodeUnlockTwitterShare", 1);
				@int = PlayerPrefs.GetInt("isEpisodeUnlockTwitterShareId", 1);
				@int++;
				// Moves the message index on for next time and wraps past 3, e.g. 2 becomes 3 and
				// 3 becomes 1.
				if (@int > 3)
				{
					@int = 1;
				}
				PlayerPrefs.SetInt("isEpisodeUnlockTwitterShareId", @int);
				if (isOtherShare)
				{
					OnClose();
				}
				isOtherShare = true;
				TW_Share.SetActive(value: false);
			}
		});
	}

	public void OnCloseButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton);
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			OnClose();
		}
	}

	private void OnClose()
	{
		// If the Facebook connection screen is still on top, it is popped first, so the second pop
		// removes this popup.
		if (Singleton<StackManager>.Instance.PeekScreen() != null && Singleton<StackManager>.Instance.PeekScreen().name.Contains("Facebook-Connection"))
		{
			Singleton<StackManager>.Instance.OnBackButtonPressed();
		}
		Singleton<StackManager>.Instance.OnBackButtonPressed();
	}

	private void OnDisable()
	{
		FacebookManager.OnLoginCompleted -= OnLoginCompleted;
		// Also sets the volume to full, whether or not StartBGSound has run yet.
		EpisodeScreenManager.instance.AfterUnlockAnimation();
		Singleton<UIAudioController>.Instance.UIBGSound.volume = 1f;
		// A share left at 1 was opened but not confirmed, so it is recorded without the share-done
		// flag.
		if (twittersharestatus == 1)
		{
			Singleton<DataBaseManager>.Instance.InsertSharingData("EpisodeUnlock", "Twitter", isRewardGiven: false);
		}
		if (facebooksharestatus == 1)
		{
			Singleton<DataBaseManager>.Instance.InsertSharingData("EpisodeUnlock", "Facebook", isRewardGiven: false);
		}
	}
}
