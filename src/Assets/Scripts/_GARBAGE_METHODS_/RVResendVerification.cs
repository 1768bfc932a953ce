/*
 * Screen that resends a verification link to emailId and switches to a success view when the login
 * response event reports success. A resend arms a timeout of UserProfile.DefaultThresoldTime + 5 s
 * and enables common sync. A response cancels the pending timeout, and both the response and the
 * timeout turn sync off. The response handler is attached only while the component is enabled.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class RVResendVerification : MonoBehaviour
{
    public GameObject MainContent;
    public GameObject SuccessContent;
    public Text txt_email;

    [HideInInspector]
    public string emailId = string.Empty;

    private void OnEnable()
    {
        DataBaseManager.OnRVLoginResponse += OnRVLoginResponse;
    }
    private void OnDisable()
    {
        DataBaseManager.OnRVLoginResponse -= OnRVLoginResponse;
    }
    private void OnRVLoginResponse(DataBaseManager.UserCustomLoginResponse emailRespone)
    {
        // Any response, success or failure, stops the pending timeout so it cannot show a second
        // error.
        CancelInvoke("StartThresholdTimer");
        Singleton<DataBaseManager>.Instance.DisableCommonSync();

        if (emailRespone == DataBaseManager.UserCustomLoginResponse.RequestSuccessfullyDone)
        {
            SuccessContent.SetActive(true);
            MainContent.SetActive(false);
        }
        else
        {
            Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet");
        }
    }

    // Use this for initialization
    void Start()
    {
        txt_email.text = emailId;
    }
    public void OnResendPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);
            Invoke("OnResendClick", 0.4f);
        }
    }
    void OnResendClick()
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            CancelInvoke("StartThresholdTimer");
            // Cancelling first keeps only one timeout pending when resend is tapped again.
            Invoke("StartThresholdTimer", UserProfile.DefaultThresoldTime + 5f);
            Singleton<DataBaseManager>.Instance.EnableCommonSync();

            StartCoroutine(Singleton<DataBaseManager>.Instance.SendVerificationLinkEmail(emailId, true));
        }
        else
        {
            // On the offline path no request is made, so input is re-enabled at once.
            Singleton<InputController>.Instance.EnableInput();
            Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet");
        }
    }
    void StartThresholdTimer()
    {
        Singleton<DataBaseManager>.Instance.DisableCommonSync();
        Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet");
    }
    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
            OnClose();
        }
    }
    public void OnOkPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);
            // Delays the close by 0.4 s after the tap sound, while the close button closes at
            // once.
            Invoke("OnClose", 0.4f);
        }
    }
    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed();
    }
}
