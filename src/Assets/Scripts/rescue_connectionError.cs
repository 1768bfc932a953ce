/*
 * Connection-error dialog shown over gameplay that keeps the game paused while it is open. Pause
 * is set on enable, again at start and again after one second, when the dialog is also moved to z
 * -700. Disabling the dialog unpauses the game and asks GamePlayUI to open the rescue screen.
 * Every button closes the dialog through the screen stack's back action: close at once, the other
 * two after 0.5 s.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class rescue_connectionError : MonoBehaviour
{
    public Button btnPositive;
    public Button btnNegative;
    public Button btnClose;

    IEnumerator Start()
    {
        if (GamePlayUI.instance != null)
        {
            GamePlayUI.instance.isGamePaused = true;
        }
        // Pause is set again after the delay, overriding anything that cleared it during that
        // second.
        yield return new WaitForSeconds(1.0f);
        if (GamePlayUI.instance != null)
        {
            GamePlayUI.instance.isGamePaused = true;
        }
        transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 0f, -700f);
    }

    public void OnClosePressed(Transform clickedButton)
    {
        if(InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            // Unlike the other handlers, this one receives a Transform rather than a Button.
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
            OnClose();
        }
    }

    public void OnPositionPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.green_button_type_2);
            Invoke("OnClose", 0.5f);
        }
    }
    public void OnNegativePressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.orange_button);
            Invoke("OnClose", 0.5f);
        }
    }

    void OnEnable()
    {
        if (GamePlayUI.instance != null)
        {
            GamePlayUI.instance.isGamePaused = true;
        }
    }

    void OnDisable()
    {
        if (GamePlayUI.instance != null)
        {
            GamePlayUI.instance.isGamePaused = false;
            GamePlayUI.instance.OpenRescueScreen();
        }
    }

    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }
}
