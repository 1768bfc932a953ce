/*
 * Shows the in-app product named by btnBuy's SKU, with its store price, and starts its purchase.
 * Input is disabled during a purchase and enabled again by OnPurchaseCompletedEvent, which then
 * only continues for this product. OnEnable and OnDisable measure the time on screen. When
 * Constants.AWSSync is set, OnDisable reports that time with lastScreen and the tapped product.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

/// <summary>
/// The theme sale with a single product, the one of its buy button's StoreSKU.
/// Each purchase counts towards the sales of the current theme ("ThemeSpecialSale_{theme}").
/// </summary>
public class ThemeSale_Single : MonoBehaviour
{
    public StoreSKU btnBuy;
    public Text txtPrice;

    [HideInInspector]
    public string lastScreen = string.Empty;

    SkuData skuData;
    float spentTime;
    string clickedInApp = string.Empty;

    void OnEnable()
    {
        InAppDataManager.OnPurchaseCompleted += OnPurchaseCompletedEvent;
        // OnDisable turns this start time into whole seconds on screen.
        spentTime = Time.realtimeSinceStartup;
    }

    void Start()
    {
        UserProfile.instance.DisplaySessioncount++;
        // With no button or no matching SKU, skuData stays null and the buy button does nothing.
        skuData = btnBuy != null ? Singleton<InAppDataManager>.Instance.GetSkuDataForKey(btnBuy.sku) : null;
        if (skuData != null && txtPrice != null)
        {
            txtPrice.text = skuData.price;
        }
        Singleton<FlurryController>.Instance.LogFlurryScreen("Theme_Sale_Screen", false, true, "Flurry;GoogleAnalytics;Firebase");
    }

    void OnDisable()
    {
        InAppDataManager.OnPurchaseCompleted -= OnPurchaseCompletedEvent;
        // Rounded up. For example, enabling at 10.2 s and disabling at 13.5 s gives 3.3, which is
        // stored as 4.
        spentTime = Mathf.Ceil(Time.realtimeSinceStartup - spentTime);
        if (Constants.AWSSync)
        {
            Singleton<DataBaseManager>.Instance.InsertUserShopDetails(lastScreen, spentTime, clickedInApp, UserProfile.instance.GetShopCountBeforePurchase(), "ThemeSale");
        }
    }

    public void OnBuyButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput && skuData != null)
        {
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.green_button_type_2);
            // Without internet no purchase starts. Input is only paused for the short delay while
            // the message shows.
            if (!UserProfile.instance.isInternetAvailable())
            {
                Singleton<InputController>.Instance.DisableInputForDelay(Constants.inputDisableDelay);
                Singleton<StackManager>.Instance.ShowMessage(Constants.ErrorText, Constants.NoInternetMessage_text);
                return;
            }
            // Input stays off until the purchase event turns it back on.
            Singleton<InputController>.Instance.DisableInput();
            clickedInApp = skuData.inappdescription;
            Singleton<InAppDataManager>.Instance.PurchaseProduct(skuData.sku);
        }
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(Constants.inputDisableDelay);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
            Invoke("OnClose", Constants.inputDisableDelay);
        }
    }

    void OnPurchaseCompletedEvent(string productId, bool didSucceded)
    {
        // Input is re-enabled for any product's result, before the product check below.
        Singleton<InputController>.Instance.EnableInput();
        if (skuData == null || productId != skuData.sku)
        {
            return;
        }
        if (didSucceded)
        {
            string key = "ThemeSpecialSale_" + UserProfile.CurrentTheme;
            // Counts successful purchases per theme. A stored 2 becomes 3, and a missing key
            // counts from 0.
            PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + 1);
            OnClose();
        }
        else
        {
            Singleton<StackManager>.Instance.ShowMessage("txt_note", "txt_inapp_fail");
        }
    }

    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed();
    }
}
