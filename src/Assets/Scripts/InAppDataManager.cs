/*
 * Loads in-app product and gold offer definitions from bundled XML resources into SkuData and
 * GoldData lists, connects to the billing client, and drives each purchase from the store request
 * through server verification to crediting the player. PurchaseProduct stores the SKU in pId and
 * resets the per-purchase flags. The purchase-finished callback then posts the receipt for
 * verification, or for non-live users goes straight to purchaseResult. purchaseResult is latched
 * by responceState, so the first of the server reply, the AWS gold fetch or a timeout coroutine
 * decides the outcome. Products the store reports as owned are queued on billing connect, replayed
 * through CompletePendingTransaction and consumed one SKU at a time.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using DG.Tweening;
using System.Globalization;



public class InAppDataManager : Singleton<InAppDataManager> {

	/// <summary>
	/// Raised with the SKU and false when purchaseResult handles a failed purchase, and with true
	/// through CallPurchaseCompleteEvent.
	/// </summary>
	public static event Action<string , bool> OnPurchaseCompleted;


    /// <summary>
    /// Parsed once by InitInAppXML and kept, so later calls to GetInAppData reuse the same
    /// document.
    /// </summary>
    public XDocument xDoc_InAppData;
    /// <summary>
    /// Filled once from the XML; OnBillingConnectFinishedAction then overwrites price, currency and
    /// micros in place with the values the store reports.
    /// </summary>
    public List<SkuData> InAppData = new List<SkuData>();
    public List<GoldData> GoldsData = new List<GoldData>();
    /// <summary>
    /// Set to the number of products the billing client listed after a successful first connect.
    /// </summary>
    [HideInInspector]
    public int ProductListReceived;
    /// <summary>
    /// Built from InAppData by InitInAppProducts, with each SKU added only once.
    /// </summary>
    [HideInInspector]
    public List<string> InAppSKUs = new List<string>();
    /// <summary>
    /// Holds the store order id for live purchases, otherwise an id built from the short unique id
    /// and the total in-app count.
    /// </summary>
    [HideInInspector]
    public string OrderReceiptId = string.Empty;
    /// <summary>
    /// Replaced by "Unknown" in Awake and later by the currency of the last product matched on
    /// billing connect; it is sent with each verification request.
    /// </summary>
    [HideInInspector]
    public string CurrancyCode = "USD";
    /// <summary>
    /// Latch for the purchase in flight: purchaseResult acts only while this is false and sets it
    /// to true, so timeouts and late replies are ignored until PurchaseProduct, VerifyPurchases or
    /// CompletePendingTransaction reset it.
    /// </summary>
    private bool responceState;
    /// <summary>
    /// SKU of the purchase in flight; purchaseResult looks it up in InAppData to credit the player,
    /// and skips crediting while it is empty.
    /// </summary>
    private string pId = string.Empty;
    [HideInInspector]
    public float UsdAmount = 0f;
    [HideInInspector]
    public bool isVerifiedInApp = false;
    [HideInInspector]
    public bool CalledFromAwake = false;
    /// <summary>
    /// True only from PurchaseProduct until the next purchase-finished callback; a callback that
    /// arrives while it is false is handled only when ErrorCode is "7".
    /// </summary>
    bool CalledFromPurchase = false;
    [HideInInspector]
    public string PurchaseReceipt = string.Empty;
    [HideInInspector]
    public string Signature = string.Empty;
    private static string _samsungGroupId = "YOUR_SAMSUNG_GROUP_ID";
    /// <summary>
    /// SKUs the store reports as owned, waiting to be credited by CompletePendingTransaction, which
    /// clears the list.
    /// </summary>
    private List<string> lstPendingPurchaseData = new List<string>();
    /// <summary>
    /// SKUs waiting to be consumed; only the head is sent to Consume, and
    /// ActionProductConsumedAction removes it and sends the next.
    /// </summary>
    private List<string> lstPendingPurchaseConsume = new List<string>();
    /// <summary>
    /// Empty in normal flow; "7" or "8" is set by OnPurchaseFlowFinishedAction to choose which
    /// branch the next billing connect runs, and the connect handler clears it again.
    /// </summary>
    private string ErrorCode = string.Empty;
    /// <summary>
    /// Holds the currency code taken from the store products; getLanguageFromCurrancyCode maps it
    /// to a language code.
    /// </summary>
    private string DetectedCountry;
    public static string SamsungGroupId
    {
        get { return _samsungGroupId; }
    }


    /// <summary>
    /// The connect handler is attached here and again on the error paths, because it detaches
    /// itself after each successful connect.
    /// </summary>
    private void Awake()
    {
        CalledFromAwake = true;
        CurrancyCode = "Unknown";
        UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
    }

    // Use this for initialization
    void OnEnable()
    {
        UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
        AndroidInAppPurchaseManager.ActionProductConsumed += ActionProductConsumedAction;
        AndroidInAppPurchaseManager.ActionProductPurchased += ActionProductPurchasedAction;
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += ActionRetrieveProducsFinishedAction;

        // GetInAppData must run before InitInAppProducts, since the SKU list and the later billing
        // connect read InAppData.
        GetInAppData();
        InitInAppProducts();
        GetGoldData();
    }

    private void OnDisable()
    {
        UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;
        AndroidInAppPurchaseManager.ActionProductConsumed -= ActionProductConsumedAction;
    }


    /// <summary>
    /// Copies each SKU from InAppData into InAppSKUs, then starts the billing connection 0.3
    /// seconds later. Invoke finds InitSkus by its name, so renaming that method stops the
    /// connection from starting without any compile error.
    /// </summary>
    public void InitInAppProducts()
    {
        if (InAppData != null || InAppData.Count >= 1)
        {
            foreach (SkuData skudata in InAppData)
            {
                if (!InAppSKUs.Contains(skudata.sku))
                {
                    InAppSKUs.Add(skudata.sku);
                }
            }
        }
        Invoke("InitSkus", 0.3f);
    }

    /// <summary>
    /// The outcome arrives in OnBillingConnectFinishedAction while that handler is subscribed.
    /// </summary>
    private void InitSkus()
    {
        UM_InAppPurchaseManager.Client.Connect();
    }

    /// <summary>
    /// Parses the resource only when no document is held yet, so repeated calls cost nothing.
    /// </summary>
    public void InitInAppXML()
    {
        if (xDoc_InAppData == null)
        {
            xDoc_InAppData = XMLParser.ParseXML(@"DataFiles/InAppData", XMLParser.FileLocation.ApplicationResource, false);
        }
    }


    /// <summary>
    /// Parses the gold resource on every call but fills GoldsData only when it is empty; offers for
    /// which GetGoldOfferData returns null are skipped. The Contains check compares references, as
    /// GoldData defines no equality, so every newly built entry is added.
    /// </summary>
    public void GetGoldData()
    {
        XDocument xDoc_GoldData = XMLParser.ParseXML(@"DataFiles/GoldsData", XMLParser.FileLocation.ApplicationResource, false);

        int i = 0;

        if (GoldsData == null || GoldsData.Count <= 0)
        {


            List<XElement> skudetails = xDoc_GoldData.Descendants("skudetail").ToList();
            foreach (XElement skudetail in skudetails)
            {
                GoldData go = GetGoldOfferData(skudetail);
                if (go != null)
                {
                    if (!GoldsData.Contains(go))
                    {
                        GoldsData.Add(go);
                    }
                    i++;
                }
            }
        }

    }


    /// <summary>
    /// Builds one GoldData from a skudetail element. A missing attribute leaves the cast as null
    /// and reading Value then throws NullReferenceException. int.TryParse writes 0 on failure, so
    /// an unreadable id or discount becomes 0 rather than the initial value. The actualprice
    /// attribute is prefixed with a dollar sign, so "4.99" becomes "$4.99". Each reward child
    /// becomes one PurchaseRewards; the Contains check compares references, so repeated rewards are
    /// all kept.
    /// </summary>
    private GoldData GetGoldOfferData(XElement golddetail)
    {
        if (golddetail != null)
        {
            string sku = ((XAttribute)golddetail.Attribute("sku")).Value;
            string price = ((XAttribute)golddetail.Attribute("price")).Value;
            int id = 1;
            int.TryParse(((XAttribute)golddetail.Attribute("id")).Value, out id);
            string rewardtext = ((XAttribute)golddetail.Attribute("rewardtext")).Value;
            string inappdescription = ((XAttribute)golddetail.Attribute("description")).Value;
            string actualprice = "$" + ((XAttribute)golddetail.Attribute("actualprice")).Value;
            List<PurchaseRewards> purchaserewardsdata = new List<PurchaseRewards>();
            int discount = 0;
            int.TryParse(((XAttribute)golddetail.Attribute("discount")).Value, out discount);
            if (golddetail.HasElements)
            {
                List<XElement> rewards = golddetail.Elements("reward").ToList();
                foreach (XElement reward in rewards)
                {
                    string rewardtype = ((XAttribute)reward.Attribute("rewardtype")).Value;
                    int rewardvalue = 0;
                    int.TryParse(((XAttribute)reward.Attribute("reward")).Value, out rewardvalue);

                    PurchaseRewards pr = new PurchaseRewards(rewardtype, rewardvalue);
                    if (!purchaserewardsdata.Contains(pr))
                    {
                        purchaserewardsdata.Add(pr);
                    }
                }
            }

            GoldData gd = new GoldData(sku, price, id, rewardtext, inappdescription, purchaserewardsdata, discount, actualprice);
            return gd;
        }


        return null;
    }
    /// <summary>
    /// Fills InAppData only while it is empty, so a second OnEnable keeps the store prices written
    /// on billing connect instead of reloading the XML values.
    /// </summary>
    public void GetInAppData()
    {
        InitInAppXML();

        int i = 0;

        if (InAppData == null || InAppData.Count <= 0)
        {


            List<XElement> skudetails = xDoc_InAppData.Descendants("skudetail").ToList();
            foreach (XElement skudetail in skudetails)
            {
                SkuData sd = GetSKUOfferData(skudetail);
                if (!InAppData.Contains(sd))
                {
                    InAppData.Add(sd);
                }
                i++;
            }
        }
    }

    /// <summary>
    /// Like GetGoldOfferData, but also reads baseprice, currancyCode and iscosumable. baseprice
    /// goes through float.Parse, which uses the current culture and throws FormatException on text
    /// it cannot read. priceamountmicros starts as that parsed number and is later replaced by the
    /// store's PriceAmountMicros. An unreadable iscosumable or id becomes 0.
    /// </summary>
    private SkuData GetSKUOfferData(XElement skudetail)
    {
        if (skudetail != null)
        {
            string sku = ((XAttribute)skudetail.Attribute("sku")).Value;
            string price = ((XAttribute)skudetail.Attribute("price")).Value;
            string baseprice = ((XAttribute)skudetail.Attribute("baseprice")).Value;
            string currancycode = ((XAttribute)skudetail.Attribute("currancyCode")).Value;
            float priceamountmicros = float.Parse(baseprice);
            int isconsumable = 1;
            int id = 1;
            int.TryParse(((XAttribute)skudetail.Attribute("iscosumable")).Value, out isconsumable);
            int.TryParse(((XAttribute)skudetail.Attribute("id")).Value, out id);
            string rewardtext = ((XAttribute)skudetail.Attribute("rewardtext")).Value;
            string inappdescription = ((XAttribute)skudetail.Attribute("description")).Value;
            string actualprice = "$" + ((XAttribute)skudetail.Attribute("actualprice")).Value;
            List<PurchaseRewards> purchaserewardsdata = new List<PurchaseRewards>();
            int discount = 0;
            int.TryParse(((XAttribute)skudetail.Attribute("discount")).Value, out discount);
            if (skudetail.HasElements)
            {
                List<XElement> rewards = skudetail.Elements("reward").ToList();
                foreach (XElement reward in rewards)
                {
                    string rewardtype = ((XAttribute)reward.Attribute("rewardtype")).Value;
                    int rewardvalue = 0;
                    int.TryParse(((XAttribute)reward.Attribute("reward")).Value, out rewardvalue);

                    PurchaseRewards pr = new PurchaseRewards(rewardtype, rewardvalue);
                    if (!purchaserewardsdata.Contains(pr))
                    {
                        purchaserewardsdata.Add(pr);
                    }
                }
            }

            SkuData sd = new SkuData(sku, currancycode, price, isconsumable, id, rewardtext, inappdescription, purchaserewardsdata, baseprice, priceamountmicros, discount, actualprice);
            return sd;
        }


        return null;
    }

    /// <summary>
    /// Runs after the server accepts a receipt. With AWSSync it waits for the player's gold to be
    /// fetched, loading the full profile if no sync has happened yet, and starts a timer in
    /// parallel; whichever of OnUserGoldReceived or the timer comes first ends in
    /// purchaseResult(true). Without AWSSync it continues at once.
    /// </summary>
    private void CheckForUserServerData()
    {
        if (Constants.AWSSync)
        {

            DataBaseManager.OnUserGoldDetailFetched += OnUserGoldReceived;

            StartCoroutine("ThresholdTimerForAWSResponse");

            if (!DataBaseManager.Instance.isSyncBefore)
            {
                DataBaseManager.Instance.GetUserProfileData(UserProfile.uniqueId);
            }
            else
            {
                DataBaseManager.Instance.GetUserGold();
            }
        }
        else
        {
            OnUserGoldReceived(true);
        }
    }
    /// <summary>
    /// When the fetch takes longer than DefaultThresoldTime, the purchase is still reported as
    /// successful; the latch in purchaseResult keeps a later fetch event from acting twice.
    /// </summary>
    IEnumerator ThresholdTimerForAWSResponse()
    {
        yield return new WaitForSeconds(UserProfile.DefaultThresoldTime);
        purchaseResult(true);
    }

    /// <summary>
    /// Detaches first so later gold fetches do not re-enter; the timer is stopped only when no
    /// result has been decided yet.
    /// </summary>
    private void OnUserGoldReceived(bool isReceived = false)
    {

        DataBaseManager.OnUserGoldDetailFetched -= OnUserGoldReceived;

        if (!responceState)
        {
            StopCoroutine("ThresholdTimerForAWSResponse");
            purchaseResult(true);
        }
    }

    /// <summary>
    /// Posts the Google purchase JSON, signature, currency code and the SKU's priceamountmicros to
    /// the verification endpoint. GetSkuDataForKey returns null for a SKU not in InAppData, and
    /// reading priceamountmicros then throws. The coroutine is started by name so
    /// ThresholdTimerForServerResponse can stop it by the same name.
    /// </summary>
    private void VerifyPurchases(UM_PurchaseResult result)
    {
        responceState = false;
        string url = "https://purchases.example/api/verify_google.php";

        WWWForm form = new WWWForm();
        form.AddField("data", result.Google_PurchaseInfo.OriginalJson);
        form.AddField("signature", result.Google_PurchaseInfo.Signature);
        form.AddField("currencycode", CurrancyCode);
        form.AddField("price", GetSkuDataForKey(result.product.id).priceamountmicros.ToString());
        form.AddField("isnew", "1");


        StartCoroutine("GetResponceFromServer", new WWW(url, form));
    }

    /// <summary>
    /// Runs the server timeout alongside the request and stops it once the reply arrives. The reply
    /// counts as verified when its trimmed, lowercased body contains "true", so "True\n" passes. A
    /// network error leaves purchaseState false and reports a failed purchase.
    /// </summary>
    IEnumerator GetResponceFromServer(WWW purchaseData)
    {
        StartCoroutine("ThresholdTimerForServerResponse");
        yield return purchaseData;
        StopCoroutine("ThresholdTimerForServerResponse");
        bool purchaseState = false;

        if (purchaseData.error == null)
        {
            purchaseState = purchaseData.text.Trim().ToLower().Contains("true") ? true : false;

            if (!purchaseState)
            {
                isVerifiedInApp = false;
            }
            else
            {
                isVerifiedInApp = true;
            }
        }

        if (purchaseState)
        {
            CheckForUserServerData();
        }
        else
        {
            purchaseResult(purchaseState);
        }

    }

    /// <summary>
    /// If no reply arrives within DefaultThresoldTime, the request coroutine is stopped and the
    /// purchase is reported as failed.
    /// </summary>
    IEnumerator ThresholdTimerForServerResponse()
    {
        yield return new WaitForSeconds(UserProfile.DefaultThresoldTime);
        StopCoroutine("GetResponceFromServer");
        purchaseResult(false);
    }





    /// <summary>
    /// Recovers the undiscounted price from a discounted store price. Everything except digits,
    /// dots and commas is stripped, the number is divided by (100 - discount) / 100, formatted with
    /// two decimals and comma grouping in the invariant culture, and written back in place of the
    /// old number so the currency symbol stays. For "$4.99" and "50": 4.99 * 100 / 50 = 9.98,
    /// giving "$9.98".
    /// </summary>
    public string GetActualPriceFromDiscount(string inappPrice, string discountprice)
    {
        string numericStringPrice = Regex.Replace(inappPrice, "[^0-9.,]", string.Empty);
        float totalPrice = (numericStringPrice.TryParseFloat(1f) * 100f) / (100f - discountprice.TryParseFloat(1f));
        string strPrice = inappPrice.Replace(numericStringPrice, totalPrice.ToString("##,#0.00", CultureInfo.InvariantCulture));
        return strPrice;
    }

    /// <summary>
    /// Only the first call after a reset of responceState has any effect. With AWSSync the purchase
    /// record is inserted whatever the outcome. On success with a known pId the player is credited
    /// through UpdateInappInAWS; on failure OnPurchaseCompleted is raised with false and common
    /// sync is disabled. The success event is raised separately through CallPurchaseCompleteEvent.
    /// </summary>
    public void purchaseResult(bool boolpurchaseResult)
    {
        if (!responceState)
        {
            responceState = true;

            if (Constants.AWSSync)
            {
                DataBaseManager.Instance.InsertUserPurchaseData();
            }

            if (boolpurchaseResult)
            {
                if (pId != string.Empty)
                {
                    SkuData AppData = GetSkuDataForKey(pId);

                    if (!Constants.AWSSync)
                    {
                        DataBaseManager.Instance.DisableCommonSync();
                    }

                    UserProfile.instance.UpdateInappInAWS(AppData, CalledFromAwake);
                }

            }
            else
            {
                if (OnPurchaseCompleted != null)
                {
                    OnPurchaseCompleted(pId, false);
                }


                DataBaseManager.Instance.DisableCommonSync();
            }

        }
    }

    public void CallPurchaseCompleteEvent(string sku)
    {
        if(OnPurchaseCompleted != null)
        {
            OnPurchaseCompleted(sku, true);
        }
    }


    /// <summary>
    /// Resets every per-purchase flag, stores the SKU under the PlayerPrefs key "ProductId" and
    /// enables common sync with a 30-second value before the store is asked. Debug builds skip the
    /// store entirely and succeed at once, with a receipt id of the form shortId-count.
    /// </summary>
    public void PurchaseProduct(string productId)
    {
        pId = productId;
        responceState = false;
        CalledFromAwake = false;
        isVerifiedInApp = false;
        PlayerPrefs.SetString("ProductId", pId);

        DataBaseManager.Instance.EnableCommonSync(true, 30f);
        ErrorCode = string.Empty;
        CalledFromPurchase = true;
        CalledFromAwake = false;
        if (Debug.isDebugBuild)
        {
            OrderReceiptId = UserProfile.instance.GetShortUniqueId() + "-" + UserProfile.GetTotalInAppCount();
            purchaseResult(true);
        }
        else
        {
            UM_InAppPurchaseManager.Client.Purchase(productId);
        }
    }

    /// <summary>
    /// Only with AWSSync; UsdAmount and isVerifiedInApp are cleared only when the upload reports
    /// Success, and any other status leaves them as they are.
    /// </summary>
    public void SendStatusToServer()
    {
        if (Constants.AWSSync)
        {
            DataBaseManager.Instance.UpdateUserPurchaseData((DataBaseManager.RequestStatus obj) =>
            {
                if (obj == DataBaseManager.RequestStatus.Success)
                {
                    UsdAmount = 0;
                    isVerifiedInApp = false;
                }
            }
            );
        }

    }


    /// <summary>
    /// Looks up a gold offer by SKU; SingleOrDefault returns null when none matches and throws
    /// InvalidOperationException when two offers share a SKU.
    /// </summary>
    public GoldData GetSkuDataForKey1(string _sku)
    {
        return GoldsData.SingleOrDefault(item => item.sku == _sku);
    }

    /// <summary>
    /// Same lookup on InAppData, with the same null and duplicate behaviour; VerifyPurchases,
    /// purchaseResult and CompletePendingTransaction depend on it.
    /// </summary>
    public SkuData GetSkuDataForKey(string _sku)
    {
        return InAppData.SingleOrDefault(item => item.sku == _sku);
    }




    /// <summary>
    /// Tries an exact description match first. Otherwise the first word is dropped and the rest is
    /// matched as a substring, so "Buy 500 Gold" searches for "500 Gold". A one-word description
    /// leaves an empty search text, which every description contains, so with more than one product
    /// SingleOrDefault throws.
    /// </summary>
    public SkuData GetSkuDataForDescriptions(string _description)
    {
        if (InAppData.SingleOrDefault(item => item.inappdescription == _description) != null)
        {
            return InAppData.SingleOrDefault(item => item.inappdescription == _description);
        }
        else
        {
            string[] split = _description.Split(' ');
            string paymentName = string.Empty;
            for (int j = 1; j < split.Length; j++)
            {
                paymentName = paymentName + split[j] + " ";
            }

            paymentName = paymentName.Trim();
            if (InAppData.SingleOrDefault(item => item.inappdescription.Contains(paymentName)) != null)
            {
                return InAppData.SingleOrDefault(item => item.inappdescription.Contains(paymentName));

            }
        }
        return null;
    }

    /// <summary>
    /// Credits every owned SKU that was collected on billing connect, provided UserProfile.uniqueId
    /// is not empty. For each one, common sync is enabled, the SKU is stored in PlayerPrefs and
    /// pId, the latch is reset, UsdAmount is taken from baseprice and a receipt id of the form
    /// No_Receipt_shortId_count is made before purchaseResult(true) runs. The list is cleared at
    /// the end even when nothing was credited.
    /// </summary>
    public void CompletePendingTransaction()
    {
        int i = 0;
        if (lstPendingPurchaseData.Count > 0)
        {
            if (UserProfile.uniqueId != string.Empty || UserProfile.uniqueId != string.Empty)
            {
                foreach (string token in lstPendingPurchaseData)
                {
                    DataBaseManager.Instance.EnableCommonSync(true, UserProfile.DefaultThresoldTime);
                    PlayerPrefs.SetString("ProductId", token);

                    pId = token;
                    if (!Debug.isDebugBuild)
                    {
                        bool isPurchased = UM_InAppPurchaseManager.Client.IsProductPurchased(token);
                        isPurchased = true;
                        if (isPurchased)
                        {
                            responceState = false;

                            // After a -1008 failure the first replayed SKU is treated as one the
                            // player bought just now and the rest as background replays; this
                            // choice feeds UpdateInappInAWS through CalledFromAwake.
                            if (ErrorCode == "8" && i == 0)
                            {
                                CalledFromAwake = false;
                            }
                            else
                            {
                                CalledFromAwake = true;
                            }

                            isVerifiedInApp = true;
                            UsdAmount = GetSkuDataForKey(token).baseprice.TryParseFloat(.99f);
                            OrderReceiptId = "No_Receipt_" + UserProfile.instance.GetShortUniqueId() + "_" + UserProfile.GetTotalInAppCount();
                            purchaseResult(true);
                        }
                    }
                    else
                    {
                        responceState = false;
                        if (ErrorCode == "8" && i == 0)
                        {
                            CalledFromAwake = false;
                        }
                        else
                        {
                            CalledFromAwake = true;
                        }
                        isVerifiedInApp = true;
                        UsdAmount = GetSkuDataForKey(token).baseprice.TryParseFloat(.99f);
                        OrderReceiptId = "No_Receipt_" + UserProfile.instance.GetShortUniqueId() + "_" + UserProfile.GetTotalInAppCount();
                        purchaseResult(true);
                    }
                    i++;
                }

                // Only the head of the consume queue is sent here; ActionProductConsumedAction
                // sends each next SKU after the previous one is consumed.
                if (lstPendingPurchaseConsume.Count > 0)
                {

                    UM_InAppPurchaseManager.Client.Consume(lstPendingPurchaseConsume[0]);
                }
            }
        }
        lstPendingPurchaseData.Clear();
    }



    /// <summary>
    /// Same calculation as GetActualPriceFromDiscount, but float.Parse throws on text it cannot
    /// read and uses the current culture. A discount of 100 divides by zero and gives Infinity
    /// instead of throwing.
    /// </summary>
    public string RemoveCurrenncySymbol(string inappPrice, string discountprice)
    {
        string numericStringPrice = Regex.Replace(inappPrice, "[^0-9.,]", string.Empty);
        float totalPrice = (float.Parse(numericStringPrice) * 100) / (100 - float.Parse(discountprice));
        string strPrice = inappPrice.Replace(numericStringPrice, totalPrice.ToString("##,#0.00", CultureInfo.InvariantCulture));

        return strPrice;
    }
    #region AnoidStore

    public void ActionBillingSetupFinishedAction(BillingResult result)
    {
        if (result.IsSuccess)
        {
        }
    }

    public void ActionProductPurchasedAction(BillingResult result)
    {
        if (result.IsSuccess)
        {
        }
    }

    public void ActionRetrieveProducsFinishedAction(BillingResult result)
    {
        if (result.IsSuccess)
        {

        }
    }

    /// <summary>
    /// Removes the consumed SKU from the queue and consumes the next one, so the queue drains one
    /// SKU per callback; a failed consume leaves the queue as it is and stops the chain.
    /// </summary>
    public void ActionProductConsumedAction(BillingResult result)
    {
        if (result.IsSuccess)
        {
            if (lstPendingPurchaseConsume.Count > 0)
            {
                int index = lstPendingPurchaseConsume.FindIndex(f => f == result.Purchase.SKU);
                if (index > -1)
                {
                    lstPendingPurchaseConsume.RemoveAt(index);
                }
                if (lstPendingPurchaseConsume.Count > 0)
                {
                    UM_InAppPurchaseManager.Client.Consume(lstPendingPurchaseConsume[0]);
                }
            }
        }
    }

    /// <summary>
    /// On a successful connect the branch depends on ErrorCode. When it is empty, every owned
    /// product is queued for consumption, and each product also in InAppData gets its store
    /// currency, localized price and micros, with actualprice recalculated when a discount is set;
    /// owned matches are also queued for crediting. CurrancyCode ends as the currency of the last
    /// matched product.
    /// </summary>
    private void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
    {
        if (result.isSuccess)
        {
            if (ErrorCode == string.Empty)
            {
                foreach (UM_InAppProduct product in UM_InAppPurchaseManager.InAppProducts)
                {
                    if (product.IsPurchased)
                    {

                        bool isPurchased = UM_InAppPurchaseManager.Client.IsProductPurchased(product.id);
                        if (isPurchased)
                        {
                            lstPendingPurchaseConsume.Add(product.id);
                        }
                    }
                    int loc = InAppData.FindIndex((f => f.sku == product.id));
                    if (loc > -1)
                    {
                        InAppData[loc].currencycode = product.CurrencyCode;
                        CurrancyCode = product.CurrencyCode;
                        DetectedCountry = product.CurrencyCode;
                        InAppData[loc].currencycode = product.CurrencyCode;
                        Debug.Log("IADM :: OnBilling LocalizedPrice : " + product.id + " ::" + product.LocalizedPrice);
                        InAppData[loc].price = product.LocalizedPrice;
                        InAppData[loc].priceamountmicros = product.PriceAmountMicros;
                        if (InAppData[loc].discount > 0)
                        {
                            InAppData[loc].actualprice = GetActualPriceFromDiscount(product.LocalizedPrice, InAppData[loc].discount.ToString());
                        }
                        if (product.IsPurchased)
                        {
                            lstPendingPurchaseData.Add(product.id);
                        }
                    }

                }
                ProductListReceived = UM_InAppPurchaseManager.InAppProducts.Count;
            }
            else if (ErrorCode == "7" || ErrorCode == "8")
            {
                foreach (UM_InAppProduct product in UM_InAppPurchaseManager.InAppProducts)
                {
                    if (product.IsPurchased)
                    {
                        lstPendingPurchaseConsume.Add(product.id);
                    }
                    if (product.IsPurchased && !lstPendingPurchaseData.Contains(product.id))
                    {
                        lstPendingPurchaseData.Add(product.id);
                    }
                }
                if (ErrorCode != "8")
                {
                    lstPendingPurchaseData.RemoveAt(0);
                }

                if (lstPendingPurchaseData.Count > 0)
                {
                    CompletePendingTransaction();
                    for (int i = 0; i < lstPendingPurchaseData.Count; i++)
                    {
                        UM_InAppPurchaseManager.Client.Consume(lstPendingPurchaseData[i]);
                    }
                }
                ErrorCode = string.Empty;
            }
            else
            {
                foreach (UM_InAppProduct product in UM_InAppPurchaseManager.InAppProducts)
                {
                    if (product.IsPurchased)
                    {
                    }
                }

            }
            // Detaches after every successful connect, so a later Connect reaches this handler
            // only when the caller subscribes again; a failed connect stays subscribed.
            UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;
        }
        else
        {
        }
    }
    #endregion AnoidStore

    /// <summary>
    /// Returns true only when the local host lists no address outside the IPv6 family; the first
    /// IPv4 or other address found makes it false. Dns.GetHostEntry can throw when name resolution
    /// fails.
    /// </summary>
    public bool ConnectedToIPV6()
    {

        System.Net.IPHostEntry host;
        string localIP = string.Empty;
        host = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
        bool is4 = true;
        foreach (System.Net.IPAddress ip in host.AddressList)
        {
            if (ip.AddressFamily != System.Net.Sockets.AddressFamily.InterNetworkV6)
            {
                localIP = ip.ToString();
                is4 = false;
                break;
            }
        }



        return is4;
    }

    /// <summary>
    /// Handles the store result of a purchase started by PurchaseProduct. Live users send the
    /// receipt for verification; other users succeed at once with a shortId_count receipt. Code 7
    /// takes the same path and then also queues the SKU, consumes it and reconnects with ErrorCode
    /// "7". Code -1008 reports nothing and reconnects with ErrorCode "8" so owned products are
    /// replayed. Any other failure reports a failed purchase. CalledFromPurchase is cleared at the
    /// end, so only the first callback after each purchase counts as player-started.
    /// </summary>
    private void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
    {
        if (CalledFromPurchase)
        {
            if (result.isSuccess)
            {
                if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Live)
                {
                    PurchaseReceipt = result.Google_PurchaseInfo.OriginalJson;
                    Signature = result.Google_PurchaseInfo.Signature;
                    OrderReceiptId = result.Google_PurchaseInfo.OrderId;
                    VerifyPurchases(result);

                }
                else
                {
                    OrderReceiptId = UserProfile.instance.GetShortUniqueId() + "_" + UserProfile.GetTotalInAppCount();
                    purchaseResult(true);
                }
            }
            else
            {
                if (result.ResponceCode == 7)
                {
                    if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Live)
                    {
                        OrderReceiptId = result.Google_PurchaseInfo.OrderId;
                        VerifyPurchases(result);

                    }
                    else
                    {
                        OrderReceiptId = UserProfile.instance.GetShortUniqueId() + "_" + UserProfile.GetTotalInAppCount();
                        purchaseResult(true);
                    }
                }
                else if (result.ResponceCode != -1008)
                {
                    purchaseResult(false);
                }

                if (result.ResponceCode == 7)
                {
                    lstPendingPurchaseData.Add(result.product.id);
                    CalledFromPurchase = false;
                    ErrorCode = "7";

                    UM_InAppPurchaseManager.Client.Consume(result.product.id);
                    UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
                    UM_InAppPurchaseManager.Client.Connect();
                }

                if (result.ResponceCode == -1008)
                {
                    CalledFromPurchase = false;
                    ErrorCode = "8";
                    UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
                    UM_InAppPurchaseManager.Client.Connect();
                }
            }
        }
        else if (ErrorCode == "7")
        {
            OrderReceiptId = result.Google_PurchaseInfo.OrderId;
            if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Live)
            {
                VerifyPurchases(result);

            }
            else
            {
                OrderReceiptId = UserProfile.instance.GetShortUniqueId() + "_" + UserProfile.GetTotalInAppCount();
                purchaseResult(true);
            }
        }
        CalledFromPurchase = false;
    }


    /// <summary>
    /// Reads the currency code stored on billing connect; EUR, any code not listed and a null value
    /// all return an empty string, and "JPY", for example, returns "JA".
    /// </summary>
    public string getLanguageFromCurrancyCode()
    {
        string Language = string.Empty;
        switch (DetectedCountry)
        {
            case "EUR":
                break;
            case "CZK":
                Language = "CS";
                break;

            case "DKK":
                Language = "DA";
                break;

            case "IDR":
                Language = "IN";
                break;

            case "JPY":
                Language = "JA";
                break;

            case "KRW":
                Language = "KO";
                break;

            case "MYR":
                Language = "MS";
                break;

            case "NOK":
                Language = "NO";
                break;

            case "PLN":
                Language = "PL";
                break;
            
            case "RUB":
                Language = "RU";
                break;
            
            case "SEK":
                Language = "SV";
                break;
            
            case "TRY":
                Language = "TR";
                break;
            
            case "VND":
                Language = "VI";
                break;

            case "CNY":
                Language = "ZHsi";
                break;
        }


        return Language;
    }

    /// <summary>
    /// Maps an upper-case two-letter country code to a language code; both "MY" and "SG" give "MS".
    /// Matching is case-sensitive, so "jp" and any unlisted code return an empty string.
    /// </summary>
    public string GetcountryFromAlphaCode(string alpha2Code)
    {
        string Language = string.Empty;
        switch (alpha2Code)
        {
            case "FR":
                Language = "FR";
                break;
            case "CZ":
                Language = "CS";
                break;
            case "DK":
                Language = "DA";
                break;

            case "DE":
                Language = "DE";
                break;

            case "ES":
                Language = "ES";
                break;

            case "FI":
                Language = "FI";
                break;

            case "ID":
                Language = "IN";
                break;

            case "IT":
                Language = "IT";
                break;

            case "JP":
                Language = "JA";
                break;

            case "KR":
                Language = "KO";
                break;

            case "MY":
            case "SG":
                Language = "MS";
                break;

            case "NL":
                Language = "NL";
                break;

            case "NO":
                Language = "NO";
                break;
            case "PT":
                Language = "PT";
                break;

            case "PL":
                Language = "PL";
                break;
            case "RU":
                Language = "RU";
                break;

            case "SE":
                Language = "SV";
                break;

            case "TR":
                Language = "TR";
                break;

            case "VN":
                Language = "VI";
                break;

            case "CN":
                Language = "ZHsi";
                break;
        }

        return Language;
    }

}
/// <summary>
/// Plain holder for one gold offer read from XML; it defines no equality, so list lookups by
/// Contains compare references.
/// </summary>
public class GoldData
{
    public GoldData(string _sku, string _price, int _id, string _rewardtext, string _inappdescription, 
        List<PurchaseRewards> _purchaserewardsdata, int _discount, string _actualprice)
    {
        this.sku = _sku;
        this.price = _price;
        this.id = _id;
        this.rewardtext = _rewardtext;
        this.inappdescription = _inappdescription;
        this.purchaserewardsdata = _purchaserewardsdata;
        this.discount = _discount;
        this.actualprice = _actualprice;
    }
    public string sku { get; set; }
    public string price { get; set; }
    public int id { get; set; }
    public string rewardtext { get; set; }
    public string inappdescription { get; set; }
    public List<PurchaseRewards> purchaserewardsdata { get; set; }
    public int discount { get; set; }
    public string actualprice { get; set; }
}

/// <summary>
/// One in-app product. The setters are public because billing connect overwrites price,
/// currencycode, priceamountmicros and actualprice in place; actualprice holds the undiscounted
/// price text.
/// </summary>
public class SkuData
{
    public SkuData(string _sku, string _currencycode, string _price, int _isconsumable, int _id, string _rewardtext, string _inappdescription,
        List<PurchaseRewards> _purchaserewardsdata, string _baseprice, float _priceamountmicros, int _discount, string _actualprice)
    {
        this.sku = _sku;
        this.currencycode = _currencycode;
        this.price = _price;
        this.isconsumable = _isconsumable;
        this.id = _id;
        this.rewardtext = _rewardtext;
        this.inappdescription = _inappdescription;
        this.purchaserewardsdata = _purchaserewardsdata;
        this.baseprice = _baseprice;
        this.priceamountmicros = _priceamountmicros;
        this.discount = _discount;
        this.actualprice = _actualprice;

    }
    public string sku { get; set; }
    public string currencycode { get; set; }
    public string price { get; set; }
    public string baseprice { get; set; }
    public int isconsumable { get; set; }
    public int id { get; set; }
    public string rewardtext { get; set; }
    public string inappdescription { get; set; }
    public List<PurchaseRewards> purchaserewardsdata { get; set; }
    public float priceamountmicros { get; set; }
    public int discount { get; set; }
    public string actualprice { get; set; }

}

/// <summary>
/// One reward from a reward element: its type text and integer amount, which become 0 when the
/// amount cannot be parsed.
/// </summary>
public class PurchaseRewards
{
    public PurchaseRewards(string _rewardtype, int _rewardvalue)
    {
        this.rewardtype = _rewardtype;
        this.rewardvalue = _rewardvalue;
    }
    public string rewardtype { get; set; }
    public int rewardvalue { get; set; }
}
/// <summary>
/// The three-argument constructor sets only the JSON, signature and transaction id; ProductPrice
/// and ProductSKU are set only through their setters, and the empty constructor leaves every
/// property null.
/// </summary>
public class PurchaseData
{
    public PurchaseData()
    {
    }
    public PurchaseData(string _GooglePurchaseJson, string _GooglePurhcaseSignature, string _TransactionID)
    {
        this.GooglePurchaseJson = _GooglePurchaseJson;
        this.GooglePurhcaseSignature = _GooglePurhcaseSignature;
        this.TransactionID = _TransactionID;
    }

    public string GooglePurchaseJson { get; set; }
    public string GooglePurhcaseSignature { get; set; }
    public string ProductPrice { get; set; }
    public string ProductSKU { get; set; }
    public string TransactionID { get; set; }

}
