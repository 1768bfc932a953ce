/*
 * Confirmation popup for leaving the game. Close and Keep Playing both pop the screen stack, Keep
 * Playing after the input-lock delay. Quit waits the same delay, asks GameUIController to quit
 * with a 0.5-second argument and then pops this popup.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class QuitConfirmGame : MonoBehaviour
{

    #region --User Actions--

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(Constants.inputDisableDelay);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
            OnClose();
        }
    }

    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed();
    }

    public void OnKeepPlayingButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(Constants.inputDisableDelay);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);
            // The delay matches the input lock set just above, so no second tap can land before
            // the popup closes.
            Invoke("OnClose", Constants.inputDisableDelay);
        }
    }

    public void OnQuitButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(Constants.inputDisableDelay);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.orange_button);
            Invoke("OnQuit", Constants.inputDisableDelay);
        }
    }

    /// <summary>
    /// QuitGame is called before this popup leaves the stack.
    /// </summary>
    void OnQuit()
    {
        Singleton<GameUIController>.Instance.QuitGame(0.5f);
        Singleton<StackManager>.Instance.OnBackButtonPressed();
    }


    #endregion
}
