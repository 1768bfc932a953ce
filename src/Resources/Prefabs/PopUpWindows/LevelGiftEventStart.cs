/*
 * Intro popup for the level gift event; OK plays the tap sound and closes it through the stack
 * manager's back handling.
 */
using UnityEngine;
using LannoLin.Controllers;

public class LevelGiftEventStart : MonoBehaviour
{
	public void OnOkPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			//Disable the input for some time
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);

			//Plays the sound
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);

			OnClose();
		}
	}

	private void OnClose()
	{
		Singleton<StackManager>.Instance.OnBackButtonPressed();
	}

	/// <summary>
	/// Runs however the popup is closed. It clears the controller's start-screen flag and refreshes
	/// the episode screen's giftboxes when an episode screen exists.
	/// </summary>
	private void OnDisable()
	{
		Singleton<LevelGiftEventController>.Instance.doShowStartScreen = false;

		if (EpisodeScreenManager.instance != null)
		{
			EpisodeScreenManager.instance.SetLevelGiftboxes();
		}
	}
}
