/*
 * Sells extra uses of one gameplay power for gems from a popup that pauses play while it is open.
 * Start fills one row per price tier from the inspector list. The parent name of a buy button,
 * "layer-N", picks the tier whose price and count are used. Without server sync the purchase runs
 * locally after a short delay. With sync, a gem fetch is requested first; the
 * OnUserGoldDetailFetched event, a timeout and the lastRequestStage field decide whether OnBuy
 * runs, and the server then confirms or refunds the deduction. Several steps are scheduled through
 * Invoke by method-name strings, so renaming those methods quietly breaks the flow.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using LannoLin.Controllers;
using System;

public class PowerPurchase_Gameplay : MonoBehaviour
{

    /// <summary>
    /// Parent of the tier rows. Each row must be named "layer-" plus a tier's LevelId, because both
    /// SetPowersData and OnBuyButtonClick rely on that name.
    /// </summary>
    public Transform PowerContainer;
    public Text CoinTex;
    public int Power_Id;
    [SerializeField]
    public List<gameplayPowers> powerData;
    public Text Title;
    public Text Description;

    /// <summary>
    /// These are only defaults: each buy click overwrites the price and count from the clicked tier
    /// before OnBuy reads them.
    /// </summary>
    int GemsToPurcahse = 50, PowerCountToAdd = 3, LayerId = 1;
    private List<gameplayPowerDetails> powerdetails = new List<gameplayPowerDetails>();
    /// <summary>
    /// Tracks the current server round-trip. It is Sending while the gem fetch is pending and
    /// Updating while the deduction is being saved, then becomes Successful, Exception or
    /// Cancelled. Late callbacks and timers check it and do nothing once the stage has moved on.
    /// </summary>
    DataBaseManager.RequestStages lastRequestStage = DataBaseManager.RequestStages.NotDefined;

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable limits the gem-fetch event to an enabled
        // popup.
        DataBaseManager.OnUserGoldDetailFetched += OnUserGoldReceived;
        // GamePlayUI.isGamePaused is set a quarter second after enabling; OnDisable clears it
        // again.
        Invoke("DisableGamePlayTouch", 0.25f);
    }

    void Start()
    {
        SetPowersData();
        // Ids 3 and 4 take the title and description keys ending in 4 and 3 respectively. Any
        // other id leaves both texts as they are in the prefab.
        if (Power_Id == 1)
        {
            Title.setTextWithID("txt_pwrPurchseTitle1");
            Description.setTextWithID("txt_pwrPurchse1");
        }
        else if (Power_Id == 2)
        {
            Title.setTextWithID("txt_pwrPurchseTitle2");
            Description.setTextWithID("txt_pwrPurchse2");
        }
        else if (Power_Id == 3)
        {
            Title.setTextWithID("txt_pwrPurchseTitle4");
            Description.setTextWithID("txt_pwrPurchse4");
        }
        else if (Power_Id == 4)
        {
            Title.setTextWithID("txt_pwrPurchseTitle3");
            Description.setTextWithID("txt_pwrPurchse3");
        }
    }

    /// <summary>
    /// Fills the container from the selected power's tier list. The first tier shows the power's
    /// own sprite at native size; later tiers reveal a child named "img-power-" plus the id
    /// instead. A tier with a positive OfferValue gets the localized savings text, and zero or less
    /// hides the offer badge. Tiers with no matching row are skipped.
    /// </summary>
    void SetPowersData()
    {
        powerdetails = powerData.Find(o => o.PowerId == Power_Id).powerDetails;

        if (powerdetails != null)
        {
            for (int i = 0; i < powerdetails.Count; i++)
            {
                Transform layerTransform = PowerContainer.Find("layer-" + powerdetails[i].LevelId);
                if (layerTransform != null)
                {
                    if (i == 0)
                    {
                        layerTransform.Find("img-power").GetComponent<Image>().sprite = powerData.Find(o => o.PowerId == Power_Id).ImgPower;
                        layerTransform.Find("img-power").GetComponent<Image>().SetNativeSize();
                    }
                    else
                    {
                        layerTransform.Find("img-power-" + Power_Id).gameObject.SetActive(true);
                    }

                    if (powerdetails[i].OfferValue > 0)
                    {
                        layerTransform.Find("img-offer/txt_offer").GetComponent<Text>().setFormattedTextWithID("txt_offerSave", new TextFormation("###", powerdetails[i].OfferValue.ToString()));
                    }
                    else
                    {
                        layerTransform.Find("img-offer").gameObject.SetActive(false);
                    }

                    layerTransform.Find("power_count").GetComponent<Text>().text = powerdetails[i].PowerCount.ToString();
                    layerTransform.Find("btn-buy/coin_count").GetComponent<Text>().text = powerdetails[i].GemsValue.ToString();
                }
            }
        }
    }

    void DisableGamePlayTouch()
    {
        if (GamePlayUI.instance)
            GamePlayUI.instance.isGamePaused = true;
    }

    /// <summary>
    /// Example: a button under "layer-2" parses to LayerId 2, and the tier with LevelId 2 supplies
    /// GemsToPurcahse and PowerCountToAdd. The parent name must therefore end in "-" and a number.
    /// </summary>
    public void OnBuyButtonClick(Button clickedButton)
    {
        if (InputController.canInput)
        {
            LayerId = int.Parse(clickedButton.transform.parent.name.Split('-')[1]);
            GemsToPurcahse = powerdetails.Find(o => o.LevelId == LayerId).GemsValue;
            PowerCountToAdd = powerdetails.Find(o => o.LevelId == LayerId).PowerCount;
            Singleton<InputController>.Instance.DisableInputForDelay(Constants.inputDisableDelay);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.green_button_type_2);
            if (Constants.AWSSync)
            {
                if (UserProfile.instance.isInternetAvailable())
                {
                    // Marking Sending before the delayed fetch lets OnUserGoldReceived accept only
                    // the answer that belongs to this click.
                    lastRequestStage = DataBaseManager.RequestStages.Sending;
                    Invoke("CheckGemsOnServer", 0.4f);
                }
                else
                {
                    // With sync on and no connection, the purchase stops here and nothing is
                    // deducted.
                    Singleton<StackManager>.Instance.ShowMessage(Constants.ErrorText, Constants.NoInternetMessage_text);
                }
            }
            else
            {
                Invoke("OnBuy", 0.4f);
            }
        }
    }

    /// <summary>
    /// Starts the timeout and requests fresh gem data: the full profile if no sync has happened
    /// yet, otherwise only the gem balance. The answer arrives through OnUserGoldDetailFetched.
    /// With sync off, it continues directly only when direct gold use is allowed.
    /// </summary>
    void CheckGemsOnServer()
    {
        if (Constants.AWSSync)
        {
            // Cancelling first keeps repeated requests from leaving more than one timeout pending.
            CancelInvoke("StartThresholdTimer");
            Invoke("StartThresholdTimer", UserProfile.DefaultThresoldTime);
            Singleton<DataBaseManager>.Instance.EnableCommonSync(false);
            if (!Singleton<DataBaseManager>.Instance.isSyncBefore)
            {
                Singleton<DataBaseManager>.Instance.GetUserProfileData(UserProfile.uniqueId);
            }
            else
            {
                Singleton<DataBaseManager>.Instance.GetUserGems();
            }
        }
        else
        {
            if (UserProfile.allowToUseGoldDirectly)
            {
                OnUserGoldReceived(true);
            }
        }
    }

    /// <summary>
    /// Ignores the event unless this popup is waiting for its own fetch (stage Sending), so fetches
    /// triggered elsewhere buy nothing. The bool argument is not checked; any answer goes on to
    /// OnBuy, which compares the price against the local balance.
    /// </summary>
    void OnUserGoldReceived(bool isReceived)
    {
        if (lastRequestStage != DataBaseManager.RequestStages.Sending)
            return;
        Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
        CancelInvoke("StartThresholdTimer");
        OnBuy();
    }

    /// <summary>
    /// Fires only if no fetch answer arrived within UserProfile.DefaultThresoldTime. Setting
    /// Cancelled makes OnUserGoldReceived ignore a late answer.
    /// </summary>
    void StartThresholdTimer()
    {
        lastRequestStage = DataBaseManager.RequestStages.Cancelled;
        Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
        Singleton<StackManager>.Instance.ShowMessage(Constants.ErrorText, Constants.NoInternetMessage_text);
    }

    /// <summary>
    /// Timeout for the save after the gems were already deducted locally. If the stage is still
    /// Updating, it refunds the same amount and marks Cancelled, so a late server callback neither
    /// grants powers nor refunds a second time.
    /// </summary>
    void StartThresholdTimerForDeductGems()
    {
        if (lastRequestStage == DataBaseManager.RequestStages.Updating)
        {
            lastRequestStage = DataBaseManager.RequestStages.Cancelled;
            UserProfile.AddGems(GemsToPurcahse, false, "Purchased");
            UserProfile.UpdateGemsBalance();
            Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
            Singleton<StackManager>.Instance.ShowMessage(Constants.ErrorText, Constants.NoInternetMessage_text);
        }
    }

    /// <summary>
    /// Deducts the gems locally first, then grants the powers either at once or, with sync on, only
    /// after the server accepts the new balance. When the balance is too low, it replaces this
    /// popup with the gem shop and passes a source tag such as "powerPurchase2".
    /// </summary>
    void OnBuy()
    {
        if(UserProfile.GemsBalance >= GemsToPurcahse)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(Constants.inputDisableDelay);
            UserProfile.DeductGems(GemsToPurcahse, false);
            UserProfile.UpdateGemsBalance();
            if (Constants.AWSSync)
            {
                lastRequestStage = DataBaseManager.RequestStages.Updating;
                Invoke("StartThresholdTimerForDeductGems", UserProfile.DefaultThresoldTime);
                Singleton<DataBaseManager>.Instance.EnableCommonSync(false, UserProfile.DefaultThresoldTime);
                // The callback acts only while the stage is still Updating. Success adds
                // PowerCountToAdd to the stored count (1 stored plus a 3-use tier gives 4),
                // refreshes the in-game counter during play and closes after 0.3 seconds. Any
                // other status refunds the gems and shows the connection error.
                Singleton<DataBaseManager>.Instance.UpdateUserProfileGolds(true, (obj) => 
                {
                    Singleton<InputController>.Instance.DisableInputForDelay(Constants.inputDisableDelay*2);
                    CancelInvoke("StartThresholdTimerForDeductGems");
                    if (lastRequestStage == DataBaseManager.RequestStages.Updating)
                    {
                        if (obj == DataBaseManager.RequestStatus.Success)
                        {
                            lastRequestStage = DataBaseManager.RequestStages.Successful;
                            UserProfile.instance.SetPowerCount(Power_Id, UserProfile.instance.GetPowerCount(Power_Id) + PowerCountToAdd);
                            if (GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay)
                            {
                                GamePlayUI.instance.setGamePowerTextCount(Power_Id);
                            }
                            Invoke("OnClose", 0.3f);
                        }
                        else
                        {
                            lastRequestStage = DataBaseManager.RequestStages.Exception;
                            UserProfile.AddGems(GemsToPurcahse, false, "Purchased");
                            UserProfile.UpdateGemsBalance();
                            Singleton<StackManager>.Instance.ShowMessage(Constants.ErrorText, Constants.NoInternetMessage_text);
                        }
                    }
                });

            }
            else
            {
                // Same grant as the server success path, done at once because nothing has to be
                // confirmed.
                UserProfile.instance.SetPowerCount(Power_Id, UserProfile.instance.GetPowerCount(Power_Id) + PowerCountToAdd);
                if (GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay)
                {
                    GamePlayUI.instance.setGamePowerTextCount(Power_Id);
                }
                Invoke("OnClose", 0.3f);
            }
        }
        else
        {
            Singleton<StackManager>.Instance.PopScreeen();
            Singleton<StackManager>.Instance.OpenGemsShopScreen("powerPurchase"+ Power_Id);
            GameObject.Destroy(gameObject);
        }
    }

    public void OnCloseClick(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(Constants.inputDisableDelay);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
            OnClose();
        }
    }

    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed();
    }

    /// <summary>
    /// Undoes OnEnable: it lets gameplay receive touches again and drops the gem-fetch
    /// subscription.
    /// </summary>
    void OnDisable()
    {
        if (GamePlayUI.instance != null)
        {
            GamePlayUI.instance.isGamePaused = false;
        }
        DataBaseManager.OnUserGoldDetailFetched -= OnUserGoldReceived;
    }
}

/// <summary>
/// Inspector data for one power: its id, the sprite shown in the first row, and its price tiers.
/// </summary>
[System.Serializable]
public class gameplayPowers
{
    public int PowerId;
    public Sprite ImgPower;
    public List<gameplayPowerDetails> powerDetails;

    public gameplayPowers(int _powerId, Sprite _imgPower, List<gameplayPowerDetails> _powerdetails)
    {
        PowerId = _powerId;
        ImgPower = _imgPower;
        powerDetails = _powerdetails;
    }
}

/// <summary>
/// One price tier. LevelId links it to a row named "layer-" plus that id, GemsValue is the price
/// shown and charged, and PowerCount is the number of uses granted.
/// </summary>
[System.Serializable]
public class gameplayPowerDetails
{
    public int LevelId, OfferValue, CoinValue, GemsValue, PowerCount;
    public gameplayPowerDetails(int _levelId, int _offerValue, int _coinValue, int _gemsValue, int _powerCount)
    {
        LevelId = _levelId;
        OfferValue = _offerValue;
        CoinValue = _coinValue;
        GemsValue = _gemsValue;
        PowerCount = _powerCount;
    }
}
