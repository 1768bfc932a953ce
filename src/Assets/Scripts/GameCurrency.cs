/*
 * Keeps a currency label in step with UserProfile: it listens for currency updates while enabled
 * and asks for the current balance straight away. When doUpdatePosition is set, it also moves the
 * element while the orientation is landscape-left and restores its stored position on disable.
 */
using LannoLin.Controllers;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class GameCurrency : MonoBehaviour
{
	public bool doUpdatePosition;

	public Text txtCurrency;

	private Vector2 localposition;

	private Vector2 newposition = Vector2.zero;
    private void Awake()
    {
    }

	private void OnEnable()
	{

        UserProfile.OnCurrencyUpdated += OnCurrencyUpdatedEvent;
		if (doUpdatePosition)
		{
			// Captured before any orientation shift and put back in OnDisable, so each enable
			// starts from the layout position.
			localposition = base.transform.GetComponent<RectTransform>().anchoredPosition;
			OrientationDetector.OnOrientationChanged += OnOrientationChanged;
			OnOrientationChanged(Singleton<OrientationDetector>.Instance.currentOrientation);
		}
		UserProfile.UpdateCurrencyBalance();
	}

	private void OnOrientationChanged(ScreenOrientation obj)
	{
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			// Offsets the stored position against the rotated screen size scaled by the parent.
			// For example, a 1920x1080 screen at scale 1 with a stored (100, -50) gives (1080,
			// -1920) - (100, -50) = (980, -1870).
			Vector2 a = new Vector2((float)Screen.height * base.transform.parent.localScale.y, -((float)Screen.width * base.transform.parent.localScale.x));
			base.transform.GetComponent<RectTransform>().anchoredPosition = a - localposition;
		}
		else
		{
			base.transform.GetComponent<RectTransform>().anchoredPosition = localposition;
		}
	}

	private IEnumerator ChangePosition(Vector2 pos)
	{
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			if (newposition == Vector2.zero)
				base.transform.GetComponent<RectTransform>().anchoredPosition = pos - localposition;
		}
		else
		{
			base.transform.GetComponent<RectTransform>().anchoredPosition = localposition;
		}
		yield return new WaitForSeconds(0.5f);
	}

	private void OnDisable()
	{
		UserProfile.OnCurrencyUpdated -= OnCurrencyUpdatedEvent;
		if (doUpdatePosition)
		{
			OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
			base.transform.GetComponent<RectTransform>().anchoredPosition = localposition;
		}
	}

	private void OnCurrencyUpdatedEvent(int currentBalance, float delay)
	{
		if (txtCurrency != null)
		{
            // The ##,# format turns 0 into an empty string, so zero is written directly and
            // without the delay.
            if (currentBalance == 0)
            {
                txtCurrency.text = currentBalance.ToString();
            }
            else
            {
                StartCoroutine(UpdateWithDelay(currentBalance, delay));
            }
        }
	}

	private IEnumerator UpdateWithDelay(int currentBalance, float delay)
	{
		yield return new WaitForSeconds(delay);
        // Groups thousands with commas whatever the device culture, e.g. 12345 becomes 12,345.
        txtCurrency.text = currentBalance.ToString("##,#", CultureInfo.InvariantCulture);
    }
}
