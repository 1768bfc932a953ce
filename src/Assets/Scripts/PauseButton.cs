/*
 * Drives the in-game pause button. Enabling it resets the position, marks the button visible after
 * 0.3 s, and follows orientation changes. Hide and Show slide it with DOTween. PauseGame opens the
 * pause screen only when GamePlayUI's flags allow it and the button is visible.
 */
using DG.Tweening;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class PauseButton : MonoBehaviour
{
	public Button btnPause;

	[HideInInspector]
	public bool isPauseButtonActivated;

	private Vector3 CurrentPos;

	public RectTransform thisRect;

	/// <summary>
	/// PauseGame only checks this flag, so taps during the show delay or after hiding are ignored.
	/// </summary>
	private bool isPauseButtonVisible;

	private void Awake()
	{
	}

	private void OnEnable()
	{
		// The listener is added on every enable, and nothing here removes it.
		btnPause.onClick.AddListener(delegate
		{
			if (InputController.canInput)
			{
				Singleton<InputController>.Instance.DisableInputForDelay(0.6f);
				PauseGame();
			}
		});
		thisRect.anchoredPosition = new Vector3(-10f, -150f, 0f);
		Invoke("SetPauseButtonVisible", 0.3f);
		OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
	}

	private void OnDisable()
	{
		OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
	}

	private void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
	{
		thisRect.anchoredPosition = new Vector3(-10f, -150f, 0f);
		Invoke("SetPauseButtonVisible", 0.3f);
	}

	private void SetPauseButtonVisible()
	{
		isPauseButtonVisible = true;
	}

	private void SetPauseButtonInvisible()
	{
		isPauseButtonVisible = false;
	}

	private void SetAnchor()
	{
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			// LandscapeLeft pins the button to the top-right corner; every other orientation pins
			// it to the bottom-right.
			thisRect.anchorMin = new Vector2(1f, 1f);
			thisRect.anchorMax = new Vector2(1f, 1f);
			thisRect.pivot = new Vector2(1f, 1f);
		}
		else
		{
			thisRect.anchorMin = new Vector2(1f, 0f);
			thisRect.anchorMax = new Vector2(1f, 0f);
			thisRect.pivot = new Vector2(1f, 0f);
		}
	}

	public void HidePauseButton()
	{
		// Slides to (100, -150) over 0.3 s, then disables the Animator and scales to zero so it
		// stays hidden.
		thisRect.DOAnchorPos(new Vector2(100f, -150f), 0.3f).OnComplete(delegate
		{
			thisRect.GetComponent<Animator>().enabled = false;
			thisRect.transform.localScale = Vector3.zero;
		});
		isPauseButtonVisible = false;
		Invoke("SetPauseButtonInvisible", 0.2f);
	}

	public void ShowPauseButton()
	{
		thisRect.transform.localScale = Vector3.one;
		thisRect.GetComponent<Animator>().enabled = true;
		// Reverses Hide: scale and Animator come back first, then it slides to (-10, -150) and
		// becomes tappable after 0.2 s.
		thisRect.DOAnchorPos(new Vector3(-10f, -150f), 0.3f);
		Invoke("SetPauseButtonVisible", 0.2f);
	}

	public void PauseGame(bool isPauseGame = false)
	{
		// Help on screen blocks pausing unless isPauseGame is true. For example, isHelpOnScreen =
		// true with isPauseGame = true still pauses, provided no on-fire help or power is active.
		if (!GamePlayUI.instance.onFireHelpViewFlag && (!GamePlayUI.instance.isHelpOnScreen || isPauseGame) && !GamePlayUI.instance.isPowerInUse && isPauseButtonVisible)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(1f);
			Singleton<StackManager>.Instance.SpawnUIScreen("GamePauseScreen", addOnTop: false, 0.5f, isInteractionDisabled: true);
			GamePlayUI.instance.PauseGame();
		}
	}
}
