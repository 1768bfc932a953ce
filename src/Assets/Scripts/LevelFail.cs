/*
 * Drives the level-failed screen. When enabled, it resets several cross-screen flags and plays the
 * fail sound, then the background music. It runs SetHearts to show the lives row and animate the
 * lost heart, and records this attempt in the level's saved data, optionally syncing it to the
 * database. It can also attach an offer screen. The close and replay buttons leave through
 * StackManager after a short delay, and replay also sets boost flags. On disable it destroys the
 * offer and the copied objective rows and hides the objective icons.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LannoLin.Controllers;
using System.Collections.Generic;
using System;

public class LevelFail : MonoBehaviour, INavigationController
{
    /// <summary>
    /// The template's parent holds the rows copied by ShowLevelObjective. Its grandparent holds the
    /// ObjectiveContent, ObjectiveContent-Over and Objectives-Content icon groups. OnDisable
    /// destroys every active child of that parent.
    /// </summary>
    public Transform ObjectiveTemplate; //prefab;
    /// <summary>
    /// Holds five heart children, indexed 0 to 4, read by SetHearts; infHeartRoot is shown in its
    /// place while the infinite-lives timer runs.
    /// </summary>
    public Transform heartRoot;
    public Transform infHeartRoot;
    public AudioClip EnableSound;
    /// <summary>
    /// Reparented onto whichever heart is being lost, then hidden again after one second.
    /// </summary>
    public Transform HeartAnimation;
    public AudioClip HeartBreakSound;
    /// <summary>
    /// Set only when an offer is available in OnEnable, and destroyed in OnDisable.
    /// </summary>
    GameObject offerscreen;
    // Use this for initialization
    void Start()
    {
        // Registers this screen with StackManager's prespawned list, skipping the add when
        // Contains already finds an equal entry.
        PrespawedScreen screentodisable = new PrespawedScreen(this.gameObject, false);
        if (!StackManager.Instance.prespawedScreens.Contains(screentodisable))
        {
            StackManager.Instance.prespawedScreens.Add(screentodisable);
        }
    }
    public bool OnBackButton()
    {
        // Hides the hard-level particle text and closes the Facebook panel before the back action
        // completes.
        GetComponent<ResetHardLevelDesign>().txtHardParticle.SetActive(false);
        transform.Find("LevelFailed-Content/FacebookContainer").GetComponent<FacebookPanel>().ExitFacebookPanel();
        return true;
    }
    public void OnCloseButtonPressed(Transform clickedButton)
    {
        // Input stays blocked for 0.5 seconds, the same delay before OnClose pops the screen, so a
        // second tap in that window is ignored.
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
            Invoke("OnClose", 0.5f);
        }
    }
    public void OnReplayButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            // Sets the call-boost flag on the episode data when the episode screen exists, and on
            // the static fallback otherwise. OnEnable clears these flags, so they come only from
            // this press.
            if (EpisodeScreenManager.instance != null)
            {
                EpisodeScreenManager.instance.EpisodeData._callBoostScreen = true;
            }
            else
            {
                EpisodeScreenManager.CallBoostOnLevelFailed = true;
            }
            StackManager.Instance.CallBoost = true;
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);
            Invoke("OnClose", 0.4f);
        }

    }
    /// <summary>
    /// After 0.4 seconds, spawns the GamePlay screen and adds the four gameplay components to its
    /// root panel. It then despawns this screen and shows the objective one second later.
    /// </summary>
    IEnumerator StartGame(int level)
    {
        yield return new WaitForSeconds(0.4f);

        StackManager.Instance.SpawnUIScreen("GamePlay", true, 0.7f);
        GameObject GamePlayScreen = GamePlayUI.instance.GamePlayRootPanel;
        GamePlayScreen.AddComponent<GameProcess>();
        GamePlayScreen.AddComponent<GamePlay>();
        GamePlayScreen.AddComponent<LevelReader>();
        GamePlayScreen.AddComponent<MatchIndicator>();
        this.gameObject.OnWindowDepawned();
        GamePlayUI.instance.Invoke("ShowGameObjective", 1);
    }
    void OnClose()
    {
        StackManager.Instance.OnBackButtonPressed();
    }

    /// <summary>
    /// Shows, in each of the three icon groups, only the icon for this level's objective. It then
    /// shows the lives row and plays the break animation on the first missing heart. With 2 lives,
    /// hearts 0 and 1 are shown, heart 2 is shown and becomes the one to break, and hearts 3 and 4
    /// are hidden. With 5 lives, or under the infinite timer, the index stays -1 and no heart
    /// breaks.
    /// </summary>
    IEnumerator SetHearts()
    {
        int LifeReduceIndex = -1;
        heartRoot.gameObject.SetActive(false);
        infHeartRoot.gameObject.SetActive(false);
        HeartAnimation.gameObject.SetActive(false);
        foreach (Transform transform in ObjectiveTemplate.parent.parent.Find("ObjectiveContent"))
        {
            transform.gameObject.SetActive(false);
        }
        foreach (Transform transform in ObjectiveTemplate.parent.parent.Find("ObjectiveContent-Over"))
        {
            transform.gameObject.SetActive(false);
        }
		foreach (Transform transform in ObjectiveTemplate.parent.parent.Find("Objectives-Content"))
		{
			transform.gameObject.SetActive(false);
		}


		// Child names end in the integer value of the level objective, so each group needs a child
		// named objective-N for every objective that can occur.
		ObjectiveTemplate.parent.parent.Find("ObjectiveContent-Over/objective-"+(int)GamePlayUI.instance.thisLevelObjective).gameObject.SetActive(true);
        ObjectiveTemplate.parent.parent.Find("ObjectiveContent/objective-" + (int)GamePlayUI.instance.thisLevelObjective).gameObject.SetActive(true);
		ObjectiveTemplate.parent.parent.Find("Objectives-Content/objective-" + (int)GamePlayUI.instance.thisLevelObjective).gameObject.SetActive(true);

        if (LifeController.Instance.isInfiniteTimer)
        {
            infHeartRoot.gameObject.SetActive(true);
        }
        else
        {
            heartRoot.gameObject.SetActive(true);
            // The loop always reads five children of heartRoot, so it needs at least that many.
            for (int i = 0; i < 5; i++)
            {
                if (i < LifeController.Instance.livesCount)
                {
                    heartRoot.GetChild(i).gameObject.SetActive(true);
                    heartRoot.GetChild(i).GetComponent<Image>().enabled = true;
                }
                else
                {
                    if (LifeReduceIndex == -1)
                    {
                        LifeReduceIndex = i;

                        heartRoot.GetChild(LifeReduceIndex).gameObject.SetActive(true);
                        heartRoot.GetChild(LifeReduceIndex).GetComponent<Image>().enabled = true;
                    }
                    else
                    {
                        heartRoot.GetChild(i).gameObject.SetActive(false);
                        heartRoot.GetChild(i).GetComponent<Image>().enabled = true;
                    }
                }
            }
            // The 0.3-second pause lets the hearts appear before the lost one breaks.
            yield return new WaitForSeconds(0.3f);
        }
        if (LifeReduceIndex > -1)
        {
            // The false argument drops the animation's old world position, so the anchored
            // position set next is relative to the lost heart.
            HeartAnimation.SetParent(heartRoot.GetChild(LifeReduceIndex).transform, false);
            HeartAnimation.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -400);
            HeartAnimation.gameObject.SetActive(true);
            // Hides the heart's static image so only the break animation is visible.
            heartRoot.GetChild(LifeReduceIndex).GetComponent<Image>().enabled = false;
            if (AudioManager.isSoundEnabled)
            {
                this.audioSource().PlayOneShot(HeartBreakSound);
            }
            heartRoot.GetChild(LifeReduceIndex).GetComponent<Image>().enabled = false;
            yield return new WaitForSeconds(1f);
            HeartAnimation.gameObject.SetActive(false);
            // The heart object is hidden but its Image is re-enabled, so the heart displays
            // normally the next time SetHearts activates it.
            heartRoot.GetChild(LifeReduceIndex).gameObject.SetActive(false);
            heartRoot.GetChild(LifeReduceIndex).GetComponent<Image>().enabled = true;
        }
    }
    void OnEnable()
    {
        // Clears boost and unlock flags left from earlier screens, so only a replay press on this
        // screen sets them again.
        StackManager.Instance.CallBoost = false;
        LevelComplete.pressedNext = false;
        if (EpisodeScreenManager.instance != null)
        {
            EpisodeScreenManager.instance.EpisodeData._unlockLevel = false;
            EpisodeScreenManager.instance.EpisodeData._callBoostScreen = false;
        }
        GamePlayUI.instance.HasWatchedVideoInRescue = false;
        StartupOfferController.Instance.doShowPopup = true;
        StartCoroutine("SetHearts");
        GamePlayUI.instance.isGamePaused = true;
        GamePlayUI.instance.gameplayBG.Stop();
        if (AudioManager.isSoundEnabled)
        {
            this.audioSource().PlayOneShot(EnableSound);
        }
        // Music starts after the fail sound's length even when sound is off, so EnableSound must
        // be assigned because its length is always read.
        Invoke("PlayBackGroundSound", EnableSound.length);
        LevelData leveldata = null;
        // In Cage mode no stats are recorded and leveldata stays null.
        if (UserProfile.instance.levelmode != UserProfile.LevelMode.Cage)
        {
            leveldata = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);
			if (leveldata!= null)
            {
                // Stats merge only while the level has never been scored. Each counter keeps the
                // larger of the stored and current values, so a stored TapBlasts of 12 against 9
                // this attempt stays 12.
                if (leveldata.LevelScore <= 0)
                {
                    leveldata.PowersCreated = leveldata.PowersCreated > GamePlayUI.instance.PowersCreated ? leveldata.PowersCreated : GamePlayUI.instance.PowersCreated;
                    leveldata.TapBlasts = leveldata.TapBlasts > GamePlayUI.instance.TapBlasts ? leveldata.TapBlasts : GamePlayUI.instance.TapBlasts;
                    leveldata.RainbowTapCounts = leveldata.RainbowTapCounts > GamePlayUI.instance.RainbowTapCounts ? leveldata.RainbowTapCounts : GamePlayUI.instance.RainbowTapCounts;
                    leveldata.PowerCombinationsWithRainbow = leveldata.PowerCombinationsWithRainbow > GamePlayUI.instance.PowerCombinationsWithRainbow ? leveldata.PowerCombinationsWithRainbow : GamePlayUI.instance.PowerCombinationsWithRainbow;
                    leveldata.PowerCombinationsWithoutRainbow = leveldata.PowerCombinationsWithoutRainbow > GamePlayUI.instance.PowerCombinationsWithoutRainbow ? leveldata.PowerCombinationsWithoutRainbow : GamePlayUI.instance.PowerCombinationsWithoutRainbow;
                    leveldata.DiagonalStripesCreated = leveldata.DiagonalStripesCreated > GamePlayUI.instance.DiagonalStripesCreated ? leveldata.DiagonalStripesCreated : GamePlayUI.instance.DiagonalStripesCreated;
                    leveldata.TwoRainbowCombined = leveldata.TwoRainbowCombined > GamePlayUI.instance.TwoRainbowCombined ? leveldata.TwoRainbowCombined : GamePlayUI.instance.TwoRainbowCombined;

                    switch (GamePlayUI.instance.currentLevelDifficulty)
                    {
                        case LevelDifficulty.Hard:
                            leveldata.HardLevelRetry++;
                            break;
                        case LevelDifficulty.MediumPlus:
                            leveldata.MediumPlusLevelRetry++;
                            break;
                        case LevelDifficulty.Medium:
                            leveldata.MediumLevelRetry++;
                            break;
                        case LevelDifficulty.EasyMedium:
                            leveldata.EasyMediumLevelRetry++;
                            break;
                        case LevelDifficulty.Easy:
                            leveldata.EasyLevelRetry++;
                            break;
                        case LevelDifficulty.Special:
                            leveldata.SpecialLevelRetry++;
                            break;
                    }

                    Singleton<SessionManager>.Instance.UpdateTotalRetries();
                    leveldata.ObjectiveType = GamePlayUI.instance.thisLevelObjective.ToString();
                    // The total is recomputed as the sum of the six per-difficulty retry counters,
                    // including the one just incremented.
                    leveldata.TotalLevelRetry = leveldata.HardLevelRetry + leveldata.MediumPlusLevelRetry + leveldata.MediumLevelRetry + leveldata.EasyMediumLevelRetry + leveldata.EasyLevelRetry+leveldata.SpecialLevelRetry;
                    leveldata.LevelType = GamePlayUI.instance.currentLevelDifficulty.ToString();
                    if (Constants.isOneSignalEnable)
                    {
                        OneSignalController.Instance.SetTag("LastLevelTotalRetry", leveldata.TotalLevelRetry.ToString());
                        OneSignalController.Instance.SetTag("UserLastLevel", leveldata.LevelNo.ToString());
                    }
                    FlurryController.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Retry", true, true, "Flurry;GoogleAnalytics;Firebase");

                }
                UserProfile.instance.UpdateLevelData(leveldata, true, false);
            }
            else
            {
                // With no stored record, a default node is created and fetched again. This
                // attempt's stats are copied in directly, and current coin and gem balances are
                // captured only on this path.
                UserProfile.instance.CreatenodeWithDefaultValue(UserProfile.CurrentLevel, EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);
                leveldata = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);
                leveldata.PowersCreated = GamePlayUI.instance.PowersCreated;
                leveldata.PowerCombinationsWithoutRainbow = GamePlayUI.instance.PowerCombinationsWithoutRainbow;
                leveldata.PowerCombinationsWithRainbow = GamePlayUI.instance.PowerCombinationsWithRainbow;

                leveldata.TapBlasts = GamePlayUI.instance.TapBlasts;
                leveldata.RainbowTapCounts = GamePlayUI.instance.RainbowTapCounts;
                leveldata.DiagonalStripesCreated = GamePlayUI.instance.DiagonalStripesCreated;
                leveldata.TwoRainbowCombined = GamePlayUI.instance.TwoRainbowCombined;
                leveldata.ObjectiveType = GamePlayUI.instance.thisLevelObjective.ToString();
                leveldata.TotalCoins = UserProfile.CurrencyBalance;
                leveldata.TotalGems = UserProfile.GemsBalance;
                switch (GamePlayUI.instance.currentLevelDifficulty)
                {
                    case LevelDifficulty.Hard:
                        leveldata.HardLevelRetry++;
                        break;
                    case LevelDifficulty.MediumPlus:
                        leveldata.MediumPlusLevelRetry++;
                        break;
                    case LevelDifficulty.Medium:
                        leveldata.MediumLevelRetry++;
                        break;
                    case LevelDifficulty.EasyMedium:
                        leveldata.EasyMediumLevelRetry++;
                        break;
                    case LevelDifficulty.Easy:
                        leveldata.EasyLevelRetry++;
                        break;
                    case LevelDifficulty.Special:
                        leveldata.SpecialLevelRetry++;
                        break;
                }
                leveldata.TotalLevelRetry = leveldata.HardLevelRetry + leveldata.MediumPlusLevelRetry + leveldata.MediumLevelRetry + leveldata.EasyMediumLevelRetry + leveldata.EasyLevelRetry+leveldata.SpecialLevelRetry;
                leveldata.LevelType = GamePlayUI.instance.currentLevelDifficulty.ToString();
            }
             UserProfile.instance.UpdateLevelData(leveldata, true, false);
        }
        // Syncing requires the sync flag, an internet connection and an existing episode screen
        // that is not a special episode.
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable() == true)
        {
            if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode == false)
            {
                DataBaseManager.Instance.UpdateUserLevelData(leveldata);
                DataBaseManager.Instance.UpdateUserProfileData(false, null, false);
            }
        }

        Invoke("SetTitleText", 0.1f);
        // OnDisable removes this subscription, so each enable adds exactly one handler.
        OrientationDetector.OnOrientationChanged += HandleOnOrientationChangedLevelFail;
        // The offer screen replaces the Facebook container. Its scale is 1 in portrait and 0.8 in
        // landscape. Its anchored position is set while it is under the canvas, and it is then
        // moved under this screen with its world position kept.
        if (Singleton<OfferController>.Instance.isOfferAvailable)
        {
            transform.Find("LevelFailed-Content/FacebookContainer").gameObject.SetActive(false);
            offerscreen = StackManager.Instance.GetUIScreen("OfferScreen-LevelComplete");
            offerscreen.GetComponent<OfferScreen>().lastScreen = "LevelFail";
            offerscreen.transform.SetParent(GameUIController.Instance.UICanvas.transform);
            if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
            {
                offerscreen.transform.localScale = Vector3.one;
            }
            else
            {
                offerscreen.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            }
            offerscreen.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -20, -500);
            offerscreen.GetComponent<RectTransform>().SetParent(this.transform, true);
            offerscreen.SetActive(true);
        }

        FlurryController.Instance.LogFlurryScreen("Level_Failed", false, true, "Flurry;GoogleAnalytics;Firebase");
        
    }
    void StartupOfferController_OnStartupOfferStarted()
    {
        // Input is blocked for one second, covering the 0.5-second delay before the startup screen
        // spawns.
        InputController.Instance.DisableInputForDelay(1f);
        StartCoroutine(SpawnUIScreenWithDelay("StartupScreen"));
    }
    IEnumerator SpawnUIScreenWithDelay(string screenName)
    {
        yield return new WaitForSeconds(0.5f);
        StackManager.Instance.SpawnUIScreen(screenName, false, true);
    }
    void PlayBackGroundSound()
    {
        if (AudioManager.isMusicEnabled)
        {
            // Plays the AudioSource's own assigned clip, and only when music is enabled.
            this.audioSource().Play();
        }
    }
    void SetTitleText()
    {
        // Fills the localized txt_levelFailed header text with the current level number in place
        // of the ### token.
        transform.Find("LevelFailed-Content/MainContent/Top-Panel/Image-Header").Find("Text").GetComponent<Text>().setFormattedTextWithID("txt_levelFailed",new TextFormation("###",UserProfile.CurrentLevel.ToString()));
    }
    public void HandleOnOrientationChangedLevelFail(ScreenOrientation obj)
    {
    }
    public void OnLikeLevelButtonPressed()
    {
    }
    public void OnDislikeLevelButtonPressed()
    {
    }
    public void EnableLikeLevelPanel() { }
    void OnDisable()
    {
        // Removes the offer screen created in OnEnable, since it was parented under this screen.
        if(offerscreen!=null)
        {
            Destroy(offerscreen);
        }
        if(GamePlayUI.instance != null)
        {
            GamePlayUI.instance.isGamePaused = true;
        }
        
        // Copied objective rows are told apart from hidden ones by being active, and only active
        // children are destroyed.
        foreach (Transform transform in ObjectiveTemplate.parent)
        {
            if (transform.gameObject.activeSelf)
            {
                Destroy(transform.gameObject);
            }
        }
        foreach (Transform transform in ObjectiveTemplate.parent.parent.Find("ObjectiveContent"))
        {
            transform.gameObject.SetActive(false);
        }
        foreach (Transform transform in ObjectiveTemplate.parent.parent.Find("ObjectiveContent-Over"))
        {
            transform.gameObject.SetActive(false);
        }
		foreach (Transform transform in ObjectiveTemplate.parent.parent.Find("Objectives-Content"))
		{
			transform.gameObject.SetActive(false);
		}
        OrientationDetector.OnOrientationChanged -= HandleOnOrientationChangedLevelFail;
    }
    /// <summary>
    /// For each active objective on the gameplay screen, creates a row from the template and copies
    /// the objective's sprite into child 0 and its count text into child 1.
    /// </summary>
    void ShowLevelObjective()
    {
        foreach (Transform transform in GamePlayUI.instance.ObjectiveRoot)
        {
            if (transform.gameObject.activeSelf)
            {
                Transform objective = GameObject.Instantiate(ObjectiveTemplate);
                objective.SetParent(ObjectiveTemplate.parent);
                objective.localScale = Vector3.one;
                objective.localPosition = Vector3.one;
                objective.GetChild(0).GetComponent<Image>().sprite = transform.Find("img-objective").GetComponent<Image>().sprite;
                objective.GetChild(1).GetComponent<Text>().text = transform.Find("txt-Count").GetComponent<Text>().text;
                objective.gameObject.SetActive(true);
            }
        }
    }
}
