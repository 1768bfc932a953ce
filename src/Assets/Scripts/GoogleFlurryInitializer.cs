/*
 * Sends three age-popup events to FlurryController as screen logs, each with a fixed event name
 * and the same flags (true, false); the class keeps no state of its own.
 */
using UnityEngine;

/// <summary>
/// Logs the age popup's events (EnterAge) through the FlurryController.
/// </summary>
public class GoogleFlurryInitializer : Singleton<GoogleFlurryInitializer>
{
	public void LogFlurryEventForAgePopupOpen()
	{
		Singleton<FlurryController>.Instance.LogFlurryScreen("Age_Popup_Open", true, false);
	}

	public void LogFlurryEventForAgeEntered()
	{
		Singleton<FlurryController>.Instance.LogFlurryScreen("Age_Entered", true, false);
	}

	public void LogFlurryEventForAgeEnteredAbove13()
	{
		Singleton<FlurryController>.Instance.LogFlurryScreen("Age_Entered_Above_13", true, false);
	}
}
