/*
 * Runs the gem shop screen. On enable it fills the prebuilt product rows from InAppDataManager's
 * SKU list, may add an offer row for gems, a bundle, or both, and subscribes to the purchase and
 * offer-completion events. A purchase tap goes through a short coroutine, an internet check and
 * the FlurryFor calls before the SKU is handed to InAppDataManager; the completion event then sets
 * the purchase type, the offer tables and the bundle flag. The static ShopScreen.lastScreen names
 * where the shop was opened from. It steers an enable-time preference and the disable-time routing
 * back to rescue, coin shop or power dialogs, and is cleared on disable. Time spent open is
 * measured from enable to disable, with time out of focus left out.
 */
#region Namespaces
using DG.Tweening;
using LannoLin;
using LannoLin.Controllers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;
#endregion

/// <summary>
/// This Script is responsible for the functionality of the Candy Shop.
/// </summary>
public class NewShopScreen : MonoBehaviour
{
    #region Declarations
    /// <summary>
    /// All the Content that Would Scroll Resides inside ShopContentRoot
    /// </summary>
    public Transform ShopContentRoot;

    /// <summary>
    /// Loading Icon Shown when the In App Products are being Fetched.
    /// </summary>
    public Transform LoadingScreen;

    /// <summary>
    /// Shown only when OfferController reports an offer; its "Offer-Title/Text" child receives the
    /// title.
    /// </summary>
    public Transform OfferTitlePanel;

    /// <summary>
    /// Holds the start timestamp from OnEnable, moved forward by focus losses, until OnDisable
    /// turns it into elapsed whole seconds.
    /// </summary>
    float spentTime;
    /// <summary>
    /// Rounded-up realtime at which focus was lost; OnApplicationFocus reads it again when focus
    /// returns.
    /// </summary>
    float pauseStartTime;
    /// <summary>
    /// Row i is filled from InAppData[i], so InAppData needs at least as many entries as this list
    /// has rows.
    /// </summary>
    public List<Transform> lstShopTransforms = new List<Transform>();
    /// <summary>
    /// Pool of power icons whose GameObject names equal reward type strings; EnableOfferBundle
    /// finds them by name and reparents them into the bundle row.
    /// </summary>
    public List<RectTransform> lstBundlePowers = new List<RectTransform>();
    /// <summary>
    /// Descriptions of SKUs tapped while open, joined with ';'. For example, taps on "Gems 100"
    /// then "Bundle Offer" give "Gems 100;Bundle Offer". The result is sent with the shop details
    /// on disable.
    /// </summary>
    string clickedInApp = string.Empty;
    /// <summary>
    /// Set by any successful purchase completion; OnDisable then resets the shop-open count.
    /// </summary>
    bool didPurchase;
    #endregion

    #region Unity FallBack Methods
    /// <summary>
    /// Acts only when input is allowed, then blocks input for 0.5 s so a double tap cannot close
    /// twice.
    /// </summary>
    public void OnCloseButtonPressed(Transform clickedButton) // called in button onclick event
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton.transform, ButtonTypes.close_button);
            OnClose();
        }
    }

    /// <summary>
    /// Set by CheckInAppPurchaseStatus and passed to the offer table updates in
    /// OnPurchaseCompletedEvent and OnDisable.
    /// </summary>
    DataBaseManager.PurchaseType purchaseType;
    private void OnClose()
    {
        StackManager.Instance.OnBackButtonPressed();
    }

    /// <summary>
    /// Handles OnEnable Event of the CandyShop Screen.
    /// </summary>
    void OnEnable()
    {
        // A count of zero or less means the product list has not arrived yet. SetShopData below
        // still runs right away and fills the rows from whatever InAppData holds at that moment.
        if (InAppDataManager.Instance.ProductListReceived <= 0)
        {
            InAppDataManager.Instance.InitInAppProducts();
        }
        // Each subscription has a matching unsubscribe in OnDisable, so every enable leaves
        // exactly one handler of each kind attached.
        OfferController.OnOfferCompleted += OfferController_OnOfferCompleted;
        InAppDataManager.OnPurchaseCompleted += OnPurchaseCompletedEvent;

        SetShopData();
            
        // Runs AfterSpawnShopscreen one second later; only a LifeScreen origin makes it do
        // anything.
        Invoke("AfterSpawnShopscreen", 1.0f);

        UserProfile.instance.UpdateShopOpenCount();

        // LifeScreen, Rescue, Rescue-Ad and powerPurchase1 to powerPurchase10 set the
        // "NotEnoughConditionTriggerd" preference to 1. The empty cases fall through to the next
        // label. EpisodeScreen and any other origin leave the preference untouched.
        switch (ShopScreen.lastScreen)
        {
            case "LifeScreen":
            PlayerPrefs.SetInt("NotEnoughConditionTriggerd", 1);
            break;
            case "Rescue":

            case "Rescue-Ad":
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

            default:

            break;
        }
        // Start timestamp for the time-in-shop measurement finished in OnDisable.
        spentTime = Time.realtimeSinceStartup;
    }

    void DisplaySalePopup()
    {
        // The sale screen spawns only while the total display session count is above
        // DisplaySessioncount; its anchored z is then set to -3000.
        if (UserProfile.instance.TotalDisplaySessionCount> UserProfile.instance.DisplaySessioncount)
        {
            GameObject go = StackManager.Instance.SpawnUIScreen("ThemeSale_nonPaying_1", false, true);
            go.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0.0f, 0.0f, -(3000.0f));
        }
    }
    private void OfferController_OnOfferCompleted()
    {
        // After an offer completes, input is blocked for one second.
        InputController.Instance.DisableInputForDelay(1.0f);
    }

    /// <summary>
    /// Rows tested on every scroll. Each one must have a "coin_shine_halloween_sale" child, or Find
    /// returns null and SetActive throws.
    /// </summary>
    public List<RectTransform> rectToCheck = new List<RectTransform>();

    /// <summary>
    /// The area inside visibleRect that counts as on screen for the shine effect;
    /// OnChangeOrientation adjusts it.
    /// </summary>
    Rect checoutRect;
    /// <summary>
    /// The original yMin and yMax of visibleRect at Start. OnChangeOrientation rebuilds its margins
    /// from these, so repeated calls do not shrink the band again and again.
    /// </summary>
    float ymin_origin;
    float ymax_origin;
    /// <summary>
    /// Handles Start Event of the CandyShop
    /// </summary>
    void Start()
    {
        if (GamePlayUI.instance != null)
        {
            // Gameplay is paused while the shop is open; OnDisable unpauses only when isGamePlay
            // is set.
            GamePlayUI.instance.isGamePaused = true;
        }

        // Must run before OnChangeOrientation, which reads the saved yMin and yMax captured here.
        checoutRect = visibleRect.rect;

        ymin_origin = checoutRect.yMin;
        ymax_origin = checoutRect.yMax;

        Invoke("OnChangeOrientation", 0.2f);
    }

    public RectTransform visibleRect;

    /// <summary>
    /// The scroll position argument is not read. Each tracked row's rect is recomputed against
    /// visibleRect, and its shine is turned on exactly when that rect overlaps checoutRect.
    /// </summary>
    public void OnScrollvalueChange(Vector2 pos)
    {
        rectToCheck.ForEach(o =>
        {
            if (o.RectRelativeTo(visibleRect).Overlaps(checoutRect))
            {
                o.transform.Find("coin_shine_halloween_sale").gameObject.SetActive(true);
            }
            else
            {
                o.transform.Find("coin_shine_halloween_sale").gameObject.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Clears lastScreen after reporting. A shop opened from LifeScreen that stays open past the
    /// one-second delay therefore reaches OnDisable with an empty lastScreen, takes the final else
    /// branch and logs an empty screen name.
    /// </summary>
    private void AfterSpawnShopscreen()
    {
        if(ShopScreen.lastScreen  == "LifeScreen")
        {
            StackManager.Instance.invokeScreenStatusMethod(true, transform.name);
            ShopScreen.lastScreen = string.Empty;
        }
    }

    /// <summary>
    /// Handles OnDisable Event of the CandyShop.
    /// </summary>
    void OnDisable()
    {
        // Label sent to InsertUserShopDetails below; branches that do not set it leave it empty.
        string FlurryScreenName = string.Empty;
        InAppDataManager.OnPurchaseCompleted -= OnPurchaseCompletedEvent;
        OfferController.OnOfferCompleted -= OfferController_OnOfferCompleted;

        // Only one of these branches runs, so a shop opened from a rescue or power screen returns
        // the player to the matching screen after it closes.
        if (ShopScreen.lastScreen == "Rescue")
        {
            FlurryScreenName = "Rescue";
           
            GamePlayUI.instance.OpenRescueScreen();
        }
        else if (ShopScreen.lastScreen == "Rescue-Ad")
        {
            FlurryScreenName = "Rescue-Ad";
            GamePlayUI.instance.OpenRescueScreen();
        }
        else if (ShopScreen.lastScreen == "ShopScreen_Coin")
        {
            StackManager.Instance.OpenCoinShopScreen("ShopScreen");
        }
        else if (ShopScreen.lastScreen.Contains("powerPurchase"))
        {
            // Maps powerPurchaseN to N. It stays 0, and no dialog opens, for a name that contains
            // "powerPurchase" but matches no case, such as "powerPurchase11".
            int power_id = 0;
            switch (ShopScreen.lastScreen)
            {
                case "powerPurchase1":
                FlurryScreenName = "Sugar Surge";
                power_id = 1;
                break;

                case "powerPurchase2":
                FlurryScreenName = "Scoop Power";
                power_id = 2;
                break;

                case "powerPurchase3":
                FlurryScreenName = "Swap Power";
                power_id = 3;
                break;

                case "powerPurchase4":
                FlurryScreenName = "Glacier Maker";
                power_id = 4;
                break;

                case "powerPurchase5":
                FlurryScreenName = "Rocket Power";
                power_id = 5;
                break;

                case "powerPurchase6":
                FlurryScreenName = "Plus Power";
                power_id = 6;
                break;

                case "powerPurchase7":
                FlurryScreenName = "Rainbow";
                power_id = 7;
                break;

                case "powerPurchase8":
                FlurryScreenName = "Bomb + Plus";
                power_id = 8;
                break;

                case "powerPurchase9":
                FlurryScreenName = "Rocket Pop";
                power_id = 9;
                break;

                case "powerPurchase10":
                FlurryScreenName = "Bomb + Stripe";
                power_id = 10;
                break;
            }

            if (power_id != 0)
            {
                // A power bundle bought during this visit suppresses the power dialog once. The
                // flag is consumed here, so the next visit behaves normally.
                var flag = true;
                if (UserProfile.instance.HasPurchasedPowerBundle)
                {
                    flag = false;
                    UserProfile.instance.HasPurchasedPowerBundle = false;
                }

                // Ids 7 to 10 open the PowerPurchase screen with its z set to -1300; ids 1 to 6
                // open PowerPurchase_Gameplay.
                if (power_id > 6)
                {
                    // Open The Power Purchase Dialog.
                    if (flag)
                    {
                        GameObject LifeScreen_Temp = StackManager.Instance.SpawnUIScreen("PowerPurchase", false, 0.5f, true);
                        if (LifeScreen_Temp != null)
                        {
                            LifeScreen_Temp.GetComponent<PowerPurchase>().Power_Id = power_id;
                            LifeScreen_Temp.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(LifeScreen_Temp.GetComponent<RectTransform>().anchoredPosition3D.x, LifeScreen_Temp.GetComponent<RectTransform>().anchoredPosition3D.y, -1300f);
                        }
                    }
                }
                else
                {
                    // Open The Power Purchase Dialog.
                    if (flag)
                    {
                        GameObject PowerPurchase_Temp = StackManager.Instance.SpawnUIScreen("PowerPurchase_Gameplay", false, 0.5f, true);
                        if (PowerPurchase_Temp != null)
                        {
                            PowerPurchase_Temp.GetComponent<PowerPurchase_Gameplay>().Power_Id = power_id;
                        }
                    }
                }
            }
        }
        else if (ShopScreen.lastScreen == "EpisodeScreen")
        {
            FlurryScreenName = "Episode";
        }
        else if (ShopScreen.lastScreen == "LifeScreen")
        {
            FlurryScreenName = "Life";
        }
        else
        {
            FlurryScreenName = ShopScreen.lastScreen;
        }

        if (GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay)
        {
            GamePlayUI.instance.isGamePaused = false;
        }
            
        // Elapsed whole seconds. For example, with an enable at 10.2 s, focus lost at 12.3 s
        // (stored as 13) and regained at 17.4 s (adds 18 - 13 = 5), the start becomes 15.2. A
        // disable at 25.0 s then gives ceil(9.8) = 10.
        spentTime = Mathf.Ceil(Time.realtimeSinceStartup - spentTime);
        if (spentTime < 0)
        {
            // With int arguments, Random.Range returns 3 to 6; a negative duration is replaced by
            // such a value.
            spentTime = UnityEngine.Random.Range(3, 7);
        }

        if (Constants.AWSSync)
        {
            // GetShopCountBeforePurchase is read here, before ResetShopCountOnPurchase below, so
            // the logged count is the one from before the reset.
            DataBaseManager.Instance.InsertUserShopDetails(FlurryScreenName, spentTime, clickedInApp, UserProfile.instance.GetShopCountBeforePurchase(), "Gems Shop With Offers");
            if (purchaseType == DataBaseManager.PurchaseType.Offer)
            {
                DataBaseManager.Instance.UpdateIndividualOfferTable(purchaseType, DataBaseManager.OfferPurchasedFrom.ShopScreen);
                DataBaseManager.Instance.UpdateAllUsersOfferTable(OfferController.Instance.GetOfferDynamoDbName(), purchaseType, DataBaseManager.OfferPurchasedFrom.ShopScreen);
            }
        }

        if (didPurchase)
        {
            UserProfile.instance.ResetShopCountOnPurchase();
        }
        // Cleared so the next opening does not inherit this visit's routing.
        ShopScreen.lastScreen = string.Empty;
    }

    /// <summary>
    /// Handles the Loading icon during Network Operations.
    /// </summary>
    void ShowLoading()
    { 
        if (LoadingScreen != null)
        {
            LoadingScreen.gameObject.SetActive(true);
        }
    }

    void OnApplicationFocus(bool isFocus)
    {
        // Adding the pause length to the start timestamp moves the start later, so time out of
        // focus drops out of the duration computed in OnDisable.
        if (isFocus)
        {
            spentTime = spentTime + (Mathf.Ceil(Time.realtimeSinceStartup) - pauseStartTime);
        }
        else
        {
            pauseStartTime = Mathf.Ceil(Time.realtimeSinceStartup);
        }
    }
    
    void FinishLoading()
    {
        if (LoadingScreen != null)
        {
            LoadingScreen.gameObject.SetActive(false);
        }
    }
    #endregion

    #region sKU Data SettingUP 

    /// <summary>
    /// Sets the Shop Data.
    /// </summary>
    void SetShopData()
    {
        // Fills the standard rows, reorders them for returning buyers, then adds any offer rows on
        // top.
        int idx = 0;
        foreach (Transform item in lstShopTransforms)
        {
            // Indexed directly in row order, so a shorter InAppData list throws
            // ArgumentOutOfRangeException.
            SkuData skudata = InAppDataManager.Instance.InAppData[idx];
     
            item.Find("Button/btn-buy").GetComponent<StoreSKU>().sku = skudata.sku;
            item.Find("Button/btn-buy").GetComponent<StoreSKU>().isConsumable = skudata.isconsumable == 1 ? true : false;

            // rewardtext must be an integer string, or int.Parse throws. With "##,#" and the
            // invariant culture, 1500 shows as "1,500", 50 as "50" and 0 as an empty string.
            item.Find("Text/Text").GetComponent<Text>().text = int.Parse(skudata.rewardtext).ToString("##,#", CultureInfo.InvariantCulture);

            item.Find("Button/btn-buy").Find("Text").GetComponent<Text>().text = skudata.price;
            idx++;
        }

        // Moving each row to first sibling in list order reverses the rows at the top of their
        // parent: rows A, B, C end as C, B, A.
        if (UserProfile.GetTotalInAppCount() >= 1)
        {
            foreach (Transform item in lstShopTransforms)
            {
                item.SetAsFirstSibling();
            }
        }

        if (OfferController.Instance.isOfferAvailable)
        {
            OfferTitlePanel.gameObject.SetActive(true);
            // English shows the title supplied by OfferController; every other locale shows the
            // localized "txtOfferTitle" text.
            if (LocaleManager.Instance.currentLocale.languageLocale == "EN")
            {
                OfferTitlePanel.Find("Offer-Title/Text").GetComponent<Text>().text = OfferController.Instance.GetOfferTitle();
             
            }
            else
            {
                OfferTitlePanel.Find("Offer-Title/Text").GetComponent<Text>().text = LocaleManager.Instance.GetTextFromID("txtOfferTitle");
               
            }

            // With "Both", OfferInAppSkus[1] is the gems SKU and [0] is the bundle. The bundle is
            // enabled second, and since each call moves its row to first sibling, the bundle ends
            // up topmost.
            if (OfferController.Instance.GetOfferType() == "Both")
            {
                EnableOfferCoin(OfferController.Instance.OfferInAppSkus[1]);
                EnableOfferBundle(OfferController.Instance.OfferInAppSkus[0]);
                
            }
            else if (OfferController.Instance.GetOfferType() == "Bundle")
            {
                EnableOfferBundle(OfferController.Instance.OfferInAppSkus[0]);
                
            }
            else
            {
                EnableOfferCoin(OfferController.Instance.OfferInAppSkus[0]);
                
            }
        }
    }
    string offerDescreptionBundle = string.Empty;
    /// <summary>
    /// Shows the gems offer row: the localized template gets the formatted amount in place of
    /// "###", and the buy button gets the price and SKU.
    /// </summary>
    private void EnableOfferCoin(string sku)
    {
        var skudata = InAppDataManager.Instance.GetSkuDataForKey(sku);
        Transform btnTransform = ShopContentRoot.Find("Content-Coin");
        string rewardText = int.Parse(skudata.rewardtext).ToString("##,#", CultureInfo.InvariantCulture);
        rewardText = LocaleManager.Instance.GetTextFromID("txt_gems_TB").Replace("###", rewardText);
        btnTransform.Find("Left/Text").GetComponent<Text>().text = rewardText;

        // Tag passed to FlurryForOfferPurchase; a price of "$4.99" yields "gems_4.99".
        offerDescreptionGems = "gems" + skudata.price;
        offerDescreptionGems = offerDescreptionGems.Replace('$', '_');

        btnTransform.Find("Right/btn-buy").Find("Text").GetComponent<Text>().text = skudata.price;
        btnTransform.Find("Right/btn-buy").GetComponent<StoreSKU>().sku = skudata.sku;
        btnTransform.Find("Right/btn-buy").GetComponent<StoreSKU>().isConsumable = skudata.isconsumable == 1 ? true : false;

        var rewardvalue = int.Parse(skudata.rewardtext);
        // Picks the icon by amount: 200 or more shows Image-Coin-1, 100 to 199 shows Image-Coin-2,
        // and anything lower shows Image-Coin-3. For example, 150 gives Image-Coin-2.
        if (rewardvalue >= 200)
        {
            btnTransform.Find("Right/Image-Coin-1").gameObject.SetActive(true);
        }
        else if (rewardvalue >= 100)
        {
            btnTransform.Find("Right/Image-Coin-2").gameObject.SetActive(true);
        }
        else
        {
            btnTransform.Find("Right/Image-Coin-3").gameObject.SetActive(true);
        }
        
        btnTransform.Find("Right/btn-buy/Image-offer/Text").GetComponent<Text>().text = OfferController.Instance.GemsOfferDiscount + "%";
        

        btnTransform.gameObject.SetActive(true);
        btnTransform.SetAsFirstSibling();
    }

    string offerDescreptionGems = string.Empty;
    private void EnableOfferBundle(string sku)
    {
        var skudata = InAppDataManager.Instance.GetSkuDataForKey(sku);
        Transform btnTransform = ShopContentRoot.Find("Content-Bundle");
        // Lists the bundle's power rewards, excluding "power-20", which is shown separately as
        // hours, and zero-valued entries.
        List<PurchaseRewards> lstRewards = skudata.purchaserewardsdata.FindAll(f => f.rewardtype != "power-20" && f.rewardvalue != 0);
        for (int i = 0; i < lstRewards.Count; i++)
        {
            // Every remaining reward type needs an icon with the same name in lstBundlePowers;
            // otherwise Find returns null and the next line throws.
            RectTransform rectPower = lstBundlePowers.Find(f => f.name == lstRewards[i].rewardtype);
            rectPower.Find("Text").GetComponent<Text>().text = lstRewards[i].rewardvalue.ToString();
            rectPower.gameObject.SetActive(true);
            // Icons are split by position: 0 to 2 go into Layout-1, 3 to 5 into Layout-2, and the
            // rest into Layout-3. Seven rewards therefore fill the layouts 3, 3 and 1.
            if (i <= 2)
            {
                rectPower.SetParent(btnTransform.Find("Left/Powers-Content/Layout-1"));
            }
            else if (i <= 5)
            {
                rectPower.SetParent(btnTransform.Find("Left/Powers-Content/Layout-2"));
            }
            else
            {
                rectPower.SetParent(btnTransform.Find("Left/Powers-Content/Layout-3"));
            }
        }

        // Tag passed to FlurryForOfferPurchase; "$9.99" yields "bundle_9.99".
        offerDescreptionBundle = "bundle" + skudata.price;
        offerDescreptionBundle = offerDescreptionBundle.Replace('$', '_');

        btnTransform.Find("Right/btn-buy").Find("Text").GetComponent<Text>().text = skudata.price;
        btnTransform.Find("Right/btn-buy").GetComponent<StoreSKU>().sku = skudata.sku;
        btnTransform.Find("Right/btn-buy").GetComponent<StoreSKU>().isConsumable = skudata.isconsumable == 1 ? true : false;

        // The bundle must contain a "power-20" entry, or Find returns null and reading rewardvalue
        // throws.
        var hourReward = skudata.purchaserewardsdata.Find(f => f.rewardtype == "power-20").rewardvalue;
        var v = skudata.price;
        // Drops the first character, taken to be a one-character currency symbol, before the price
        // is parsed.
        v = v.Remove(0, 1);
        var price = v.TryParseFloat();
        // Price tiers: above 19.99 shows Image-Bundle-1, above 4.99 shows Image-Bundle-2, and 0.99
        // or more shows Image-Bundle-3. For example, "$24.99" gives tier 1 and "$0.99" gives tier
        // 3; below 0.99 no hours badge is shown.
        if (price > 19.99f)
        {
            btnTransform.Find("Right/Image-Bundle-1").gameObject.SetActive(true);
            btnTransform.Find("Right/Image-Bundle-1/Text").GetComponent<Text>().text = hourReward + "h";
        }
        else if (price > 4.99f)
        {
            btnTransform.Find("Right/Image-Bundle-2").gameObject.SetActive(true);
            btnTransform.Find("Right/Image-Bundle-2/Text").GetComponent<Text>().text = hourReward + "h";
        }
        else if (price >= 0.99f)
        {
            btnTransform.Find("Right/Image-Bundle-3").gameObject.SetActive(true);
            btnTransform.Find("Right/Image-Bundle-3/Text").GetComponent<Text>().text = hourReward + "h";
        }

        btnTransform.Find("Right/btn-buy/Image-offer/Text").GetComponent<Text>().text = OfferController.Instance.OfferDiscount + "%";
       
        btnTransform.gameObject.SetActive(true);
        btnTransform.SetAsFirstSibling();
    }
    #endregion

    #region OnPurchase
    /// <summary>
    /// Handles OnPurchase Event when a user clicks on the Product To Be Purchased.
    /// </summary>
    /// <param name="btn"></param>
    public void OnPurchaseButtonPressed(Button btn) // called in button onclick event
    {
        if (InputController.canInput)
        {
            // Input stays blocked with no timeout. It is restored by OnPurchaseCompletedEvent, or
            // by the else branch in OnPurchase when the button has no StoreSKU.
            InputController.Instance.DisableInput();
            UIAudioController.Instance.OnButtonTap(btn.transform, ButtonTypes.green_button_type_2);
            // The string form of StartCoroutine passes the single Button argument through to
            // OnPurchase.
            StartCoroutine("OnPurchase", btn);
        }
    }

    private IEnumerator OnPurchase(Button btn)
    {
        yield return new WaitForSeconds(0.4f);
        if (!UserProfile.instance.isInternetAvailable())
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            StackManager.Instance.ShowMessage("txt_error", "msg_internet");
        }
        else if (btn.transform.GetComponent<StoreSKU>() != null)
        {
            string ProductID = btn.transform.GetComponent<StoreSKU>().sku;

            SkuData skudata = InAppDataManager.Instance.GetSkuDataForKey(ProductID);
            
            if (skudata != null)
            {
                // A separator is added only when the existing text is longer than one character,
                // so the first description is stored without a leading ';'.
                clickedInApp = clickedInApp + (clickedInApp.Length > 1 ? ";" : string.Empty) + skudata.inappdescription;
            } 

            // Chooses the tracking call by description text: "Bundle Offer" and "Gems Offer" use
            // the offer tags built when the rows were enabled, and all others use the plain gems
            // call. The false argument marks an attempt; OnPurchaseCompletedEvent repeats the call
            // with true.
            if (skudata.inappdescription.Contains("Bundle Offer"))
            {
                UserProfile.instance.FlurryForOfferPurchase(offerDescreptionBundle, false);
            }
            else if (skudata.inappdescription.Contains("Gems Offer"))
            {
                UserProfile.instance.FlurryForOfferPurchase(offerDescreptionGems, false);
            }
            else
            {
                UserProfile.instance.FlurryForGemsPurchase(skudata.inappdescription, false);
            }
            // The result comes back asynchronously through OnPurchaseCompleted, which triggers
            // OnPurchaseCompletedEvent.
            InAppDataManager.Instance.PurchaseProduct(ProductID);
        }
        else
        {
            // A button without a StoreSKU starts no purchase, so input is restored here.
            InputController.Instance.EnableInput();
        }

    }

    /// <summary>
    /// Returns 8 for any origin not listed, including Rescue-Ad and powerPurchase7 to
    /// powerPurchase10.
    /// </summary>
    private int FlurryInappreasonId()
    {
        int reasonId = 8;
        switch (ShopScreen.lastScreen)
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

    /// <summary>
    /// Rebuilds checoutRect from the current visibleRect width and the saved vertical bounds.
    /// Outside LandscapeLeft, the band is shrunk by 200 units at each edge: yMin -500 and yMax 500
    /// become -300 and 300. The shine overlap is then recomputed.
    /// </summary>
    public void OnChangeOrientation()
    {
        
        if (OrientationDetector.Instance.currentOrientation==ScreenOrientation.LandscapeLeft)
        {
            checoutRect = visibleRect.rect;

            checoutRect.yMin = ymin_origin;
            checoutRect.yMax = ymax_origin;
            OnScrollvalueChange(Vector2.zero);
        }
        else
        {
            checoutRect = visibleRect.rect;

            checoutRect.yMin = ymin_origin;
            checoutRect.yMax = ymax_origin;
            checoutRect.yMin += 200f;
            checoutRect.yMax -= 200f;
            OnScrollvalueChange(Vector2.zero);
        }
            
    }

    private void OnPurchaseCompletedEvent(string ProductId,bool didSucceded)
    {
        // Input is re-enabled whatever the result, ending the block set in
        // OnPurchaseButtonPressed.
        InputController.Instance.EnableInput();
        if (didSucceded)
        {
            didPurchase = true;
            // Must run before the offer table updates below, because they read the purchaseType it
            // sets.
            CheckInAppPurchaseStatus(ProductId);
            if (ProductId.Contains("spuseroffer"))
            {
                DataBaseManager.Instance.UpdateIndividualOfferTable(purchaseType, DataBaseManager.OfferPurchasedFrom.ShopScreen);
                DataBaseManager.Instance.UpdateAllUsersOfferTable(OfferController.Instance.GetOfferDynamoDbName(), purchaseType, DataBaseManager.OfferPurchasedFrom.ShopScreen);
                // A bundle bought during gameplay sets HasPurchasedPowerBundle so OnDisable skips
                // the power dialog. Outside gameplay, the flag is set only while BoostScreen is
                // active, and that screen reloads its power data.
                if (ProductId.Contains("bundle"))
                {
                    if (GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay)
                    {
                        UserProfile.instance.HasPurchasedPowerBundle = true;
                    }
                    else
                    {
                        var boostSceen = GameObject.Find("BoostScreen");
                        if (boostSceen != null && boostSceen.activeInHierarchy)
                        {
                            UserProfile.instance.HasPurchasedPowerBundle = true;
                            boostSceen.GetComponent<BoostScreen>().GetPowerData();
                        }
                    }
                }
            }

            var skudata = InAppDataManager.Instance.GetSkuDataForKey(ProductId);
            if (skudata.inappdescription.Contains("Bundle Offer"))
            {
                UserProfile.instance.FlurryForOfferPurchase(offerDescreptionBundle,true);
            }
            else if (skudata.inappdescription.Contains("Gems Offer"))
            {
                UserProfile.instance.FlurryForOfferPurchase(offerDescreptionGems,true);
            }
            else
            {
                UserProfile.instance.FlurryForGemsPurchase(skudata.inappdescription,true);
            }
            
        }
        else if (StackManager.Instance.PeekScreen() != null &&
                                StackManager.Instance.PeekScreen().name == transform.name)
        {
            StackManager.Instance.ShowMessage("txt_note", "txt_inapp_fail");
        }
    }
    #endregion

    /// <summary>
    /// Any SKU containing "gems" counts as Gems; every other SKU counts as Bundle.
    /// </summary>
    private void CheckInAppPurchaseStatus(string sku)
    {
        if (sku.Contains("gems"))
        {
            purchaseType = DataBaseManager.PurchaseType.Gems;
        }
        else
        {
            purchaseType = DataBaseManager.PurchaseType.Bundle;
        }
    }

}
