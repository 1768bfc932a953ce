using System;
using UnityEngine;

/// <summary>
/// The special-offer products: offered until one of them is bought ("offerFinishedFor").
/// </summary>
public class InAppoffersManager : Singleton<InAppoffersManager>
{
    /// <summary>
    /// (offer available, offer number: 1 or 2 for the first special offer in the catalogue, 0 for none).
    /// </summary>
    public static event Action<bool, int> InAppOfferStatus;

    /// <summary>
    /// Index 0 is reported as offer 1 and index 1 as offer 2, so the order of this array fixes the
    /// offer numbers.
    /// </summary>
    static readonly string[] OfferSkus = { "com.icecream.match.3.puzzle.specialoffer01", "com.icecream.match.3.puzzle.specialoffer02" };

    public void CheckOffers()
    {
        int offerNo = 0;
        if (PlayerPrefs.GetInt("offerFinishedFor", 0) == 0)
        {
            // FindIndex returns -1 when neither SKU has catalogue data, so the +1 gives 0 (no
            // offer); otherwise the first SKU found wins.
            offerNo = Array.FindIndex(OfferSkus, sku => Singleton<InAppDataManager>.Instance.GetSkuDataForKey(sku) != null) + 1;
        }
        if (InAppOfferStatus != null)
        {
            InAppOfferStatus(offerNo > 0, offerNo);
        }
    }

    public void OnOfferinappDone()
    {
        // Once this is set, CheckOffers never reports an offer again, even for the other SKU.
        PlayerPrefs.SetInt("offerFinishedFor", 1);
        if (InAppOfferStatus != null)
        {
            InAppOfferStatus(false, 0);
        }
    }
}
