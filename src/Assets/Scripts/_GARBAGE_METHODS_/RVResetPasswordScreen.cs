/*
 * Password change form that keeps the reset button disabled until the fields are valid and sends
 * the old and new password to DataBaseManager. It then shows success, wrong password or a
 * connection error based on the login response event. Each send clears gotResponse, arms a timeout
 * of UserProfile.DefaultThresoldTime + 5 s and turns common sync on. The response or the timeout
 * turns sync off again. The event handler is attached only while the screen is enabled.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class RVResetPasswordScreen : MonoBehaviour
{
    public InputField ConfirmPasswordText;
    public InputField PasswordText;
    public InputField OldPasswordText;
    public Button ResetButton;
    public Text txt_result;
    public GameObject MainContent;
    public GameObject SuccessContent;
    /// <summary>
    /// Lets only the first response after each send change the screen; OnResetClick sets it back to
    /// false.
    /// </summary>
    private bool gotResponse;

    private void OnEnable()
    {
        // Focuses the confirm field and starts with the button disabled until OnValueChange finds
        // valid input.
        ConfirmPasswordText.ActivateInputField();
        DisableButtonTouch();
        DataBaseManager.OnRVLoginResponse += OnRVLoginResponse;
    }
    private void OnDisable()
    {
        DataBaseManager.OnRVLoginResponse -= OnRVLoginResponse;
    }
    private void OnRVLoginResponse(DataBaseManager.UserCustomLoginResponse loginResponse)
    {
        // Runs for every response, even a duplicate, so the timeout is cancelled and sync turned
        // off before the gotResponse check.
        CancelInvoke("StartThresholdTimer");
        Singleton<DataBaseManager>.Instance.DisableCommonSync();
        if (!gotResponse)
        {
            gotResponse = true;
            // Other response values only mark the response as handled and change nothing on
            // screen.
            switch (loginResponse)
            {
                case DataBaseManager.UserCustomLoginResponse.RequestSuccessfullyDone:
                    MainContent.SetActive(false);
                    SuccessContent.SetActive(true);
                    break;
                case DataBaseManager.UserCustomLoginResponse.WrongPassword:
                    txt_result.setTextWithID("txt_wrongpassword");
                    break;
                case DataBaseManager.UserCustomLoginResponse.ConnectionError:
                    Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet");
                    break;

            }
        }
    }

    private void EnableButtonTouch()
    {
        ResetButton.interactable = true;
        ResetButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
    }
    private void DisableButtonTouch()
    {
        ResetButton.interactable = false;
        // The disabled look is the same image at 60% alpha.
        ResetButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.6f);
    }
    public void OnResetPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);
            Invoke("OnResetClick", 0.4f);
        }
    }
    void OnResetClick()
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            // Checks the match again at send time, comparing trimmed text in the same way as the
            // request.
            if (PasswordText.text.Trim() == ConfirmPasswordText.text.Trim())
            {
                gotResponse = false;
                CancelInvoke("StartThresholdTimer");
                Invoke("StartThresholdTimer", UserProfile.DefaultThresoldTime + 5f);
                Singleton<DataBaseManager>.Instance.EnableCommonSync();
                txt_result.text = string.Empty;
                // Both passwords are trimmed before sending, so leading or trailing spaces typed
                // by the user are dropped.
                Singleton<DataBaseManager>.Instance.UpdateUserPassword(OldPasswordText.text.Trim(), PasswordText.text.Trim());
            }
            else
            {
                txt_result.setTextWithID("txt_wrongpassword");
            }
        }
        else
        {
            Singleton<InputController>.Instance.EnableInput();
            Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet");
        }
    }
    void StartThresholdTimer()
    {
        Singleton<DataBaseManager>.Instance.DisableCommonSync();
        Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet");
    }
    /// <summary>
    /// Takes a string but ignores it, reading all three fields directly, and clears txt_result on
    /// every call. The button is enabled only when the old and confirm passwords are each at least
    /// UserPasswordMinLength long after trimming and confirm equals new. For example, with a
    /// minimum of 6, old "abc123" and new and confirm both "secret1" enable it.
    /// </summary>
    public void OnValueChange(string Text)
    {
        txt_result.text = string.Empty;
        if (OldPasswordText.text.Trim().Length >= UserProfile.UserPasswordMinLength)
        {
            if (ConfirmPasswordText.text.Trim().Length >= UserProfile.UserPasswordMinLength && ConfirmPasswordText.text.Trim() == PasswordText.text.Trim())
            {
                EnableButtonTouch();
            }
            else
            {
                DisableButtonTouch();
            }
        }
        else
        {
            DisableButtonTouch();
        }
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
            Invoke("OnClose", 0.4f);
        }
    }
    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed();
    }
}
