/*
 * Shows the reward that was just claimed. Start sets the image and amount from the first entry of
 * rewards and writes a localized message, and for non-gem rewards it records every entry through
 * UserProfile. Gem rewards go through UpdateRewardsData instead, which adds the gems locally. When
 * AWS sync is on, it waits for a server save under a timeout that takes the gems back and shows a
 * claim button. For coin and gem rewards, a sound and a particle effect start one second after
 * Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class QuestRewardSuccess : MonoBehaviour
{
    private bool isOtherShare;
    private GameObject TW_Share;
    private GameObject FB_Share;
    int currentRewardDay;
    public Image rewardImage;
    public Text powerCount;
    public Text powerDescription;
    public Sprite Coin;
    public Sprite Gems;
    /// <summary>
    /// Set by the spawning code before Start. Only the first entry drives the image, amount,
    /// message and particles.
    /// </summary>
    public List<RewardDetails> rewards;


    /// <summary>
    /// Progress of the server save for gems: Updating while waiting, then Successful, Exception or
    /// Cancelled. The timeout and the server callback both check this value, so a late callback
    /// takes a different path.
    /// </summary>
    DataBaseManager.RequestStages lastRequestStage = DataBaseManager.RequestStages.NotDefined;
    public bool IsNotificationPopup;
    public Text contenttext;
    public AudioClip coinSplashCound;
	void Start()
    {
        // Starts with the "great" bottom panel shown; DeactivateClaimButton or ActiveClaimButton
        // may change it later.
        transform.Find("MainContent/Bottom-Panel-great").gameObject.SetActive(true);
        // An empty list leaves the screen without an image, amount or message.
        if(rewards.Count > 0)
        {
            if(rewards[0].Id == GameRewardType.Coin)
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
                // Other reward types take their image from the profile's image list, matched by
                // reward type.
                rewardImage.sprite = UserProfile.instance.rewardimageslist.rewardImages.Find(o=> o.rewardType == rewards[0].Id).rewardImage;
            }
            rewardImage.SetNativeSize();
            powerCount.text = rewards[0].Value.ToString();
            
            // When the first entry is gems, no entry is recorded here, including any non-gem
            // entries after it; the gems are added in UpdateRewardsData.
            if(rewards[0].Id != GameRewardType.Gems)
            {
                foreach (var item in rewards)
                {
                    UserProfile.instance.UpdateCollectedRewards(item.Id, item.Value);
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
            
            if(DisplayGems)
            {
                UpdateRewardsData();
            }                        
            // Invoked by name, so the string must match the method name.
            Invoke("ActivateRewardsParticles", 1.0f);
        }
	}
    /// <summary>
    /// Chooses a localized template by reward type and puts the amount in place of "###", followed
    /// by the power's name for power-ups. For example, Hammer with 3 gives txt_freepower with "3 "
    /// plus the text of txt_pwrPurchseTitle1. A template without "###" is used as it is, and
    /// unlisted types leave the text unchanged.
    /// </summary>
    void SetText(Text contenttext, List<RewardDetails> rewards)
    {
        string text = string.Empty;
        switch (rewards[0].Id)
        {
            case GameRewardType.Bomb: 
            text = LocalizationExtention.GetTextFromID("txt_freepower");
                if(text.Contains("###"))
                {
                    text = text.Replace("###", rewards[0].Value + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle9"));
                }
                contenttext.text = text;
	            break;
            
            case GameRewardType.BombGameplay: 
                text = LocalizationExtention.GetTextFromID("txt_freepower");
                if(text.Contains("###"))
                {
                    text = text.Replace("###", rewards[0].Value + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle3"));
                }
                contenttext.text = text;
	            break;

            case GameRewardType.Coin: 
                text = LocalizationExtention.GetTextFromID("txt_freecoins");
                if(text.Contains("###"))
                {
                    text = text.Replace("###", rewards[0].Value + string.Empty);
                }
                contenttext.text = text;
	            break;

            case GameRewardType.Gems: 
                text = LocalizationExtention.GetTextFromID("txt_freegems");
                if(text.Contains("###"))
                {
                    text = text.Replace("###", rewards[0].Value + string.Empty);
                }
                contenttext.text = text;
	            break;

            case GameRewardType.Hammer: 
                text = LocalizationExtention.GetTextFromID("txt_freepower");
                if(text.Contains("###"))
                {
                    text = text.Replace("###", rewards[0].Value + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle1"));
                }
                contenttext.text = text;
	            break;

            case GameRewardType.Horizontal_Stripe: 
                text = LocalizationExtention.GetTextFromID("txt_freepower");
                if(text.Contains("###"))
                {
                    text = text.Replace("###", rewards[0].Value + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle8"));
                }
                contenttext.text = text;
	            break;

            case GameRewardType.InfiniteLife: 
                text = LocalizationExtention.GetTextFromID("txt_freelife");
                if(text.Contains("###"))
                {
                    text = text.Replace("###", rewards[0].Value + string.Empty);
                }
                contenttext.text = text;
	            break;

            case GameRewardType.MovesPlus: 
                text = LocalizationExtention.GetTextFromID("txt_freepower");
                if(text.Contains("###"))
                {
                    text = text.Replace("###", rewards[0].Value + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle12"));
                }
                contenttext.text = text;
	            break;

            case GameRewardType.OnFire: 
                text = LocalizationExtention.GetTextFromID("txt_freepower");
                if(text.Contains("###"))
                {
                    text = text.Replace("###", rewards[0].Value + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle11"));
                }
                contenttext.text = text;
	            break;

            case GameRewardType.Rainbow: 
                text = LocalizationExtention.GetTextFromID("txt_freepower");
                if(text.Contains("###"))
                {
                    text = text.Replace("###", rewards[0].Value + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle7"));
                }
                contenttext.text = text;
	            break;

            case GameRewardType.Swap: 
                text = LocalizationExtention.GetTextFromID("txt_freepower");
                if(text.Contains("###"))
                {
                    text = text.Replace("###", rewards[0].Value + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle2"));
                }
                contenttext.text = text;
	            break;

            case GameRewardType.Vertical_Stripe: 
                text = LocalizationExtention.GetTextFromID("txt_freepower");
                if(text.Contains("###"))
                {
                    // Vertical and horizontal stripes both use the txt_pwrPurchseTitle8 name.
                    text = text.Replace("###", rewards[0].Value + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle8"));
                }
                contenttext.text = text;
	            break;
            default: break;

        }
    }
    /// <summary>
    /// Plays the sound only for coins or gems. Each particle object is set to its own flag, so
    /// other reward types turn both off.
    /// </summary>
    private void ActivateRewardsParticles()
    {
        if(DisplayCoins || DisplayGems){
            transform.audio_playOneShot(coinSplashCound);
            
        }
        transform.Find("MainContent/Content/Gold-Gems_particles").Find("gold_coins").gameObject.SetActive(DisplayCoins);
        transform.Find("MainContent/Content/Gold-Gems_particles").Find("gold_gems").gameObject.SetActive(DisplayGems);
    }
    private void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }
    private bool DisplayGems;
    private bool DisplayCoins;
    /// <summary>
    /// The gem amount that was added; the timeout deducts it, and it is added again if the save
    /// succeeds after the timeout.
    /// </summary>
    int gemsToAdd;

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            OnClose();
        }
    }
    /// <summary>
    /// Closes after 0.5 s, the same length as the input lock, so the button sound can play first.
    /// </summary>
    public void OnGreatButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.green_button_type_2, true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Invoke("OnClose", 0.5f);
        }
    }
    /// <summary>
    /// Adds the first entry's gems and updates the balance. With AWS sync on, it starts a server
    /// save, with a timeout of DefaultThresoldTime that rolls back if the callback has not arrived.
    /// Without sync, the claim button is hidden straight away.
    /// </summary>
    public void UpdateRewardsData()
    {
        if (rewards != null && rewards.Count > 0)
        {
            bool DidChangeOccur = false;
            List<RewardDetails> reward = rewards;
            if (reward[0].Id == GameRewardType.Gems)
            {
                gemsToAdd = reward[0].Value;
                UserProfile.AddGems(gemsToAdd, false, "Free");
                DidChangeOccur = true;
                UserProfile.UpdateGemsBalance();
            }
            if (DidChangeOccur && Constants.AWSSync)
            {
                lastRequestStage = DataBaseManager.RequestStages.Updating;
                Invoke("StartThresholdTimerForDeductGems", UserProfile.DefaultThresoldTime);
                Singleton<DataBaseManager>.Instance.EnableCommonSync(false, UserProfile.DefaultThresoldTime);
                Singleton<DataBaseManager>.Instance.UpdateUserProfileGolds(true, (obj) =>
                {
                    Singleton<InputController>.Instance.DisableInputForDelay(1.0f*GamePlay.TimeDecreaseFactor);
                    // A callback that arrives in time stops the pending timeout before it can
                    // deduct the gems.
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
                            // On failure the stage is still Updating, so this direct call does the
                            // rollback; the stage is set to Exception afterwards.
                            StartThresholdTimerForDeductGems();
                            lastRequestStage = DataBaseManager.RequestStages.Exception;

                        }
                    }
                    else if (lastRequestStage == DataBaseManager.RequestStages.Cancelled && obj == DataBaseManager.RequestStatus.Success)
                    {
                        // The save succeeded after the timeout had already deducted the gems and
                        // shown the error popup. The popup is closed if it is on top, and the gems
                        // are added again.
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

                });
            }
            else
            {
                DeactivateClaimButton();
            }
        }
    }

    /// <summary>
    /// Does anything only while the save is still Updating. It sets Cancelled first, so a later
    /// success takes the restore path. It then deducts the added gems, turns off sync, shows a
    /// connection error and switches to the claim button.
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
    /// Shows the "great" panel with btn-claim in place of btn-great.
    /// </summary>
    private void ActiveClaimButton()
    {
        transform.Find("MainContent/Bottom-Panel").gameObject.SetActive(false);
        transform.Find("MainContent/Bottom-Panel-great").gameObject.SetActive(true);
        transform.Find("MainContent/Bottom-Panel-great/btn-great").gameObject.SetActive(false);
        transform.Find("MainContent/Bottom-Panel-great/btn-claim").gameObject.SetActive(true);
    }

    /// <summary>
    /// Final layout after a successful reward: when Facebook is available the Bottom-Panel is
    /// shown; otherwise the great panel with its btn-great is shown.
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
}
