/*
 * Runs the limited-offer purchase screen. Start counts the visit and picks an offer SKU,
 * coin-flipping between two when the offer type is "Both". It then fills either the bundle or the
 * gems panel from that SKU's data and sets the title. The buy button blocks input and, after a
 * short delay and an internet check, starts a purchase; InAppDataManager reports back through
 * OnPurchaseCompleted, where a successful offer purchase sets purchaseType and updates the offer
 * tables. OnDisable measures time spent on the screen and sends shop and offer statistics.
 * lastScreen must be set before Start, because it decides offerScreenType, and offerScreenType
 * decides which of these database calls happen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Globalization;
using LannoLin.Controllers;
public class OfferScreen : MonoBehaviour {

	/// <summary>
	/// Its parent holds the shared "Sale-Container" and "btn-buy" children that SetShopData fills.
	/// </summary>
	public Transform BundleContent;
	public Transform CoinsContent;

	/// <summary>
	/// Name of the screen that opened this one. Only substring checks ("LevelFail",
	/// "ShopScreen_Coin", "Episode", "ShopScreen") are made on it.
	/// </summary>
	[HideInInspector]
	public string lastScreen = string.Empty;

	/// <summary>
	/// Holds a start timestamp until OnDisable turns it into whole seconds spent on screen.
	/// </summary>
	float spentTime;
    /// <summary>
    /// Keeps its default value until a successful offer purchase sets it through
    /// CheckInAppPurchaseStatus.
    /// </summary>
    DataBaseManager.PurchaseType purchaseType;
	string offerDescreption=string.Empty;

	/// <summary>
	/// Empty until a purchase starts or completes; OnDisable treats a length over 1 as a purchase.
	/// </summary>
	string clickedInApp = string.Empty;
	/// <summary>
	/// Overwritten in SetShopData from lastScreen.
	/// </summary>
	DataBaseManager.OfferPurchasedFrom offerScreenType = DataBaseManager.OfferPurchasedFrom.OfferPopup;

	void Start()
	{
		UserProfile.instance.DisplaySessioncount++;
		SetShopData ();
		// Runs after SetShopData and restarts the timer, replacing the timestamp taken in
		// OnEnable.
		DatabaseUpdate ();
		if (txtTitle != null) {
			// Only the "EN" locale shows OfferController's title; every other locale uses the
			// localized "txtOfferTitle" text.
			if (LocaleManager.Instance.currentLocale.languageLocale == "EN") {
				txtTitle.text = OfferController.Instance.GetOfferTitle ();
			} else {
				txtTitle.text = LocaleManager.Instance.GetTextFromID ("txtOfferTitle");
			}
		}

		FlurryController.Instance.LogFlurryScreen ("Limited_Offer_Screen", false, true, "Flurry;GoogleAnalytics;Firebase");
	}

    #region Button press Events
    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if(InputController.canInput)
        {
            // The 1s input block keeps repeated taps from closing more than once.
            InputController.Instance.DisableInputForDelay(1f);
            UIAudioController.Instance.OnButtonTap(clickedButton.transform, ButtonTypes.close_button, true);
            OnClose();
        }
    }

    void OnClose()
    {
        StackManager.Instance.OnBackButtonPressed(true);
    }
    #endregion

    #region Subscribing Events
    public Text txtTitle;
    void OnEnable()
	{
		InAppDataManager.OnPurchaseCompleted += OnPurchaseCompletedEvent;
		OfferController.OnOfferCompleted += OfferController_OnOfferCompleted;
		// OnEnable runs before Start, so DatabaseUpdate later overwrites this timestamp.
		spentTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Input is blocked for 1s in every case, but only a screen opened from "LevelFail" destroys
	/// itself.
	/// </summary>
	void OfferController_OnOfferCompleted ()
	{
		InputController.Instance.DisableInputForDelay(1f);
		if(!lastScreen.Contains("LevelFail")) return;
            GameObject.Destroy(gameObject);
	}

    /// <summary>
    /// event called on Offer screen disable 
    /// Update the shop count data
    /// Send WebServices dataBaseUpdate
    /// </summary>
    void OnDisable()
	{
		// Needs a parent. When the parent is "LevelFail" its FacebookContainer is shown again.
		if (transform.parent.name == "LevelFail") {
			transform.parent.Find ("LevelFailed-Content/FacebookContainer").gameObject.SetActive (true);
		}
		InAppDataManager.OnPurchaseCompleted -= OnPurchaseCompletedEvent;
		OfferController.OnOfferCompleted -= OfferController_OnOfferCompleted;
		// Rounds up to whole seconds: enabled at 12.3s and disabled at 20.1s gives Ceil(7.8) = 8.
		spentTime = Mathf.Ceil (Time.realtimeSinceStartup - spentTime);
       
		if (spentTime < 0)
			spentTime = Random.Range(3, 7);

		if (Constants.AWSSync) {
            // Only screens opened as an OfferPopup log shop details, and only when
            // Constants.AWSSync is set.
            if (offerScreenType == DataBaseManager.OfferPurchasedFrom.OfferPopup) {
				DataBaseManager.Instance.InsertUserShopDetails(lastScreen, spentTime, clickedInApp, UserProfile.instance.GetShopCountBeforePurchase(), offerScreenType.ToString());
			}
			if(clickedInApp.Length>1){
				UserProfile.instance.ResetShopCountOnPurchase();
			}
		}

        // Bundle purchases opened from anywhere but the level-fail banner update both offer tables
        // again on close.
        if (purchaseType == DataBaseManager.PurchaseType.Bundle && offerScreenType != DataBaseManager.OfferPurchasedFrom.LevelFailBanner)
        {
            DataBaseManager.Instance.UpdateIndividualOfferTable(purchaseType, offerScreenType, isPopupClicked);
            DataBaseManager.Instance.UpdateAllUsersOfferTable(OfferController.Instance.GetOfferDynamoDbName(), purchaseType, offerScreenType, isPopupClicked);
        }
	}

    /// <summary>
    /// Called while shop loads to update shop count 
    /// while exit will updates data base
    /// </summary>
    void DatabaseUpdate()
	{
		UserProfile.instance.UpdateShopOpenCount ();
		spentTime = Time.realtimeSinceStartup;
	}
    #endregion

    /// <summary>
    /// Not changed within this class; it is passed as-is to both offer table updates.
    /// </summary>
    [HideInInspector]
    public bool isPopupClicked = false;
	#region Bundle Data
	/// <summary>
	/// Sets up OfferScreen UI datas 
	/// At random generates New Type of Offer
	/// </summary>
	void SetShopData()
	{
		// Hides both panels so that only the one matching the chosen SKU is shown.
		BundleContent.gameObject.SetActive (false);
		CoinsContent.gameObject.SetActive (false);
		
        int randomInt = 0;
        string sku = string.Empty;
        // Random.Range(1, 101) gives 1 to 100. Values 51 to 100 pick index 0 and 1 to 50 pick
        // index 1, an even split; "Both" needs two SKUs, and any other type always uses index 0.
        if (OfferController.Instance.GetOfferType() == "Both") {
			randomInt = 0;
			randomInt = Random.Range(1, 101);
			if (randomInt > 50) {
				sku = OfferController.Instance.OfferInAppSkus[0];
			}
			else {
				sku = OfferController.Instance.OfferInAppSkus[1];
			}
		}
		else {
			sku = OfferController.Instance.OfferInAppSkus[0];
		}

		// Also bumps the popup show count when the screen came from an episode or shop screen.
		SetOfferScreenType ();
		// Find returns null when no entry matches, and the code below reads skuData with no check.
		SkuData skuData = InAppDataManager.Instance.InAppData.Find(f => f.sku == sku);

		if (sku.Contains("bundle"))
		{
			BundleContent.gameObject.SetActive(true);
			BundleContent.parent.Find("Sale-Container/Image-sale-tag/Text-offer").GetComponent<Text>().text = OfferController.Instance.OfferDiscount + "%";
			// Formats with comma grouping: a rewardtext of "12500" becomes "12,500", which
			// replaces "###" in the localized gems text.
			string gemText = int.Parse(skuData.rewardtext).ToString("##,#", CultureInfo.InvariantCulture);
			gemText = LocaleManager.Instance.GetTextFromID("txt_gems_TB").Replace("###", gemText);
			// Counts real power-ups only: coin, gems, the "power-20" life reward and zero-value
			// rewards are left out.
			List<PurchaseRewards> powerUps = skuData.purchaserewardsdata.FindAll(f => f.rewardtype != "coin" && f.rewardtype != "gems" && f.rewardtype != "power-20" && f.rewardvalue != 0);
			// Eight or more power-ups read as "all powers". If the first one's value is above 1 it
			// is shown as a multiplier, so 3 gives "X3"; fewer power-ups show their count instead.
			if (powerUps.Count >= 8)
			{
				if (powerUps[0].rewardvalue > 1)
				{
					gemText = gemText + " + " + LocaleManager.Instance.GetTextFromID("txtAllXPower").Replace("###", "X" + powerUps[0].rewardvalue);
				}
				else {
					gemText = gemText + " + " + LocaleManager.Instance.GetTextFromID("txtAllPowers");
				}
			}
			else {
				gemText = gemText + " + " + LocaleManager.Instance.GetTextFromID("txtPowers").Replace("###", "" + powerUps.Count);
			}
			int lifeRewardValue = 0;
			// The result of Find is used directly, so a bundle SKU must include a "power-20"
			// reward. A value of 1 gives the singular text, larger values the plural with the
			// number, and 0 adds nothing.
			lifeRewardValue = skuData.purchaserewardsdata.Find(f => f.rewardtype == "power-20").rewardvalue;
			if (lifeRewardValue  == 1)
			{
				gemText = gemText + " + " + LocaleManager.Instance.GetTextFromID("txt1HrLife");
			}
			else if (lifeRewardValue > 1)
			{
				gemText = gemText + " + " + LocaleManager.Instance.GetTextFromID("txtHrsLife").Replace("###", "" + lifeRewardValue);
			}
			BundleContent.Find("Text").GetComponent<Text>().text = gemText;
			
			List<PurchaseRewards> rewards = skuData.purchaserewardsdata;
			Transform weeklySale2 = BundleContent.Find("weekly_sale_animation");
			// Reward types that match a child's name under the animation are shown; "power-20"
			// shows its hours instead, so 24 reads "24h". Types with no matching child are
			// skipped.
			foreach (PurchaseRewards dd in rewards)
			{
				string name = dd.rewardtype;
				if (weeklySale2.Find(name) != null)
				{
					if (name == "power-20")
					{
						weeklySale2.Find(name).GetChild(0).GetComponent<Text>().text = dd.rewardvalue + "h";
					}
					else {
						weeklySale2.Find(name).GetComponent<Image>().enabled = true;
					}
				}
			}
			// A price of "$4.99" gives "bundle$4.99" and then "bundle_4.99".
			offerDescreption = "bundle" + skuData.price;
			offerDescreption = offerDescreption.Replace('$', '_');//andriod error
			BundleContent.parent.Find("btn-buy/Text").GetComponent<Text>().text = skuData.price;
			// The buy button's StoreSKU carries the SKU that OnPurchase reads back when the button
			// is pressed.
			BundleContent.parent.Find("btn-buy").GetComponent<StoreSKU>().sku = skuData.sku;
			BundleContent.parent.Find("btn-buy").GetComponent<StoreSKU>().isConsumable = skuData.isconsumable == 1 ? true : false;
			BundleContent.parent.Find("btn-buy/previous-discount/txt-prevoius-discount").GetComponent<Text>().text = "" + skuData.actualprice;
		}
		else
		{
			// The gems panel reads its discount from GemsOfferDiscount rather than OfferDiscount.
			CoinsContent.gameObject.SetActive(true);
			CoinsContent.parent.Find("Sale-Container/Image-sale-tag/Text-offer").GetComponent<Text>().text = OfferController.Instance.GemsOfferDiscount + "%";
			string gemText = int.Parse(skuData.rewardtext).ToString("##,#", CultureInfo.InvariantCulture);
			gemText = LocaleManager.Instance.GetTextFromID("txt_gems_TB").Replace("###", gemText);
			CoinsContent.Find("Text").GetComponent<Text>().text = gemText;
			offerDescreption = "gems" + skuData.price;
			offerDescreption = offerDescreption.Replace('$', '_');//andriod error
			CoinsContent.parent.Find("btn-buy/Text").GetComponent<Text>().text = skuData.price;
			CoinsContent.parent.Find("btn-buy").GetComponent<StoreSKU>().sku = skuData.sku;
			CoinsContent.parent.Find("btn-buy").GetComponent<StoreSKU>().isConsumable = skuData.isconsumable == 1 ? true : false;
			CoinsContent.parent.Find("btn-buy/previous-discount/txt-prevoius-discount").GetComponent<Text>().text = "" + skuData.actualprice;
		}
	}

    /// <summary>
    /// Set Type of Offer screen from Which screen 
    /// ShopScreen Coins,Level Fail ,Offer Popup!
    /// </summary>
    void SetOfferScreenType()
    {
        // "ShopScreen_Coin" is checked before the plain "ShopScreen" test because it also contains
        // that text. Any other name, an empty one included, counts as the level-fail banner.
        if (lastScreen.Contains("ShopScreen_Coin"))
        {
            offerScreenType = DataBaseManager.OfferPurchasedFrom.ShopScreenCoins;
        }
        else if ((lastScreen.Contains("Episode") || lastScreen.Contains("ShopScreen")))
        {
            offerScreenType = DataBaseManager.OfferPurchasedFrom.OfferPopup;
            OfferController.Instance.UpdatePopupShowCount();
        }
        else
        {
            offerScreenType = DataBaseManager.OfferPurchasedFrom.LevelFailBanner;
        }
    }
	#endregion

	#region Bundle Purchase Events
	public void OnBuyButtonPressed (Transform clicked)
	{
		if(InputController.canInput)
        {
            // Input stays off until OnPurchase finds no internet or a purchase result arrives.
            InputController.Instance.DisableInput();
            UIAudioController.Instance.OnButtonTap(clicked.transform, ButtonTypes.green_button_type_2, true);
            StartCoroutine("OnPurchase", clicked);
            if (lastScreen.Contains("LevelFail"))
                FlurryController.Instance.LogFlurryScreen ("Visit_From_Level_Fail", true, false, "Flurry;GoogleAnalytics;Firebase");
        }
	}

	IEnumerator OnPurchase (Transform btn)
	{
		yield return new WaitForSeconds (0.4f);
        if (!UserProfile.instance.isInternetAvailable())
        {
            InputController.Instance.EnableInput();
            StackManager.Instance.ShowMessage("txt_error", "msg_internet", false);
        }
        else
        {
            // Only starts the purchase. Its result comes later through OnPurchaseCompletedEvent.
            InAppDataManager.Instance.PurchaseProduct(btn.GetComponent<StoreSKU>().sku);
            SkuData data = InAppDataManager.Instance.GetSkuDataForKey(btn.GetComponent<StoreSKU>().sku);
            if (data != null)
            {
                clickedInApp = data.inappdescription;
            }
            data = null;

            // The same call is made with true after a successful completion.
            UserProfile.instance.FlurryForOfferPurchase(offerDescreption, false);
        }
	}

	void OnPurchaseCompletedEvent (string ProductId, bool didSucceded)
	{
		// Input comes back on for any result, success or failure.
		InputController.Instance.EnableInput();
		if (didSucceded) {
			// Only product IDs containing "spuseroffer" are handled; other successful purchases do
			// nothing here apart from re-enabling input.
			if (ProductId != string.Empty && ProductId.Contains("spuseroffer")) {
                SkuData data = InAppDataManager.Instance.GetSkuDataForKey(ProductId);
                PlayerPrefs.SetInt("PurchaseStatus", 1);
				if (data != null) {
					clickedInApp = data.inappdescription;
				}
				// Sets purchaseType before the table updates below read it.
				CheckInAppPurchaseStatus (ProductId);
                if (offerScreenType == DataBaseManager.OfferPurchasedFrom.OfferPopup)
                {
                    // Only a screen opened as an OfferPopup closes itself after the purchase.
                    StackManager.Instance.OnBackButtonPressed(true);
                }
				DataBaseManager.Instance.UpdateIndividualOfferTable (purchaseType, offerScreenType, isPopupClicked);
                DataBaseManager.Instance.UpdateAllUsersOfferTable(OfferController.Instance.GetOfferDynamoDbName(), purchaseType, offerScreenType, isPopupClicked); 
                UserProfile.instance.FlurryForOfferPurchase (offerDescreption, true);
			}
		}
		else {
			StackManager.Instance.ShowMessage("txt_note", "txt_inapp_fail", false);
		}
	}

    /// <summary>
    /// Check Reward condition to updatedb
    /// </summary>
    /// <param name="sku"></param>
    void CheckInAppPurchaseStatus(string sku)
    {
        // Any SKU without "gems" in it counts as a bundle.
        if (sku.Contains("gems"))
        {
            purchaseType = DataBaseManager.PurchaseType.Gems;
        }
        else
        {
            purchaseType = DataBaseManager.PurchaseType.Bundle;
        }
    }
	#endregion
}
