/*
 * Pauses gameplay and hides the pause button while enabled, turns input on 1 s later, and reverses
 * both on disable. Both buttons go back through StackManager, but OK waits 0.5 s first.
 */
using LannoLin.Controllers;
using UnityEngine;

public class OnfireHintHelp : MonoBehaviour
{
	private void OnEnable()
	{
		GamePlayUI.instance.isGamePaused = true;
		GamePlayUI.instance.HidePauseButton();
		// Called by name, so the string must match EnableInput.
		Invoke("EnableInput", 1f);
	}

	private void EnableInput()
	{
		Singleton<InputController>.Instance.EnableInput();
	}

	private void OnDisable()
	{
		GamePlayUI.instance.ShowPauseButton(0f);
		GamePlayUI.instance.isGamePaused = false;
	}

	public void OnCloseButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
			OnClose();
		}
	}

	public void OnOkButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);
			Invoke("OnClose", 0.5f);
		}
	}

	private void OnClose()
	{
		Singleton<StackManager>.Instance.OnBackButtonPressed();
	}
}
