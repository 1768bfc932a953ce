/*
 * Runs the gems shop screen: on enable it records the open time, makes sure the product list is
 * requested, subscribes to purchase completion and fills each SKU entry with its reward, price and
 * animation delay. A purchase tap disables input, waits 0.4 seconds, checks connectivity and asks
 * InAppDataManager to buy the SKU; OnPurchaseCompletedEvent re-enables input and records success.
 * The static lastScreen names the screen the shop was opened from. It sets a PlayerPrefs flag on
 * enable, decides in OnDisable which screen or popup to reopen, and is the page name sent with the
 * time spent and the clicked products. Time spent leaves out periods when the app lost focus.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Globalization;
using Controllers = LannoLin.Controllers;

// Script :  To controll the function of the screen 
// Scripttype : ui

public class ShopScreen : MonoBehaviour
{

    /// <summary>
    /// Static, so it outlives the screen; it is cleared in OnDisable and, for LifeScreen, in
    /// AfterSpawnShopscreen.
    /// </summary>
    public static string lastScreen = string.Empty;

    public Transform ShopContentRoot;
    public Transform LoadingScreen;
    /// <summary>
    /// Matched by position with InAppDataManager.InAppData, so the data list must have at least as
    /// many entries as this list.
    /// </summary>
    public List<Transform> lstShopTransforms = new List<Transform>();

    /// <summary>
    /// Holds the open timestamp until OnDisable turns it into a duration in seconds;
    /// OnApplicationFocus pushes it forward by any unfocused time.
    /// </summary>
    float spentTime;
    float pauseStartTime;
    bool didPurchase;

    /// <summary>
    /// To Close the current screen 
    /// </summary>
    /// <param name="clickedButton"></param> Close button
    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (Controllers.InputController.canInput == true)
        {
            // Input is blocked for half a second so a repeated tap cannot close the screen twice.
            Singleton<Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton.transform,ButtonTypes.close_button,true);
            OnClose();
        }
    }

    //to close the screen
    void OnClose()
    {
        Singleton<Controllers.StackManager>.Instance.OnBackButtonPressed(true);
    }


    void OnEnable()
    {
        // Uses realtimeSinceStartup, which ignores Time.timeScale, so pausing gameplay does not
        // affect the measured time.
        spentTime = Time.realtimeSinceStartup;
        // Requests the product list when none has been received yet (count zero or below).
        if (Singleton<InAppDataManager>.Instance.ProductListReceived <= 0)
        {
            Singleton<InAppDataManager>.Instance.InitInAppProducts();
        }

        InAppDataManager.OnPurchaseCompleted += OnPurchaseCompletedEvent;
        SetShopData();

        // Runs one second after opening; if the shop closes sooner the call still fires on
        // schedule, since Invoke is not cancelled here.
        Invoke("AfterSpawnShopscreen", 1f);
        UserProfile.instance.UpdateShopOpenCount();

        // Entries from LifeScreen, Rescue and powerPurchase1 to 10 set the flag; powerPurchase11
        // and 12 and EpisodeScreen leave it unchanged.
        switch (lastScreen)
        {
            case "LifeScreen":
                PlayerPrefs.SetInt("NotEnoughConditionTriggerd", 1);
                break;
            case "Rescue":
                PlayerPrefs.SetInt("NotEnoughConditionTriggerd", 1);
                break;
            case "powerPurchase1":
            case "powerPurchase2":
            case "powerPurchase3":
            case "powerPurchase4":
            case "powerPurchase5":
            case "powerPurchase6":
            case "powerPurchase7":
            case "powerPurchase8":
            case "powerPurchase9":
            case "powerPurchase10":
                PlayerPrefs.SetInt("NotEnoughConditionTriggerd", 1);
                break;
            case "EpisodeScreen":
                break;
        }
    }


    /// <summary>
    /// condition is in GamePlayUI
    /// .. which is ignoring some shop screen cases
    /// .. forcing here to set teh flag
    /// </summary>
    void Start()
    {
        // Marks gameplay as paused while the shop is up; OnDisable clears the flag only when
        // GamePlayUI reports isGamePlay.
        if (GamePlayUI.instance != null)
            GamePlayUI.instance.isGamePaused = true;
    }



    void AfterSpawnShopscreen()
    {
        // Because lastScreen is cleared here, an OnDisable after this point reaches its final
        // branch with an empty page name instead of "Life".
        if (lastScreen == "LifeScreen")
        {
            Singleton<Controllers.StackManager>.Instance.invokeScreenStatusMethod(true, transform.name);
            lastScreen = string.Empty;
        }
        if (Singleton<StartupOfferController>.Instance.isStartupOfferAvailable && Singleton<StartupOfferController>.Instance.doShowOnShopScreen)
        {
            Singleton<StartupOfferController>.Instance.ShowStartupOffer(false);
        }

    }

    void OnDisable()
    {
        string urlString = string.Empty;
        InAppDataManager.OnPurchaseCompleted -= OnPurchaseCompletedEvent;
        // Routing on close follows the order of these branches; each one sets urlString, the page
        // name sent to the database below.
        if (lastScreen == "Rescue")
        {
            urlString = "Rescue";
            GamePlayUI.instance.OpenRescueScreen();
        }

		else if (lastScreen == "ShopScreen_Coin")
        {
			Singleton<Controllers.StackManager>.Instance.OpenCoinShopScreen ("ShopScreen");
		}
        else if (lastScreen == "Rescue-Ad")
        {
            urlString = "Rescue-Ad";
            GamePlayUI.instance.OpenRescueScreen();
        }
        else if (lastScreen.Contains("powerPurchase"))
        {
            // id stays 0 for any powerPurchase name not listed, and then no popup is spawned.
            int id = 0;
            switch (lastScreen)
            {
                case "powerPurchase1":
                    urlString = "Hammer Power";
                    id = 1;
                    break;
                case "powerPurchase2":
                    urlString = "Swap Power";
                    id = 2;
                    break;
                case "powerPurchase3":
                    urlString = "Plus Power";
                    id = 3;
                    break;
                case "powerPurchase4":
                    urlString = "";
                    id = 4;
                    break;
                case "powerPurchase5":
                    urlString = "";
                    id = 5;
                    break;
                case "powerPurchase6":
                    urlString = "";
                    id = 6;
                    break;
                case "powerPurchase7":
                    urlString = "Rainbow Power";
                    id = 7;
                    break;
                case "powerPurchase8":
                    urlString = "Stripe Power";
                    id = 8;
                    break;
                case "powerPurchase9":
                    urlString = "Bomb Power";
                    id = 9;
                    break;
                case "powerPurchase10":
                    urlString = "Bomb-Stripe Power";
                    id = 10;
                    break;

                case "powerPurchase11":
                    urlString = "OnFire Power";
                    id = 11;
                    break;
                case "powerPurchase12":
                    urlString = "MovesPlus Power";
                    id = 12;
                    break;

            }
            // Ids 7 to 12 reopen the PowerPurchase popup and ids 1 to 6 reopen
            // PowerPurchase_Gameplay; each popup is null-checked before its Power_Id is set.
            if (id != 0)
                if(id > 6) {
                                GameObject popup2 = Singleton<Controllers.StackManager>.Instance.SpawnUIScreen("PowerPurchase", false, 0.5f, true);

			if (popup2 != null)
				popup2.GetComponent<PowerPurchase> ().Power_Id = id;
			}
				else
				{
					GameObject popup2 = Singleton<Controllers.StackManager>.Instance.SpawnUIScreen("PowerPurchase_Gameplay", false, 0.5f, true);

					if (popup2 != null)
						popup2.GetComponent<PowerPurchase_Gameplay> ().Power_Id = id;
				}
            

        }
        else if (lastScreen == "EpisodeScreen")
        {
            urlString = "Episode";
        }

        else if (lastScreen == "LifeScreen")
        {
            urlString = "Life";// LifeScreen
        }
        else
        {
            // Any other source name is sent unchanged, including an empty string.
            urlString = lastScreen;//Home-Powers
        }
        lastScreen = string.Empty;

        if (GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay)
        {
            GamePlayUI.instance.isGamePaused = false;
        }

        // Rounded up to whole seconds, e.g. 12.3 becomes 13. A negative value falls back to a
        // random whole number from 3 to 6, because the int overload of Random.Range excludes its
        // maximum.
        spentTime = Mathf.Ceil(Time.realtimeSinceStartup - spentTime);
        if (spentTime < 0)
            spentTime = UnityEngine.Random.Range(3, 7);

        if (Constants.AWSSync)
        {
            // clickedInApp carries the semicolon-joined descriptions of every product tapped
            // during this instance's life.
            Singleton<DataBaseManager>.Instance.InsertUserShopDetails(urlString, spentTime, clickedInApp, UserProfile.instance.GetShopCountBeforePurchase(), "Gems Shop");
        }
        // didPurchase is set only by a successful completion event and is not reset in this class.
        if(didPurchase)
            UserProfile.instance.ResetShopCountOnPurchase();
        lastScreen = string.Empty;
    }

    void ShowLoading()
    {
        if (LoadingScreen != null)
        {
            LoadingScreen.gameObject.SetActive(true);
        }
    }

    void FinishLoading()
    {
        if (LoadingScreen != null)
        {
            LoadingScreen.gameObject.SetActive(false);
        }
    }

    void SetShopData()
    {
        int index = 0;

        // Seven delays 0.11 s apart, one per child of ShopContentRoot; a child beyond the seventh
        // would throw when reading delaylist[0].
        List<float> delaylist = new List<float>(new float[] { 0.26f, 0.37f, 0.48f, 0.59f, 0.7f, 0.81f, 0.92f });//Animation : 0.7f , delay : 0.1f, buffer : 0.01f Total 0.92f
        foreach (Transform tr in lstShopTransforms)
        {

            // Requires that each entry has a StoreSKU, a "Text" child and a "btn-buy/Text" child.
            // rewardtext must parse as an integer; it is shown with invariant group separators,
            // e.g. 12000 becomes "12,000".
            SkuData skudata = Singleton<InAppDataManager>.Instance.InAppData[index];
            tr.GetComponent<StoreSKU>().sku = skudata.sku;
            tr.GetComponent<StoreSKU>().isConsumable = (skudata.isconsumable == 1) ? true : false;
            ((Text)tr.Find("Text").GetComponent<Text>()).text = int.Parse(skudata.rewardtext).ToString("##,#", CultureInfo.InvariantCulture);
            ((Text)tr.Find("btn-buy").Find("Text").GetComponent<Text>()).text = skudata.price;

            // Only Coin-5 shows a discount badge, in its English or other-language version chosen
            // by locale code "EN".
            if (tr.name == "Coin-5")
            {
                if (Singleton<LocaleManager>.Instance.currentLocale.languageLocale == "EN")
                {
                    tr.Find("Image-Discount-Eng").gameObject.SetActive(true);
                }
                else
                {
                    tr.Find("Image-Discount-Other").gameObject.SetActive(true);
                }

            }
            index++;
        }

        // Moving each entry to the first position in list order reverses them at the top: a list
        // A, B, C ends up as C, B, A.
        if (UserProfile.GetTotalInAppCount() >= 1)
        {
            foreach (Transform tr in lstShopTransforms)
                tr.SetAsFirstSibling();
        }
        foreach (Transform tr in ShopContentRoot)
        {
            // Takes the first remaining delay and removes it, so the children animate in sibling
            // order, after the reordering above.
            tr.Find("btn-buy").GetComponent<ButtonUIState>().initDelay = delaylist[0];
            delaylist.RemoveAt(0);
            tr.Find("btn-buy").GetComponent<ButtonUIState>().StartAnimationAfterDelay();
        }
        delaylist = null;
    }


    /// <summary>
    /// button pressed to open the  store screen for inapp 
    /// </summary>
    /// <param name="btn"></param>
    public void OnPurchaseButtonPressed(Button btn)
    {
        if (Controllers.InputController.canInput == true)
        {
            // Input stays disabled with no timeout; EnableInput is called by
            // OnPurchaseCompletedEvent or by the no-StoreSKU branch, while the offline branch
            // calls DisableInputForDelay instead.
            Singleton<Controllers.InputController>.Instance.DisableInput();
            Singleton<UIAudioController>.Instance.PlayButtonTapSound();
            Singleton<UIAudioController>.Instance.OnButtonTap(btn.transform,ButtonTypes.green_button_type_2,false);
            StartCoroutine("OnPurchase", btn);
        }
    }
    string clickedInApp = string.Empty;

    IEnumerator OnPurchase(Button btn)
    { 
        // WaitForSeconds uses scaled time, so this wait stretches or stalls if Time.timeScale is
        // changed.
        yield return new WaitForSeconds(0.4f);

        if (UserProfile.instance.isInternetAvailable() == false)
        {
            Singleton<Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<Controllers.StackManager>.Instance.ShowMessage("txt_error", "msg_internet", false);
        }

        else if (btn.transform.parent.GetComponent<StoreSKU>() != null)
        {
            string sku = btn.transform.parent.GetComponent<StoreSKU>().sku;
            SkuData skudata = Singleton<InAppDataManager>.Instance.GetSkuDataForKey(sku);
            if (skudata != null)
            {
                // Appends with a ";" separator once the string is longer than one character, e.g.
                // "" becomes "A", then "A;B".
                clickedInApp = clickedInApp + ((clickedInApp.Length > 1) ? ";" : string.Empty) + skudata.inappdescription;
            }

            Singleton<InAppDataManager>.Instance.PurchaseProduct(sku);
            if (skudata != null)
                UserProfile.instance.FlurryForGemsPurchase(skudata.inappdescription,false);
        }
        else
        {
            Singleton<Controllers.InputController>.Instance.EnableInput();
        }
    }

    /// <summary>
    /// Maps lastScreen to a numeric reason; unknown names fall back to 8, the same as
    /// EpisodeScreen.
    /// </summary>
    int FlurryInappreasonId()
    {
        int reasonId = 8;
        switch (lastScreen)
        {
            case "Rescue":
                reasonId = 1;
                break;
            case "powerPurchase1":
                reasonId = 2;
                break;
            case "powerPurchase2":
                reasonId = 3;
                break;
            case "powerPurchase3":
                reasonId = 4;
                break;
            case "powerPurchase4":
                reasonId = 5;
                break;
            case "powerPurchase5":
                reasonId = 6;
                break;
            case "powerPurchase6":
                reasonId = 7;
                break;
            case "EpisodeScreen":
                reasonId = 8;
                break;
            case "LifeScreen":
                reasonId = 9;
                break;
            case "BoostScreen":
                reasonId = 10;
                break;
        }
        return reasonId;
    }

    void OnPurchaseCompletedEvent(string ProductId, bool didSucceded)
    {
        // Input is re-enabled whether the purchase succeeded or failed, ending the block started
        // in OnPurchaseButtonPressed.
        Singleton<Controllers.InputController>.Instance.EnableInput();
        if (didSucceded)
        {
            didPurchase = true;
           
            SkuData skudata = Singleton<InAppDataManager>.Instance.GetSkuDataForKey(ProductId);
            // Startup-offer products are left out of this success logging.
            if (skudata != null && !ProductId.Contains("startupoffer"))
            {
                UserProfile.instance.FlurryForGemsPurchase(skudata.inappdescription, true);
            }

        }
        else if (Singleton<Controllers.StackManager>.Instance.PeekScreen() != null && Singleton<Controllers.StackManager>.Instance.PeekScreen().name.Contains("shopscreen"))
        {
            Singleton<Controllers.StackManager>.Instance.ShowMessage("txt_note", "txt_inapp_fail", false);
        }

    }

    // To check the status of the focus .. is it open or closed
    void OnApplicationFocus(bool isFocus)
    {
        // Shifting the start time forward by the paused span excludes it: opened at 100, focus
        // lost at 110, regained at 130 moves spentTime to 120, so closing at 140 records 20
        // seconds.
        if (isFocus)
        {
            spentTime = spentTime + (Mathf.Ceil(Time.realtimeSinceStartup) - pauseStartTime);
        }
        else
        {
            pauseStartTime = Mathf.Ceil(Time.realtimeSinceStartup);
        }
    }
}
