/*
 * Single instance that forwards store purchase results: it reports success or failure to
 * InAppDataManager and raises OnVerificationCompleted for both outcomes.
 */
using UnityEngine;
using System;

public class PurchaseVerifier : MonoBehaviour
{
    public static PurchaseVerifier instance;
    public static event Action<UM_PurchaseResult> OnVerificationCompleted;

    void Awake()
    {
        // The first instance wins; any later one destroys its whole GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void OnEnable()
    {
        UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
    }

    void OnDisable()
    {
        UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;
    }

    private void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
    {
        // The order differs by outcome: on success the event fires before InAppDataManager is
        // told, on failure after, so subscribers receive both outcomes and must check isSuccess.
        if (result.isSuccess)
        {
            VerifyPurchase(result);
            Singleton<InAppDataManager>.Instance.purchaseResult(true);
        }
        else
        {
            Singleton<InAppDataManager>.Instance.purchaseResult(false);
            if (OnVerificationCompleted != null)

                OnVerificationCompleted(result);
        }
    }

    void VerifyPurchase(UM_PurchaseResult result)
    {
        if (OnVerificationCompleted != null)
            OnVerificationCompleted(result);
    }

    void OnVerificationResponce()
    {
    }
}
