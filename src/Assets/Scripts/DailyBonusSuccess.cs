/*
 * Shows the reward granted for the current day, or the rewards handed to a notification popup,
 * credits it to the player and offers optional Facebook and Twitter shares. Start picks the reward
 * list, fills the sprite, count and localized text, credits non-gem rewards at once and sends gem
 * rewards through UpdateRewardsData. That method adds the gems locally, then waits for a server
 * save; if the save fails or the threshold timer fires first, StartThresholdTimerForDeductGems
 * takes the gems back and shows a claim button. The two share paths share isOtherShare, so
 * finishing the second share closes the screen. OnDisable hands control back to the episode
 * screen.
 */
using DG.Tweening;
using LannoLin;
using LannoLin.Controllers;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusSuccess : MonoBehaviour
{
    /// <summary>
    /// Becomes true once one share path is used up or unavailable; a later successful share then
    /// closes the popup instead of only hiding its own button.
    /// </summary>
    private bool isOtherShare;
    /// <summary>
    /// Share buttons, resolved in OnEnable under Bottom-Panel and hidden when their service is
    /// unavailable or after a successful share.
    /// </summary>
    private GameObject TW_Share;
    private GameObject FB_Share;

    private void Start()
    {
        // IsNotificationPopup and, for that path, the rewards list must already be set by whoever
        // spawned this popup, because Start reads them directly.
        if (!IsNotificationPopup)
        {
            Singleton<FlurryController>.Instance.LogFlurryScreen("Daily_Reward_Screen", false, true, "Flurry;GoogleAnalytics;Firebase");
            // Exactly one bottom panel is switched on: the share panel when Facebook is available,
            // otherwise the panel with the plain confirm button.
            if (Constants.isFacebookAvaiable)
            {
                transform.Find("MainContent/Bottom-Panel").gameObject.SetActive(true);
            }
            else
            {
                transform.Find("MainContent/Bottom-Panel-great").gameObject.SetActive(true);
            }

            currentRewardDay = Singleton<DayManager_DailyBonus>.Instance.GetRewardDay();

            // A day of 0 skips all reward handling, so nothing is shown, credited or marked as
            // given.
            if (currentRewardDay != 0)
            {
                // Takes the first configured entry for this day; only its first reward drives the
                // image, count and text below.
                rewards = Singleton<DayManager_DailyBonus>.Instance.GetRewardDetails().Find(o => o.day == currentRewardDay).rewards;
                if (rewards[0].Id == GameRewardType.Coin)
                {
                    rewardImage.sprite = Coin;
                }
                else if (rewards[0].Id == GameRewardType.Gems)
                {
                    gemsToAdd = rewards[0].Value;
                    rewardImage.sprite = Gems;
                }
                else
                {
                    // Rewards other than coins and gems take their sprite from the profile's image
                    // list, matched by reward type.
                    rewardImage.sprite = UserProfile.instance.rewardimageslist.rewardImages.Find(o => o.rewardType == rewards[0].Id).rewardImage;
                }
                rewardImage.SetNativeSize();
                powerCount.text = rewards[0].Value.ToString();
                // When the first reward is gems, this loop is skipped for the whole list, because
                // gems are added in UpdateRewardsData with a server save.
                if (rewards[0].Id != GameRewardType.Gems)
                {
                    foreach (RewardDetails rewards2 in rewards)
                    {
                        UserProfile.instance.UpdateCollectedRewards(rewards2.Id, rewards2.Value);
                    }
                }
                SetText(contenttext, rewards);
                if (rewards[0].Id == GameRewardType.Coin)
                {
                    DisplayCoins = true;
                }
                else if (rewards[0].Id == GameRewardType.Gems)
                {
                    DisplayGems = true;
                }
                // DisplayGems is true only when the first reward is gems, so UpdateRewardsData
                // runs only for gem rewards.
                if (this.DisplayGems)
                {
                    this.UpdateRewardsData();
                }
                // Invoke looks the method up by name, so the string must match
                // ActivateRewardsParticles; sound and particles begin half a second after Start.
                base.Invoke("ActivateRewardsParticles", 0.5f);
                // Marks the day's reward as given only after it has been credited; the
                // notification path never calls this.
                Singleton<DayManager_DailyBonus>.Instance.OnRewardGiven();
                if (PlayerPrefs.GetInt("isDailyBonusTwitterShare", 0) == 1)
                {
                    transform.Find("MainContent/Bottom-Panel/").gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // The notification path always uses the plain confirm panel, looks up no day and does
            // not mark a daily reward as given.
            Singleton<FlurryController>.Instance.LogFlurryScreen("Notification_Reward", false, true, "Flurry;GoogleAnalytics;Firebase");
            transform.Find("MainContent/Bottom-Panel-great").gameObject.SetActive(true);

            // An empty list skips all reward handling and leaves the prefab's image and text
            // unchanged.
            if (rewards.Count > 0)
            {
                if (rewards[0].Id == GameRewardType.Coin)
                {
                    rewardImage.sprite = Coin;
                }
                else if (rewards[0].Id == GameRewardType.Gems)
                {
                    gemsToAdd = rewards[0].Value;
                    rewardImage.sprite = Gems;
                }
                else
                {
                    rewardImage.sprite = UserProfile.instance.rewardimageslist.rewardImages.Find(o => o.rewardType == rewards[0].Id).rewardImage;
                }
                rewardImage.SetNativeSize();
                powerCount.text = rewards[0].Value.ToString();
                if (rewards[0].Id != GameRewardType.Gems)
                {
                    foreach (RewardDetails rewards2 in rewards)
                    {
                        UserProfile.instance.UpdateCollectedRewards(rewards2.Id, rewards2.Value);
                    }
                }
                SetText(contenttext, rewards);
                if (rewards[0].Id == GameRewardType.Coin)
                {
                    DisplayCoins = true;
                }
                else if (rewards[0].Id == GameRewardType.Gems)
                {
                    DisplayGems = true;
                }
                if (DisplayGems)
                {
                    this.UpdateRewardsData();
                }
                base.Invoke("ActivateRewardsParticles", 0.5f);
            }
        }
    }

    /// <summary>
    /// Builds the text from the first reward only: it loads a localized template and replaces "###"
    /// with the count. For power-ups the item title is added, so a value of 3 gives "3 " plus the
    /// title. Types not listed here leave the text unchanged.
    /// </summary>
    private void SetText(Text contenttext, List<RewardDetails> rewards)
    {
        string textFromID = string.Empty;
        switch (rewards[0].Id)
        {
            case GameRewardType.Hammer:
                textFromID = LocalizationExtention.GetTextFromID("txt_freepower");
                if (textFromID.Contains("###"))
                {
                    textFromID = textFromID.Replace("###", rewards[0].Value.ToString() + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle1"));
                }
                contenttext.text = textFromID;
                break;
            case GameRewardType.Swap:
                textFromID = LocalizationExtention.GetTextFromID("txt_freepower");
                if (textFromID.Contains("###"))
                {
                    textFromID = textFromID.Replace("###", rewards[0].Value.ToString() + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle2"));
                }
                contenttext.text = textFromID;
                break;
            case GameRewardType.BombGameplay:
                textFromID = LocalizationExtention.GetTextFromID("txt_freepower");
                if (textFromID.Contains("###"))
                {
                    textFromID = textFromID.Replace("###", rewards[0].Value.ToString() + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle3"));
                }
                contenttext.text = textFromID;
                break;
            case GameRewardType.Rainbow:
                textFromID = LocalizationExtention.GetTextFromID("txt_freepower");
                if (textFromID.Contains("###"))
                {
                    textFromID = textFromID.Replace("###", rewards[0].Value.ToString() + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle7"));
                }
                contenttext.text = textFromID;
                break;
            case GameRewardType.Vertical_Stripe:
                textFromID = LocalizationExtention.GetTextFromID("txt_freepower");
                if (textFromID.Contains("###"))
                {
                    textFromID = textFromID.Replace("###", rewards[0].Value.ToString() + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle8"));
                }
                contenttext.text = textFromID;
                break;
            case GameRewardType.Horizontal_Stripe:
                textFromID = LocalizationExtention.GetTextFromID("txt_freepower");
                if (textFromID.Contains("###"))
                {
                    textFromID = textFromID.Replace("###", rewards[0].Value.ToString() + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle8"));
                }
                contenttext.text = textFromID;
                break;
            case GameRewardType.MovesPlus:
                textFromID = LocalizationExtention.GetTextFromID("txt_freepower");
                if (textFromID.Contains("###"))
                {
                    textFromID = textFromID.Replace("###", rewards[0].Value.ToString() + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle12"));
                }
                contenttext.text = textFromID;
                break;
            case GameRewardType.OnFire:
                textFromID = LocalizationExtention.GetTextFromID("txt_freepower");
                if (textFromID.Contains("###"))
                {
                    textFromID = textFromID.Replace("###", rewards[0].Value.ToString() + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle11"));
                }
                contenttext.text = textFromID;
                break;
            case GameRewardType.Bomb:
                textFromID = LocalizationExtention.GetTextFromID("txt_freepower");
                if (textFromID.Contains("###"))
                {
                    textFromID = textFromID.Replace("###", rewards[0].Value.ToString() + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle9"));
                }
                contenttext.text = textFromID;
                break;
            // Coins, gems and infinite life put only the number in place of "###", with no item
            // title.
            case GameRewardType.Coin:
                textFromID = LocalizationExtention.GetTextFromID("txt_freecoins");
                if (textFromID.Contains("###"))
                {
                    textFromID = textFromID.Replace("###", rewards[0].Value.ToString() + string.Empty);
                }
                contenttext.text = textFromID;
                break;
            case GameRewardType.Gems:
                textFromID = LocalizationExtention.GetTextFromID("txt_freegems");
                if (textFromID.Contains("###"))
                {
                    textFromID = textFromID.Replace("###", rewards[0].Value.ToString() + string.Empty);
                }
                contenttext.text = textFromID;
                break;
            case GameRewardType.InfiniteLife:
                textFromID = LocalizationExtention.GetTextFromID("txt_freelife");
                if (textFromID.Contains("###"))
                {
                    textFromID = textFromID.Replace("###", rewards[0].Value.ToString() + string.Empty);
                }
                contenttext.text = textFromID;
                break;
        }
    }

    /// <summary>
    /// Plays the splash sound once for coin or gem rewards, then turns each particle object on or
    /// off to match its flag.
    /// </summary>
    private void ActivateRewardsParticles()
    {
        if (DisplayCoins || DisplayGems)
        {
            transform.audio_playOneShot(coinSplashCound);
        }
        transform.Find("MainContent/Content/Gold-Gems_particles").Find("gold_coins").gameObject.SetActive(DisplayCoins);
        transform.Find("MainContent/Content/Gold-Gems_particles").Find("gold_gems").gameObject.SetActive(DisplayGems);
    }

    /// <summary>
    /// OnEnable runs before Start, so the login handler and the share button references exist
    /// before any button can be pressed.
    /// </summary>
    private void OnEnable()
    {
        FacebookManager.OnLoginCompleted += new System.Action<bool>(OnLoginCompleted);
        TW_Share = transform.Find("MainContent/Bottom-Panel/btn-TW-share").gameObject;
        FB_Share = transform.Find("MainContent/Bottom-Panel/btn-share").gameObject;
        if (Constants.isFacebookAvaiable)
        {
            // The coin badge on the Twitter button is hidden once the one-time Twitter gem bonus
            // has been paid out.
            if (PlayerPrefs.GetInt("isDailyRewardTwitterShare", 0) == 1 && TW_Share.transform.Find("img-coin") != null)
            {
                TW_Share.transform.Find("img-coin").gameObject.SetActive(false);
            }
            // Without Twitter only the Facebook share is left, so isOtherShare is set at once and
            // a single Facebook share closes the popup.
            if (!Singleton<FacebookManager>.Instance.isTwitterAvaiable)
            {
                TW_Share.SetActive(false);
                isOtherShare = true;
            }
        }
        else
        {
            TW_Share.SetActive(false);
            FB_Share.SetActive(false);
        }
    }
    /// <summary>
    /// The unsubscribe works even with a new delegate instance, because delegates for the same
    /// target and method compare equal.
    /// </summary>
    private void OnDisable()
    {
        FacebookManager.OnLoginCompleted -= new System.Action<bool>(OnLoginCompleted);

        // If the daily rewards screen is still on top of the stack, it is popped too, so both
        // screens close together.
        if (Singleton<StackManager>.Instance.PeekScreen() != null && Singleton<StackManager>.Instance.PeekScreen().name == "DailyRewards_New")
        {
            Singleton<StackManager>.Instance.OnBackButtonPressed(true);
        }
        // After a notification reward, the regular daily popup is offered again if today's reward
        // is still available.
        if (IsNotificationPopup && EpisodeScreenManager.instance != null)
        {
            if (Singleton<DayManager_DailyBonus>.Instance != null)
            {
                if (Singleton<DayManager_DailyBonus>.Instance.isRewardAvailableForDay())
                {
                    EpisodeScreenManager.instance.callDailyrewardspopup();
                }
            }
        }

        if (EpisodeScreenManager.instance != null)
        {
            EpisodeScreenManager.instance.AfterDailyRewardPopup();
        }
    }

    /// <summary>
    /// Input is gated and blocked for 0.5 s, so repeated taps cannot close the screen twice.
    /// </summary>
    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            this.OnClose();
        }
    }

    /// <summary>
    /// A Facebook connection screen left on top is popped first, so the second pop removes this
    /// popup.
    /// </summary>
    private void OnClose()
    {
        if (Singleton<StackManager>.Instance.PeekScreen() != null && Singleton<StackManager>.Instance.PeekScreen().name.Contains("Facebook-Connection"))
        {
            Singleton<StackManager>.Instance.OnBackButtonPressed(true);
        }
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    /// <summary>
    /// After a successful login the connection screen is popped, and the share dialog opens one
    /// second later; failed logins do nothing.
    /// </summary>
    private void OnLoginCompleted(bool isSuccess)
    {
        if (isSuccess)
        {
            Singleton<StackManager>.Instance.OnBackButtonPressed(true);
            this.Invoke("ShareDialogCalled", 1f);
        }
    }

    /// <summary>
    /// Closing is delayed by 0.5 s, the same length as the input block.
    /// </summary>
    public void OnGreatButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.green_button_type_2, true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            this.Invoke("OnClose", 0.5f);
        }
    }

    public void OnshareButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.blue_button_type_fconnect, true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            this.Invoke("OnshareButton", 0.5f);
        }
    }

    /// <summary>
    /// Without internet an error message is shown; a logged-in user shares at once; otherwise the
    /// connection screen opens, and its login result comes back through OnLoginCompleted.
    /// </summary>
    private void OnshareButton()
    {
        if (!UserProfile.instance.isInternetAvailable())
        {
            Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet", false);
        }
        else if (Singleton<FacebookManager>.Instance.isUserLoggedIn())
        {
            this.ShareDialogCalled();
        }
        else
        {
            Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, true);
        }
    }

    private void ShareDialogCalled()
    {
        if (Singleton<FacebookManager>.Instance.isUserLoggedIn())
        {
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
            // Random.Range with integers excludes the upper bound, so the index is 0 to 8; for
            // example, index 2 selects banner number 4.
            int index = UnityEngine.Random.Range(0, list.Count);
            string pictureURI = Singleton<FacebookManager>.Instance.FBBanner_Path + "level_completed_banner_" + list[index] + ".jpg";
            Singleton<FacebookManager>.Instance.ShareMessage("FREE DAILY REWARD", "Received daily reward in Gummy Paradise by RV AppStudios! Play now", Singleton<FacebookManager>.Instance.FBStoreLink, pictureURI, new System.Action<bool>(OnShareCompleted));
        }
    }

    /// <summary>
    /// A cancelled share changes nothing. A completed one closes the popup if the other share is
    /// already done, then hides the Facebook button.
    /// </summary>
    private void OnShareCompleted(bool isDone)
    {
        if (isDone)
        {
            if (isOtherShare)
            {
                OnClose();
            }
            isOtherShare = true;
            FB_Share.SetActive(false);
        }
    }

    public void OnTwShareClick(GameObject button)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(button.transform, ButtonTypes.blue_button_type_1, true);
            this.Invoke("TwShare", 0.5f);
        }
    }

    /// <summary>
    /// Without internet an error is shown; otherwise the user is logged in first if needed, and
    /// posting continues only when login succeeds.
    /// </summary>
    private void TwShare()
    {
        if (UserProfile.instance.isInternetAvailable())
        {

            if (Singleton<FacebookManager>.Instance.twitterInstance.isUserLoggin())
            {
                OnSuccessfullyTwittwePost();
            }
            else
            {
                Singleton<FacebookManager>.Instance.twitterInstance.Login(delegate (bool IsUserLogedIn)
                {
                    if (IsUserLogedIn)
                    {
                        OnSuccessfullyTwittwePost();
                    }
                });
            }
        }
        else
        {
            Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet", false);
        }
    }

    /// <summary>
    /// The message ID comes from a stored counter that starts at 1 and selects which localized
    /// Twitter text is posted.
    /// </summary>
    private void OnSuccessfullyTwittwePost()
    {
        int Getid = PlayerPrefs.GetInt("isDailyRewardTwitterShareId", 1);
        string TWTextID = "txtTwDrMsg" + Getid;
        string msgtoBeShared = Singleton<LocaleManager>.Instance.GetTextFromID(TWTextID) + string.Empty;
        Singleton<FacebookManager>.Instance.twitterInstance.PostDialog(msgtoBeShared + " " + Singleton<FacebookManager>.Instance.TWStoreLink, delegate (bool isShare)
        {
            if (isShare)
            {
                // The 10-gem bonus is paid only on the first successful Twitter share, while the
                // stored flag is still 0.
                if (PlayerPrefs.GetInt("isDailyRewardTwitterShare", 0) == 0)
                {
                    UserProfile.AddGems(10, true, "Free");
                }
                PlayerPrefs.SetInt("isDailyRewardTwitterShare", 1);
                Getid = PlayerPrefs.GetInt("isDailyRewardTwitterShareId", 1);
                // Cycles through message IDs 1 to 3: a stored 3 becomes 4 and wraps back to 1, so
                // the next post uses the first text again.
                Getid++;

                if (Getid > 3)
                {
                    Getid = 1;
                }

                PlayerPrefs.SetInt("isDailyRewardTwitterShareId", Getid);
                if (isOtherShare)
                {
                    OnClose();
                }

                isOtherShare = true;
                TW_Share.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Only a first reward of gems sets flag, after the gems are already added locally. Without the
    /// sync setting, the buttons are just restored; with it, the local credit is provisional until
    /// the server confirms.
    /// </summary>
    public void UpdateRewardsData()
    {
        if (rewards != null && rewards.Count > 0)
        {
            bool flag = false;
            List<RewardDetails> list = rewards;
            if (list[0].Id == GameRewardType.Gems)
            {
                gemsToAdd = list[0].Value;
                UserProfile.AddGems(gemsToAdd, false, "Free");
                flag = true;
                UserProfile.UpdateGemsBalance();
            }
            if (flag && Constants.AWSSync)
            {
                // Stage starts as Updating, and the threshold timer is armed; whichever comes
                // first, the server callback or the timer, decides the outcome, and the callback
                // cancels the timer.
                lastRequestStage = DataBaseManager.RequestStages.Updating;
                this.Invoke("StartThresholdTimerForDeductGems", UserProfile.DefaultThresoldTime);
                Singleton<DataBaseManager>.Instance.EnableCommonSync(false, UserProfile.DefaultThresoldTime);
                Singleton<DataBaseManager>.Instance.UpdateUserProfileGolds(true, new System.Action<DataBaseManager.RequestStatus>((obj) =>
                {
                    Singleton<InputController>.Instance.DisableInputForDelay(1f);
                    CancelInvoke("StartThresholdTimerForDeductGems");
                    if (lastRequestStage == DataBaseManager.RequestStages.Updating)
                    {
                        if (obj == DataBaseManager.RequestStatus.Success)
                        {
                            lastRequestStage = DataBaseManager.RequestStages.Successful;
                            DeactivateClaimButton();
                        }
                        else
                        {
                            // This runs while the stage is still Updating, so the method takes the
                            // gems back and shows the claim button; setting Exception first would
                            // make it do nothing.
                            StartThresholdTimerForDeductGems();
                            lastRequestStage = DataBaseManager.RequestStages.Exception;
                        }
                    }
                    else if (lastRequestStage == DataBaseManager.RequestStages.Cancelled && obj == DataBaseManager.RequestStatus.Success)
                    {
                        // The server succeeded after the timeout had already removed the gems. The
                        // error popup is closed if it is on top, and the gems are added again so
                        // the balance matches the saved value.
                        if (Singleton<StackManager>.Instance.PeekScreen() != null && Singleton<StackManager>.Instance.PeekScreen().name.Contains("CommonPopup"))
                        {
                            Singleton<StackManager>.Instance.OnBackButtonPressed(true);
                        }
                        if (gemsToAdd > 0)
                        {
                            UserProfile.AddGems(gemsToAdd, false, "Free");
                            UserProfile.UpdateGemsBalance();
                        }
                        DeactivateClaimButton();
                        lastRequestStage = DataBaseManager.RequestStages.Successful;
                    }
                }));
            }
            else
            {
                DeactivateClaimButton();
            }
        }
    }

    /// <summary>
    /// Acts only while the save is still pending, and sets Cancelled first so a late success
    /// callback takes the re-credit branch.
    /// </summary>
    private void StartThresholdTimerForDeductGems()
    {
        if (lastRequestStage == DataBaseManager.RequestStages.Updating)
        {
            lastRequestStage = DataBaseManager.RequestStages.Cancelled;
            if (gemsToAdd > 0)
            {
                UserProfile.DeductGems(gemsToAdd, false);
                UserProfile.UpdateGemsBalance();
            }
            Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
            Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet", false);
            ActiveClaimButton();
        }
    }

    /// <summary>
    /// Hides the share panel and shows the claim button in place of the confirm button after a
    /// failed or timed-out gem save.
    /// </summary>
    private void ActiveClaimButton()
    {
        transform.Find("MainContent/Bottom-Panel").gameObject.SetActive(false);
        transform.Find("MainContent/Bottom-Panel-great").gameObject.SetActive(true);
        transform.Find("MainContent/Bottom-Panel-great/btn-great").gameObject.SetActive(false);
        transform.Find("MainContent/Bottom-Panel-great/btn-claim").gameObject.SetActive(true);
    }

    /// <summary>
    /// Restores the same panel choice Start makes, and on the plain panel puts the confirm button
    /// back in place of claim.
    /// </summary>
    private void DeactivateClaimButton()
    {
        if (Constants.isFacebookAvaiable)
        {
            transform.Find("MainContent/Bottom-Panel").gameObject.SetActive(true);
            transform.Find("MainContent/Bottom-Panel-great").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("MainContent/Bottom-Panel").gameObject.SetActive(false);
            transform.Find("MainContent/Bottom-Panel-great").gameObject.SetActive(true);
            transform.Find("MainContent/Bottom-Panel-great/btn-great").gameObject.SetActive(true);
            transform.Find("MainContent/Bottom-Panel-great/btn-claim").gameObject.SetActive(false);
        }
    }

    public Image rewardImage;
    public Text powerCount;

    public Text powerDescription;

    public Sprite Coin;
    public Sprite Gems;
    /// <summary>
    /// Filled by the spawner for notification popups, or in Start from the day's configured
    /// rewards.
    /// </summary>
    public List<RewardDetails> rewards;
    public bool IsNotificationPopup;
    public Text contenttext;
    private int currentRewardDay;
    public AudioClip coinSplashCound;
    private bool DisplayGems;
    private bool DisplayCoins;
    /// <summary>
    /// Tracks the gem save: NotDefined, then Updating, then Successful, Exception or Cancelled.
    /// </summary>
    private DataBaseManager.RequestStages lastRequestStage = DataBaseManager.RequestStages.NotDefined;
    /// <summary>
    /// Gem amount from the first reward, used both to add and to take back gems so the two always
    /// match.
    /// </summary>
    private int gemsToAdd;
}
