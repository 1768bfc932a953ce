/*
 * Drives the in-game pause popup. On enable it blocks input briefly, marks the game as paused,
 * locks the orientation and slides in an objective panel chosen for the current level. One second
 * later it unlocks the orientation and lets Escape or an outside click close the popup. Closing
 * plays a slide-out animation and pops the screen stack, and OnDisable resumes play unless the
 * exit path has set isQuitPressed.
 */
using DG.Tweening;
using LannoLin;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class GamePaused : MonoBehaviour
{
	public Transform SettingContent;

	[HideInInspector]
	public bool isPanelOpen;

	/// <summary>
	/// Stops OnCloseAnimation from restarting its tweens if close is triggered twice.
	/// </summary>
	private bool isCloseCalled;

	private bool isOtherClickEnable;

	private bool isQuitPressed;

	private void OnEnable()
	{
		Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
		GamePlayUI.instance.isGamePaused = true;
		Singleton<OrientationDetector>.Instance.LockOrientation();
		isCloseCalled = false;
		// Everything below, including the delayed enabling of outside clicks and the orientation
		// unlock, runs only if this asset loads.
		LevelObjectivePausePrefabContainer levelObjectivePausePrefabContainer = (LevelObjectivePausePrefabContainer)Resources.Load("Scriptables/LevelObjectivePausePrefabContainer");
		if (levelObjectivePausePrefabContainer != null)
		{
			GameObject gameObject = null;
			// When ObjectiveRoot has an img-gameobjective-22 child, a dedicated prefab is used.
			// Otherwise the name is built from the objective value as two digits, e.g. 7 gives
			// Level-Objective-Pause-07.
			if (GamePlayUI.instance.ObjectiveRoot.Find("img-gameobjective-22") != null)
			{
				gameObject = levelObjectivePausePrefabContainer.SpawnPrefab("Level-Objective-Pause-00-22");
			}
			else
			{
                gameObject = levelObjectivePausePrefabContainer.SpawnPrefab("Level-Objective-Pause-" + ((int)GamePlayUI.instance.thisLevelObjective).ToString("00"));
			}
			Singleton<FlurryController>.Instance.LogFlurryScreen("Pause_Screen", isSendAnalytics: false, isSessionCountCheck: true, "Flurry;GoogleAnalytics;Firebase");

			if (gameObject != null)
			{
				gameObject.transform.SetParent(base.transform);
				// Placed above the view, then tweened down to y -63 over 0.4 s.
				gameObject.GetComponent<RectTransform>().localPosition = new Vector3(0f, 580f, 0f);
				gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 0f);
				gameObject.transform.localScale = Vector3.one;
				gameObject.SetActive(value: true);
				gameObject.GetComponent<RectTransform>().DOLocalMoveY(-63f, 0.4f).SetEase(Ease.Flash);
			}
			isOtherClickEnable = false;
			Invoke("EnableOtherClick", 1f);
		}
	}

	private void EnableOtherClick()
	{
		Singleton<OrientationDetector>.Instance.UnlockOrientation();
		isOtherClickEnable = true;
	}

	private void OnDisable()
	{
		// Quitting leaves the level through GamePlayUI, so the resume here is skipped.
		if (!isQuitPressed)
		{
			GamePlayUI.instance.isGamePaused = false;
			GamePlayUI.instance.ResumeGame();
		}
	}

	private void Update()
	{
		// Escape needs only isOtherClickEnable, not the input lock.
		if (Input.GetKeyDown(KeyCode.Escape) && isOtherClickEnable)
		{
			onClose();
		}
	}

	private void OnCloseAnimation()
	{
		if (!isCloseCalled)
		{
			isCloseCalled = true;
            foreach (Transform item in base.transform)
            {
                if (item.name.Equals("Paused-Content"))
                {
                    // The main content slides further down (-1500) than the other children (-900),
                    // all over 0.5 s.
                    item.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0f, -1500f), 0.5f);
                }
                else
                {
                    item.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0f, -900f), 0.5f);
                }
            }
            GetComponent<DOTweenAnimation>().DORestartById("1");
		}
	}

	public void OnExitButtonPressed(Button clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
			Invoke("OnExit", 0.4f);
		}
	}

	public void OnOtherPlaceClicked()
	{
		if (isOtherClickEnable && InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			onClose();
		}
	}

	private void OnExit()
	{
		// Set before the quit call so that OnDisable does not resume the game.
		isQuitPressed = true;
		OnCloseAnimation();
		GamePlayUI.instance.OnQuitButtonPressed();
	}

	public void ActivateSettingsPanel()
	{
		GamePlayUI.instance.isGamePaused = true;
		Singleton<StackManager>.Instance.SpawnUIScreen("PausedScreen");
		isPanelOpen = true;
		GetComponent<Image>().enabled = true;
		GetComponent<BoxCollider2D>().enabled = true;
		// Keeps x and y and sets the depth to -481.
		GetComponent<RectTransform>().anchoredPosition3D = new Vector3(GetComponent<RectTransform>().anchoredPosition3D.x, GetComponent<RectTransform>().anchoredPosition3D.y, -481f);
	}

	public void OnResumeButtonPressed(Button clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Circlebutton_green);
			Invoke("onClose", 0.4f);
		}
	}

	private void onClose()
	{
		OnCloseAnimation();
		Singleton<StackManager>.Instance.OnBackButtonPressed();
	}
}
