/*
 * Mirrors the level gift countdown into a Text. While enabled, it subscribes to the timer
 * controller's static update event and writes each string it receives.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LevelGiftEventTimer : MonoBehaviour
{
	public Text txtTimer;

	private void OnEnable()
	{
		LevelGiftEventTimerController.OnLevelGiftTimerUpdateEvent += LevelGiftEventTimerController_OnLevelGiftTimerUpdateEvent;
		if (txtTimer == null) txtTimer = GetComponent<Text>();
	}

	void LevelGiftEventTimerController_OnLevelGiftTimerUpdateEvent(string obj)
	{
		txtTimer.text = obj;
	}

	void OnDisable()
	{
		LevelGiftEventTimerController.OnLevelGiftTimerUpdateEvent -= LevelGiftEventTimerController_OnLevelGiftTimerUpdateEvent;
	}
}
