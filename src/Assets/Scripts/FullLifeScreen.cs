/*
 * Handles the life-refill popup: it records a screen view when shown and sends its buttons either
 * to closing or to the Facebook lives screens. Each button handler checks and locks input for 0.5
 * s and plays a tap sound; every handler except close waits 0.5 s before acting.
 */
using LannoLin.Controllers;
using UnityEngine;

public class FullLifeScreen : MonoBehaviour
{
	private void OnEnable()
	{
		Singleton<FlurryController>.Instance.LogFlurryScreen("Life_Refill_Screen", isSendAnalytics: false, isSessionCountCheck: true, "Flurry;GoogleAnalytics;Firebase");
	}

	private void OnDisable()
	{
	}

	private void OnLoginCompleted(bool isLoggedIn)
	{
	}

	public void OnCloseButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
			// Closes at once, while the great button closes after a 0.5 s delay.
			OnClose();
		}
	}

	public void OnGreatButtonPressed(Transform clickedButton)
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

	public void OnAskLivesButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.blue_button_type_1);
			Invoke("OnAskLives", 0.5f);
		}
	}

	/// <summary>
	/// Offline opens the connection screen with isConnectionCalled cleared. A logged-in user has
	/// this popup closed and the lives screen opened without removing older popups. Otherwise the
	/// connection screen is stacked on top while this popup stays open.
	/// </summary>
	private void OnAskLives()
	{
		if (!UserProfile.instance.isInternetAvailable())
		{
			GameObject gameObject = Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection");
			gameObject.GetComponent<LoginToFacebook>().isConnectionCalled = false;
		}
		else if (Singleton<FacebookManager>.Instance.isUserLoggedIn())
		{
			OnClose();
			Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Lives", isRemoveOldPopup: false, 0.7f);
		}
		else
		{
			Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection", isRemoveOldPopup: false, 0.7f);
		}
	}

	public void OnSendLivesButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.blue_button_type_1);
			Invoke("OnSendLives", 0.5f);
		}
	}

	/// <summary>
	/// Makes the same three-way choice as OnAskLives but leads to the send-lives screen.
	/// </summary>
	private void OnSendLives()
	{
		if (!UserProfile.instance.isInternetAvailable())
		{
			GameObject gameObject = Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection");
			gameObject.GetComponent<LoginToFacebook>().isConnectionCalled = false;
		}
		else if (Singleton<FacebookManager>.Instance.isUserLoggedIn())
		{
			OnClose();
			Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-SendLives", isRemoveOldPopup: false, 0.7f);
		}
		else
		{
			Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection", isRemoveOldPopup: false, 0.7f);
		}
	}
}
