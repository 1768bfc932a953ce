/*
 * Small lives display. On enable it shows the current lives count, subscribes to LifeController's
 * count and timer events, and asks the controller to refresh timer data so the timer text is
 * filled. The subscriptions are removed on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class LifePanel : MonoBehaviour
{
	public Text txtLives;
	public Text txtTimer;
	
	private void OnEnable()
	{
		txtLives.text = Singleton<LifeController>.Instance.livesCount.ToString();

		LifeController.OnLifeCountUpdatedEvent += LifeController_OnLifeCountUpdatedEvent;
		LifeController.OnLifeTimerUpdateEvent += LifeController_OnLifeTimerUpdateEvent;

		Singleton<LifeController>.Instance.RefreshTimerData();
	}

	void OnDisable()
	{
		LifeController.OnLifeCountUpdatedEvent -= LifeController_OnLifeCountUpdatedEvent;
		LifeController.OnLifeTimerUpdateEvent -= LifeController_OnLifeTimerUpdateEvent;
	}

    /// <summary>
    /// With infinite lives, the count shows as an infinity sign. Otherwise it shows the number, and
    /// the timer switches to the localized full label once the controller's count equals its
    /// maximum.
    /// </summary>
    private void LifeController_OnLifeCountUpdatedEvent(int livesCount, bool isInfiniteLives)
    {
       if (!isInfiniteLives)
        {
            txtLives.text = livesCount.ToString();
            if (Singleton<LifeController>.Instance.livesCount == Singleton<LifeController>.Instance.maxLivesCount)
            {
                txtTimer.setTextWithID("txt_full");
            }
        }
        else
        {
            txtLives.text = "∞";
        }
    }


    private void LifeController_OnLifeTimerUpdateEvent(string remainingTime, bool isInfiniteLives)
    {
        if (!isInfiniteLives)
        {
            // A remaining-time string containing "FULL" is replaced by the localized label. Any
            // other string, and every string in infinite mode, is shown as received.
            if (remainingTime.Contains("FULL"))
            {
                txtTimer.setTextWithID("txt_full");
            }
            else
            {
                txtTimer.text = remainingTime;
            }
        }
        else
        {
            txtTimer.text = remainingTime;
        }
    }
}
