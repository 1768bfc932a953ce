/*
 * Holds the current offer's settings and counters on a shared singleton and announces offer
 * changes through static events. Each Call...Event method first sets its flag on the shared
 * instance and then raises its event, so subscribers that read isOfferAvailable or
 * isOfferCountDownStarted already see the new value. Callers bump the show and purchase counters;
 * reaching the purchase limit asks DataBaseManager to reset the offer data, and
 * SetOfferNotification schedules a reminder only while a countdown is running.
 */
using System;
using DG.Tweening;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class OfferController : Singleton<OfferController>
{

    /// <summary>
    /// Static events belong to the type rather than to the instance, so subscribers must remove
    /// their own handlers; each event is raised only by its matching Call method below.
    /// </summary>
    public static event Action OnOfferCompleted;

    public static event Action OnOfferStarted;

    public static event Action OnOfferCountDownCompleted;

    public static event Action OnOfferCountDownStarted;

    [HideInInspector]
    public int MaxOfferPopupShowCount = 2;

    [HideInInspector]
    public int MaxOfferPurchaseCount = 5;

    [HideInInspector]
    public int CurrentOfferShowCount = 0;

    [HideInInspector]
    public int CurrentPurchaseCount = 0;

    [HideInInspector]
    public int OfferDiscount = 0;

    [HideInInspector]
    public int GemsOfferDiscount = 0;

    [HideInInspector]
    public bool isOfferAvailable = false;

    [HideInInspector]
    public bool isOfferCountDownStarted = false;

    [HideInInspector]
    public bool OfferCountdownCompleted = false;

    [HideInInspector]
    public float OfferHours = 0f;

    [HideInInspector]
    public string OfferDynamoDBName = string.Empty;

    [HideInInspector]
    public string OfferPurchaseType = string.Empty;

    [HideInInspector]
    public string OfferTitle = string.Empty;

    [HideInInspector]
    public string[] OfferInAppSkus = new string[0];

    [HideInInspector]
    public string OfferStartDate = string.Empty;

    public string GetOfferDynamoDbName()
    {
        return OfferDynamoDBName;
    }

    public string GetOfferType()
    {
        return OfferPurchaseType;
    }

    public string GetOfferTitle()
    {
        return OfferTitle;
    }

    public void ResetPopupShowCount()
    {
        CurrentOfferShowCount = 0;
    }

    public void UpdatePopupShowCount()
    {
        CurrentOfferShowCount++;
    }

    public void UpdateOfferPurchaseCount()
    {
        CurrentPurchaseCount++;
        // Because the check is >= rather than ==, every purchase past the limit also triggers the
        // reset; with the default limit of 5, the fifth purchase calls ResetOfferData.
        // CurrentPurchaseCount itself is not cleared here.
        if (CurrentPurchaseCount >= MaxOfferPurchaseCount)
        {
            Singleton<DataBaseManager>.Instance.ResetOfferData();
        }
    }

    public void CallOfferCompletedEvent()
    {
        // The flag is set before the event fires so that handlers already see the offer as
        // unavailable.
        Singleton<OfferController>.Instance.isOfferAvailable = false;
        if (OfferController.OnOfferCompleted != null)
        {
            OfferController.OnOfferCompleted();
        }
    }

    public void CallOfferStartedEvent()
    {
        Singleton<OfferController>.Instance.isOfferAvailable = true;
        if (OfferController.OnOfferStarted != null)
        {
            OfferController.OnOfferStarted();
        }
    }

    public void CallOfferCountDownCompletedEvent()
    {
        Singleton<OfferController>.Instance.isOfferCountDownStarted = false;
        if (OfferController.OnOfferCountDownCompleted != null)
        {
            OfferController.OnOfferCountDownCompleted();
        }
    }

    public void CallOfferCountDownStartedEvent()
    {
        Singleton<OfferController>.Instance.isOfferCountDownStarted = true;
        if (OfferController.OnOfferCountDownStarted != null)
        {
            OfferController.OnOfferCountDownStarted();
        }
    }

    public void SetOfferNotification(double time)
    {
        // Nothing is scheduled unless a countdown is running and time exceeds 15; the value is
        // narrowed to float for the notification call.
        if (isOfferCountDownStarted && time > 15)
        {
            NotificationController.Instance.setNotification((float)time, "Gummy Paradise", LocaleManager.Instance.GetTextFromID("txtSaleNotification1"), "OFFER", "1", "OFFER", false);
        }
    }
}
