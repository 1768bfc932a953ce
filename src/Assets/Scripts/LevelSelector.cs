/*
 * Picks a level to play or edit. The input field holds a level number, which may carry a "_"
 * suffix such as "12_H". UserProfile.LevelName keeps the full text, and
 * UserProfile.SetCurrentLevel receives only the number before the "_", clamped to 1–3000 by the
 * step buttons. Play either spawns the GamePlay screen from a menu, or restarts gameplay in place
 * when opened from GamePlay. In both cases it adds the four gameplay components to the root panel.
 */
using System;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelSelector : MonoBehaviour
{
	public InputField inputLevelNo;
	private int currentlevel;

	private void OnEnable()
	{
		// A stored level name, suffix included, takes precedence over the numeric current level.
		if (UserProfile.LevelName != null)
		{
			this.inputLevelNo.text = UserProfile.LevelName;
		}
		else
		{
			this.inputLevelNo.text = UserProfile.CurrentLevel.ToString();
		}
	}

	private void OnDisable()
	{
	}

	public void OnPreviousButtonPressed()
	{
		// If the field does not parse, the value is 0, which becomes -1 and is clamped to 1. This
		// value is used only when LevelName is empty.
		int.TryParse(this.inputLevelNo.text, out this.currentlevel);
		this.currentlevel--;
		this.currentlevel = Mathf.Clamp(this.currentlevel, 1, 3000);
		if (!string.IsNullOrEmpty(UserProfile.LevelName))
		{
			// Stepping from LevelName drops any suffix: "12_H" becomes "11".
			int level = int.Parse(UserProfile.LevelName.Split(new char[]
			{
				'_'
			})[0]) - 1;
			level = Mathf.Clamp(level, 1, 3000);
			UserProfile.LevelName = level.ToString();
		}
		else
		{
			UserProfile.LevelName = this.currentlevel.ToString();
		}
		this.inputLevelNo.text = UserProfile.LevelName;
		UserProfile.SetCurrentLevel(int.Parse(UserProfile.LevelName.Split(new char[]
		{
			'_'
		})[0]));
	}

	public void OnNextButtonPressed()
	{
		int.TryParse(this.inputLevelNo.text, out this.currentlevel);
		this.currentlevel++;
		this.currentlevel = Mathf.Clamp(this.currentlevel, 1, 3000);
		if (!string.IsNullOrEmpty(UserProfile.LevelName))
		{
			// This mirrors the previous-level step: "12_H" becomes "13", capped at 3000.
			int level = int.Parse(UserProfile.LevelName.Split(new char[]
			{
				'_'
			})[0]) + 1;
			level = Mathf.Clamp(level, 1, 3000);
			UserProfile.LevelName = level.ToString();
		}
		else
		{
			UserProfile.LevelName = this.currentlevel.ToString();
		}
		this.inputLevelNo.text = UserProfile.LevelName;
		UserProfile.SetCurrentLevel(int.Parse(UserProfile.LevelName.Split(new char[]
		{
			'_'
		})[0]));
	}

	public void OnEditButtonPressed()
	{
		UserProfile.LevelName = this.inputLevelNo.text;
		SceneManager.LoadScene("GameEditor");
	}

	public void OnPlayButtonPressed()
	{
		List<string> windowNames = new List<string>();
		foreach (GameObject window in Singleton<StackManager>.Instance.GameWindowStack)
		{
			if (window != null)
			{
				windowNames.Add(window.name);
			}
		}
		UserProfile.LevelName = this.inputLevelNo.text;
		// The second non-null window in the stack is treated as the screen under this one, so the
		// stack needs at least two such windows or the index throws.
		string previousWindow = windowNames[1];
		if (previousWindow == "MainMenu" || previousWindow == "LevelSelector")
		{
			// This screen is popped, GamePlay is spawned, the components are attached, and then
			// this selector is destroyed.
			Singleton<StackManager>.Instance.PopScreeen();
			Singleton<StackManager>.Instance.SpawnUIScreen("GamePlay", true, 0.7f, true);
			GameObject gamePlayRootPanel = GamePlayUI.instance.GamePlayRootPanel;
			gamePlayRootPanel.AddComponent<GameProcess>();
			gamePlayRootPanel.AddComponent<GamePlay>();
			gamePlayRootPanel.AddComponent<LevelReader>();
			gamePlayRootPanel.AddComponent<MatchIndicator>();
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else if (previousWindow == "GamePlay" && !GamePlayUI.instance.isHelpOnScreen)
		{
			GamePlayUI.instance.HidePowerPanel(false);
			GamePlayUI.instance.ResetLevel();
			base.Invoke("StartGamePlay", 0.1f * GamePlay.TimeDecreaseFactor);
		}
	}

	private void StartGamePlay()
	{
		GameObject gamePlayRootPanel = GamePlayUI.instance.GamePlayRootPanel;
		gamePlayRootPanel.AddComponent<GameProcess>();
		gamePlayRootPanel.AddComponent<GamePlay>();
		gamePlayRootPanel.AddComponent<LevelReader>();
		gamePlayRootPanel.AddComponent<MatchIndicator>();
		// The objective appears 1 s (scaled) after the components are added.
		GamePlayUI.instance.Invoke("ShowGameObjective", 1f * GamePlay.TimeDecreaseFactor);
	}

	public void OnCloseButtonPressed()
	{
		Singleton<StackManager>.Instance.OnBackButtonPressed(true);
	}

	public void OnInputValueChanged(string text)
	{
		// Whole text that does not parse, such as "12_H", gives 0 and is clamped to 1. The parse
		// of the part before "_" then replaces that with 12, without clamping, so "5000" passes
		// through as 5000.
		int.TryParse(this.inputLevelNo.text, out this.currentlevel);
		this.currentlevel = Mathf.Clamp(this.currentlevel, 1, 3000);
		int parsedLevel;
		if (int.TryParse(this.inputLevelNo.text.Trim().Split(new char[]
		{
			'_'
		})[0], out parsedLevel))
		{
			this.currentlevel = parsedLevel;
		}
		UserProfile.SetCurrentLevel(this.currentlevel);
		// The raw text is stored, suffix included, so Play and Edit use the exact name typed.
		UserProfile.LevelName = this.inputLevelNo.text;
	}
}
