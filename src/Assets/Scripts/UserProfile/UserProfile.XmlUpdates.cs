/*
 * Records in-app purchases and level statistics as XML elements in the profile's in-memory
 * XDocuments and saves them through the Commit methods. Each purchase gets a 1-based id equal to
 * the PurchasedProduct count before the append. It is committed and mirrored in the
 * _PurchaseDetails list. UpdatePurchaseDetailsNode later marks the node whose id equals the
 * current count, so it expects the purchase it should mark to be the last one appended. Level and
 * cage-mode updates look up an element by key and either overwrite its attributes in place or add
 * a new element when none matches.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using System;


public partial class UserProfile : MonoBehaviour
{

    /// <summary>
    /// Appends a PurchasedProduct element built from an existing UserPurchaseDetails. Most
    /// attributes come from data. Unique_Id, TotalGold and TotalGems come from this profile's
    /// current uniqueId, CurrencyBalance and GemsBalance instead, and currentEpisode is derived
    /// from data.LastUnlockedLevel.
    /// </summary>
    public void AddOldPurchaseDeteilsInXML(UserPurchaseDetails data)
    {

        int PurchasedProductId = 0;
        // The new id is the current element count plus one, so with 4 PurchasedProduct elements
        // the new one gets id 5. Ids stay sequential only while no element is removed.
        // Element("Resources") needs the document root to be named Resources, while the append
        // itself goes to Root.
        PurchasedProductId = xdoc_purchaseDetails.Element("Resources").Elements("PurchasedProduct").Select(e => e).Count(); //Get PurchasedProduct element Count
        PurchasedProductId += 1;
        xdoc_purchaseDetails.Root.Add(new XElement("PurchasedProduct",
            new XAttribute("id", PurchasedProductId),
            new XAttribute("sku", data.sku),
            new XAttribute("price", data.price),
            new XAttribute("Order_Id", data.Order_Id),
            new XAttribute("Unique_Id", uniqueId),
            new XAttribute("CurrancyCode", data.CurrancyCode),
            new XAttribute("LastUnlockedLevel", data.LastUnlockedLevel),
            new XAttribute("LevelRetry",data.LevelRetry),
            new XAttribute("TotalGold", CurrencyBalance),
			new XAttribute("TotalGems", GemsBalance),
            new XAttribute("InAppType", data.InAppType),
            new XAttribute("PurchaseDate", data.PurchaseDate),
            new XAttribute("fbLogin", data.FBLogin),
            new XAttribute("SessionCount", data.SessionCount),
            new XAttribute("ShopOpenCount", data.ShopOpenCount),
            new XAttribute("currentEpisode", GetEpisodeNumberFromLevelNumber(data.LastUnlockedLevel, false)),
            new XAttribute("PlayingDay", data.PlayingDay),
            new XAttribute("Verified", data.Verified),
            new XAttribute("Baseprice", data.Baseprice),
            new XAttribute("PurchasedGems", data.PurchasedGems),
            new XAttribute("ProcessComplete", data.ProcessComplete),
            new XAttribute("Plateform",data.Plateform)));
        CommitPurchaseDataXML();
        // data.Unique_Id is overwritten with this profile's uniqueId, so the list entry matches
        // the Unique_Id written to the element.
        data.Unique_Id = uniqueId;
        _PurchaseDetails.Add(data);
    }
    /// <summary>
    /// Captures a new purchase of sku from the current game and store state. It writes the purchase
    /// as a PurchasedProduct element with ProcessComplete 0, commits, then adds a matching
    /// UserPurchaseDetails to _PurchaseDetails.
    /// </summary>
    public void CreatePurchaseDetailsNode(string sku, string price, int CoinsBalance, int ReasonId = 0)
    {
        int lastLevelRetry = 0;
        // The retry count comes from the last unlocked level's LevelData; when GetLevelData
        // returns null, the purchase records 0 retries.
        LevelData levelData = GetLevelData(LastUnlokedLevel, false);
        if (levelData != null)
        {
            lastLevelRetry = levelData.TotalLevelRetry;
        }
        // _sku supplies InAppType, Baseprice and PurchasedGems and is dereferenced directly, so
        // sku must be one that InAppDataManager returns data for.
        SkuData _sku = Singleton<InAppDataManager>.Instance.GetSkuDataForKey(sku);

        int PurchasedProductId = 0;
        // Same id rule as above: with 2 existing elements the new one gets id 3.
        PurchasedProductId = xdoc_purchaseDetails.Element("Resources").Elements("PurchasedProduct").Select(e => e).Count(); //Get PurchasedProduct element Count
        PurchasedProductId += 1;
        // fbLogin is written as the bool from isUserLoggedIn, which XAttribute stores as true or
        // false, whereas the list entry below stores 1 or 0. Verified is 1 or 0 in both.
        // PurchasedGems parses the sku's rewardtext with 0 as the fallback argument.
        xdoc_purchaseDetails.Root.Add(new XElement("PurchasedProduct",
            new XAttribute("id", PurchasedProductId),
            new XAttribute("sku", sku),
            new XAttribute("price", price),
            new XAttribute("Order_Id", Singleton<InAppDataManager>.Instance.OrderReceiptId),
            new XAttribute("Unique_Id", uniqueId),
            new XAttribute("CurrancyCode", Singleton<InAppDataManager>.Instance.CurrancyCode),
            new XAttribute("LastUnlockedLevel", LastUnlokedLevel),
            new XAttribute("LevelRetry", lastLevelRetry),
            new XAttribute("TotalGold", CurrencyBalance),
			new XAttribute("TotalGems", GemsBalance),
            new XAttribute("InAppType", _sku.inappdescription),
            new XAttribute("PurchaseDate", Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss")),
            new XAttribute("fbLogin", Singleton<FacebookManager>.Instance.isUserLoggedIn()),
            new XAttribute("SessionCount", Singleton<SessionManager>.Instance.SessionCount),
            new XAttribute("ShopOpenCount", GetShopOpenCount()),
            new XAttribute("currentEpisode", GetEpisodeNumberFromLevelNumber(LastUnlokedLevel, false)),
            new XAttribute("PlayingDay", GetPlayingDay()),
            new XAttribute("Verified", Singleton<InAppDataManager>.Instance.isVerifiedInApp ? 1 : 0),
            new XAttribute("Baseprice", _sku.baseprice),
            new XAttribute("PurchasedGems", _sku.rewardtext.TryParseInt(0)),
            new XAttribute("ProcessComplete", 0),
            new XAttribute("Plateform",PlatForm)));
        CommitPurchaseDataXML();
        UserPurchaseDetails data = new UserPurchaseDetails();
        // The list entry drops the first character of price, so "$4.99" becomes "4.99", while the
        // XML keeps the full string. price therefore needs at least one character or Remove
        // throws.
        data.price = price.Remove(0, 1);
        data.Baseprice = _sku.baseprice;
        data.Order_Id = Singleton<InAppDataManager>.Instance.OrderReceiptId;
        data.Unique_Id = uniqueId;
        data.CurrancyCode = Singleton<InAppDataManager>.Instance.CurrancyCode;
        data.PurchaseDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
        data.PurchasedGems = _sku.rewardtext.TryParseInt(0);
        data.InAppType = _sku.inappdescription;
        data.Plateform = PlatForm;
        data.PlayingDay = GetPlayingDay();
        data.ProcessComplete = 0;
        // ProcessType is set only on the list entry; the XML element carries no such attribute.
        data.ProcessType = "0";
        data.SessionCount = Singleton<SessionManager>.Instance.SessionCount;
        data.ShopOpenCount = GetShopOpenCount();
        data.Verified = Singleton<InAppDataManager>.Instance.isVerifiedInApp ? 1 : 0;
        data.LastUnlockedLevel = LastUnlokedLevel;
        data.FBLogin = Singleton<FacebookManager>.Instance.isUserLoggedIn() ? 1 : 0;
        data.LevelRetry = lastLevelRetry;
        data.sku = sku;
        _PurchaseDetails.Add(data);
    }
    /// <summary>
    /// Marks the node whose id equals the current element count, which is the highest sequential
    /// id; with elements 1, 2 and 3 it updates id 3. processcomplete defaults to 1, replacing the 0
    /// written at creation.
    /// </summary>
    public void UpdatePurchaseDetailsNode(int processcomplete = 1)
    {
        int id = 0;
        id = xdoc_purchaseDetails.Element("Resources").Elements("PurchasedProduct").Select(e => e).Count();
        string orderid = string.Empty;
        XElement _Node = (from temp1 in xdoc_purchaseDetails.Root.Elements("PurchasedProduct").Where(temp1 => temp1.Attribute("id").Value == id.ToString())
                          select temp1).FirstOrDefault();
        if (_Node != null)
        {
            // The new value is then parsed onto the PurchaseDetails entry with the same Order_Id.
            // Find returns the first such entry, so if two entries share an order id, only the
            // first is updated.
            _Node.Attribute("ProcessComplete").Value = processcomplete.ToString();
            orderid = _Node.Attribute("Order_Id").Value;
            (PurchaseDetails.Find(f => f.Order_Id == orderid)).ProcessComplete = _Node.Attribute("ProcessComplete").Value.TryParseInt(0);
        }
        // The commit runs even when no node matched, for example with no purchase elements, in
        // which case the document is simply saved again.
        CommitPurchaseDataXML();
    }
    /// <summary>
    /// Upserts one level's stats. Special levels live in Theme_xdoc_levelData, keyed by LevelNo
    /// plus the current theme; other levels live in xdoc_levelData, keyed by LevelNo alone. LevelNo
    /// attributes go through TryParseInt(0) before the comparison, and FirstOrDefault takes the
    /// first match in document order.
    /// </summary>
    public void UpdateXmlData(LevelData data, bool doSaveXML = true, bool isSpeciallevel = false)
    {

        if (isSpeciallevel)
        {
            XElement LevelElement = Theme_xdoc_levelData.Root.Descendants("level").Where(o => o.Attribute("LevelNo").Value.TryParseInt(0) == data.LevelNo &&
                                                                        o.Attribute("Theme").Value == _currentTheme).FirstOrDefault();
            if (LevelElement == null)
            {
                // doSaveXML is forwarded when adding a special level, unlike the regular branch
                // below.
                AddNewDataToXML(data, doSaveXML, true);
            }
            else
            {
				LevelElement.Attribute("Theme").Value = _currentTheme + string.Empty;
                UpdateXmlElementData(LevelElement, data);
                if (doSaveXML)
                {
                    CommitThemeLevelDataXML();
                }
            }

        }
        else
        {
			XElement LevelElement = xdoc_levelData.Root.Descendants("level").Where(o => o.Attribute("LevelNo").Value.TryParseInt(0) == data.LevelNo).FirstOrDefault();
            if (LevelElement == null)
            {
                // A missing regular level is added with true whatever doSaveXML is, so doSaveXML
                // false only defers the commit for in-place updates.
                AddNewDataToXML(data, true, false);
            }
            else
            {
                UpdateXmlElementData(LevelElement, data);
                if (doSaveXML)
                {
                    CommitLevelDataXML();
                }
            }
        }
    }

    /// <summary>
    /// Upserts cage-mode data keyed by the StartingDate attribute, compared as an exact string. As
    /// with regular levels, adding a missing element passes true regardless of doSaveXML, and only
    /// in-place updates skip the commit when doSaveXML is false.
    /// </summary>
    public void UpdateCageModeXmlData(CageModeLevelData data, bool doSaveXML = true)
    {
        XElement LevelElement = xdoc_CageModeLevelData.Root.Descendants("level").Where(o => o.Attribute("StartingDate").Value == data.StartingDate).FirstOrDefault();
        if (LevelElement == null)
        {
            AddNewDataToCageModeXML(data, true);
        }
        else
        {
          UpdateCageModeXmlElementData(LevelElement, data);
            if (doSaveXML)
            {
                CommitCageModeXML();
            }
        }
    }
    /// <summary>
    /// Copies every LevelData statistic onto an existing element, leaving LevelNo and Theme, the
    /// lookup keys, untouched. It does not commit, so each caller decides when to save. Every named
    /// attribute must already exist, because Attribute returns null for a missing one and reading
    /// Value on that throws.
    /// </summary>
    private void UpdateXmlElementData(XElement LevelElement, LevelData data)
    {
			// Concatenating string.Empty converts each value to text and turns a null into an
			// empty string. Unique_Id and FB_Id are taken from data, not from the profile's
			// current uniqueId as in the purchase methods.
			LevelElement.Attribute("Unique_Id").Value = data.Unique_Id + string.Empty;
			LevelElement.Attribute("FB_Id").Value = data.FB_Id + string.Empty;
			LevelElement.Attribute("LevelScore").Value = data.LevelScore+string.Empty;
			LevelElement.Attribute("EasyLevelRetry").Value = data.EasyLevelRetry + string.Empty;
			LevelElement.Attribute("LevelStar").Value = data.LevelStar + string.Empty;
			LevelElement.Attribute("LevelType").Value = data.LevelType + string.Empty;
			LevelElement.Attribute("RemainingMoves").Value = data.RemainingMoves + string.Empty;
			LevelElement.Attribute("CompTime").Value = data.CompTime + string.Empty;
			LevelElement.Attribute("StartTime").Value = data.StartTime + string.Empty;
			LevelElement.Attribute("RemainingObjectives").Value = data.RemainingObjectives + string.Empty;
			LevelElement.Attribute("E_AverageRemainingObj").Value = data.E_AverageRemainingObj + string.Empty;
			LevelElement.Attribute("EM_AverageRemainingObj").Value =data.EM_AverageRemainingObj + string.Empty;
			LevelElement.Attribute("M_AverageRemainingObj").Value = data.M_AverageRemainingObj + string.Empty;
			LevelElement.Attribute("MP_AverageRemainingObj").Value = data.MP_AverageRemainingObj + string.Empty;
			LevelElement.Attribute("H_AverageRemainingObj").Value = data.H_AverageRemainingObj + string.Empty;
			LevelElement.Attribute("StartSession").Value = data.StartSession + string.Empty;
			LevelElement.Attribute("EndSession").Value = data.EndSession + string.Empty;
			LevelElement.Attribute("DiagonalStripesCreated").Value = data.DiagonalStripesCreated + string.Empty;
			LevelElement.Attribute("PowerCombinationsWithoutRainbow").Value = data.PowerCombinationsWithoutRainbow + string.Empty;
			LevelElement.Attribute("PowerCombinationsWithRainbow").Value = data.PowerCombinationsWithRainbow + string.Empty;
			LevelElement.Attribute("PowersCreated").Value = data.PowersCreated + string.Empty;
			LevelElement.Attribute("MovesLessThanIdeal").Value = data.MovesLessThanIdeal + string.Empty;
			LevelElement.Attribute("TapBlasts").Value = data.TapBlasts + string.Empty;
			LevelElement.Attribute("RainbowTapCounts").Value = data.RainbowTapCounts + string.Empty;
			LevelElement.Attribute("TotalSpentCoin").Value = data.TotalSpentCoin + string.Empty;
			LevelElement.Attribute("TotalSpentGems").Value =data.TotalSpentGems + string.Empty;
			LevelElement.Attribute("BoostPowerUsed").Value = data.BoostPowerUsed + string.Empty;
			LevelElement.Attribute("InGamePowerUsed").Value = data.InGamePowerUsed + string.Empty;
			LevelElement.Attribute("TotalRescueCount").Value = data.TotalRescueCount + string.Empty;
			LevelElement.Attribute("TotalMultiRescueCount").Value = data.TotalMultiRescueCount + string.Empty;
			LevelElement.Attribute("MaxRescueCount").Value = data.MaxRescueCount + string.Empty;
			LevelElement.Attribute("HardLevelRetry").Value = data.HardLevelRetry + string.Empty;
			LevelElement.Attribute("SpecialLevelRetry").Value = data.SpecialLevelRetry + string.Empty;
			LevelElement.Attribute("MediumPlusLevelRetry").Value = data.MediumPlusLevelRetry + string.Empty;
			LevelElement.Attribute("MediumLevelRetry").Value = data.MediumLevelRetry + string.Empty;
			LevelElement.Attribute("EasyMediumLevelRetry").Value = data.EasyMediumLevelRetry + string.Empty;
			// Each retry counter is stored separately; TotalLevelRetry is written as given in data
			// and not summed from the per-difficulty counters here.
			LevelElement.Attribute("TotalLevelRetry").Value = data.TotalLevelRetry + string.Empty;
			LevelElement.Attribute("TwoRainbowCombined").Value = data.TwoRainbowCombined + string.Empty;
			LevelElement.Attribute("ObjectiveType").Value = data.ObjectiveType + string.Empty;
			LevelElement.Attribute("CoinRewards").Value = data.CoinRewards + string.Empty;
			LevelElement.Attribute("HammerPower").Value = data.HammerPower + string.Empty;
			LevelElement.Attribute("SwapPower").Value = data.SwapPower + string.Empty;
			LevelElement.Attribute("VerticleStripe").Value = data.VerticleStripe + string.Empty;
			LevelElement.Attribute("HorizontalStripe").Value = data.HorizontalStripe + string.Empty;
			LevelElement.Attribute("RainbowPower").Value = data.RainbowPower + string.Empty;
			LevelElement.Attribute("BombPower").Value = data.BombPower + string.Empty;
			LevelElement.Attribute("OnFirePower").Value = data.OnFirePower + string.Empty;
			LevelElement.Attribute("MovesPlusPower").Value = data.MovesPlusPower + string.Empty;
			LevelElement.Attribute("LifeRefillCoins").Value = data.LifeRefillCoins + string.Empty;
			LevelElement.Attribute("LevelSequence").Value = data.LevelSequence + string.Empty;
			LevelElement.Attribute("TotalCoins").Value = data.TotalCoins + string.Empty;
			LevelElement.Attribute("TotalGems").Value = data.TotalGems + string.Empty;
			LevelElement.Attribute("UserType").Value = data.UserType + string.Empty;
			LevelElement.Attribute("PurchaseCount").Value = data.PurchaseCount + string.Empty;
			LevelElement.Attribute("ShopOpenCount").Value = data.ShopOpenCount + string.Empty;
			// DifficultyBy is the last field copied; any LevelData field not named in this list
			// keeps its old value in the XML.
			LevelElement.Attribute("DifficultyBy").Value = data.DifficultyBy + string.Empty;
    }
}
