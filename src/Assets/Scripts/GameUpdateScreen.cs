/*
 * Drives the update prompt screen. Enabling it logs the screen view and clears the profile's
 * doShowUpdateScreen flag. The update and close buttons run only while input is allowed, and they
 * block input for half a second. The update path checks the connection before opening the store
 * link and closing the screen through the StackManager back action.
 */
using LannoLin.Controllers;
using UnityEngine;

public class GameUpdateScreen:MonoBehaviour
{
	#region MONOBEHAVIOUR_METHODS
	void OnEnable()
	{
		Singleton<FlurryController>.Instance.LogFlurryScreen("Game_Update", false, true, "Flurry;GoogleAnalytics;Firebase");
		UserProfile.instance.doShowUpdateScreen = false;
	}
	#endregion

	#region PUBLIC_METHODS
	public void OnUpdatePressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1, true);
			// The delay matches the 0.5 second input lock, so the tap sound plays before the store
			// page opens.
			Invoke("OnUpdate", 0.5f);
		}
	}
	void OnUpdate()
	{
		if (UserProfile.instance.isInternetAvailable() == false)
		{
			Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet", false);
		}
		else
		{
			// Writes 2 to the "UpdateAvailable" key before leaving the app to open the link.
			PlayerPrefs.SetInt("UpdateAvailable", 2);
			Application.OpenURL(UserProfile.instance.RateUsURL);
			OnClose();
		}
	}
	public void OnClosePressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
			OnClose();
		}
	}
    #endregion

    #region INTERNAL_METHODS
    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }
    #endregion
}
