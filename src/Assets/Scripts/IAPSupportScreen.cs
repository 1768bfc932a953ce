/*
 * Support popup for one failed purchase. After the input lock and an internet check, the support
 * button sends DataBaseManager a text built from skuData and the current order receipt id, and the
 * popup closes on success. Both buttons act only while InputController.canInput is true.
 */
using UnityEngine;
using LannoLin.Controllers;

/// <summary>
/// Shown when a paid purchase could not be saved to the server (its gems were taken back):
/// the user can send it to support (gp_supportdata) with the product and the order receipt.
/// </summary>
public class IAPSupportScreen : MonoBehaviour
{
    [HideInInspector]
    public SkuData skuData;

    public void OnSupportButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(Constants.inputDisableDelay);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.green_button_type_2);
            if (!UserProfile.instance.isInternetAvailable())
            {
                Singleton<StackManager>.Instance.ShowMessage(Constants.ErrorText, Constants.NoInternetMessage_text);
                return;
            }
            string message = "Purchase not credited: " + skuData.sku + " (" + skuData.price + "), order " + Singleton<InAppDataManager>.Instance.OrderReceiptId;
            // Callback: any status other than Success shows the no-internet message and leaves
            // this screen open.
            Singleton<DataBaseManager>.Instance.InsertSupportData(UserProfile.UserEmailId, "IAP", message, (status) =>
            {
                if (status == DataBaseManager.RequestStatus.Success)
                {
                    OnClose();
                }
                else
                {
                    Singleton<StackManager>.Instance.ShowMessage(Constants.ErrorText, Constants.NoInternetMessage_text);
                }
            });
        }
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(Constants.inputDisableDelay);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
            // The close waits the same delay as the input lock.
            Invoke("OnClose", Constants.inputDisableDelay);
        }
    }

    void OnClose()
    {
        // The stack's back button acts on the top window, which is this screen only while nothing
        // is pushed above it, and that window's INavigationController may still refuse to close.
        Singleton<StackManager>.Instance.OnBackButtonPressed();
    }
}
