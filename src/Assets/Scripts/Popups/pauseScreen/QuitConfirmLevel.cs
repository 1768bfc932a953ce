/*
 * Pause-time popup asking whether to leave the current level. Enabling it pauses play, shows one
 * heart more than the remaining lives, and shows either the cage-mode fairy or the regular
 * fairies. Keep Playing and Close pop the stack, after which OnDisable unpauses, resumes and hides
 * the power panel. Quit logs the quit of an unscored level, pops the stack, stops the background,
 * starts the level quit and sets isQuittingGame, which OnDisable reads to skip resuming.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LannoLin.Controllers;

public class QuitConfirmLevel : MonoBehaviour
{
    /// <summary>
    /// Reset on every enable, so an earlier quit does not affect the next opening.
    /// </summary>
    private bool isQuittingGame = false;

    public Transform CagemodeFairy;
    public List<Transform> RegularModeFairy = new List<Transform>();
    #region --User Actions--

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(Constants.inputDisableDelay);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
            OnClose();
        }
    }

    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed();
    }

    public void OnKeepPlayingButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(Constants.inputDisableDelay);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);
            Invoke("OnClose", Constants.inputDisableDelay);
        }
    }

    void flurryEntry()
    {
        // The special-episode flag is passed only when an episode manager exists. Example: if
        // level 12's saved score is 0 or less, a "Level_12_Quit" event is logged; a level with a
        // positive score logs nothing.
        LevelData levelSession = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel,EpisodeScreenManager.instance!=null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);
        if (levelSession != null && levelSession.LevelScore <= 0)
        {
            Singleton<FlurryController>.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Quit", true);
        }
    }

    public void OnQuitButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(Constants.inputDisableDelay);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton,ButtonTypes.Circlebutton_orange);
            flurryEntry();
            Invoke("OnQuit", Constants.inputDisableDelay);
        }
    }

    void OnQuit()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed();
        GamePlayUI.instance.gameplayBG.Stop();
        if (GamePlayUI.instance != null)
        {
            // The flag tells OnDisable that the level is being left, so it must not resume play.
            GamePlayUI.instance.OnLevelQuit(0.4f);
            isQuittingGame = true;
        }
    }


    #endregion

    void OnEnable()
    {
        GamePlayUI.instance.isGamePaused = true;
        isQuittingGame = false;
        SetHearts();
       
        // Cage mode shows only the cage fairy; otherwise every regular fairy is shown and the cage
        // fairy is hidden.
        if(GamePlayUI.instance.IsCageMode)
        {
            CagemodeFairy.gameObject.SetActive(true);
            foreach (Transform fairyTransform in RegularModeFairy)
            {
                fairyTransform.gameObject.SetActive(false);
            }
        }
        else
        {
            CagemodeFairy.gameObject.SetActive(false);
            foreach (Transform fairyTransform in RegularModeFairy)
            {
                fairyTransform.gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Shows the first livesCount + 1 of the five heart children and hides the rest. Example: 2
    /// lives show hearts 0 to 2. The container needs at least five children.
    /// </summary>
    void SetHearts()
    {
        Transform heartsContainer = transform.Find("MainContent/Content/Image-Hearts");
        for (int i = 0; i < 5; i++)
        {
            if (i < Singleton<LifeController>.Instance.livesCount + 1)
            {
                heartsContainer.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                heartsContainer.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Unpausing always happens. Resuming and hiding the power panel happen only when the popup
    /// closed without a quit.
    /// </summary>
    void OnDisable()
    {
        if (GamePlayUI.instance != null)
        {
            GamePlayUI.instance.isGamePaused = false;
            if (!isQuittingGame)
            {
                GamePlayUI.instance.ResumeGame();
                GamePlayUI.instance.ShowPowerPanel(0, false);
            }
        }
    }
}
