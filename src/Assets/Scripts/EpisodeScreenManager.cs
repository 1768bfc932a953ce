/*
 * Runs the episode map screen. Each time the screen is enabled, the StateManager coroutine loads
 * level data if it is missing, creates or swaps the episode content prefab, and paints every level
 * node from the player's progress. It then plays the level or episode unlock animation and finally
 * picks one follow-up popup or the boost screen. The EpisodeData flags (_unlockLevel,
 * _unlockEpisode, _callBoostScreen, _ShowTreasureAnim) are the shared state that steers each of
 * these steps, and Resetdata clears the unlock and boost flags once a flow ends. Camera-like
 * panning always goes through BringThisLevelToCenter, which tweens the scroll content with DOTween
 * and locks horizontal scrolling while it moves. Input is disabled at the start of StateManager
 * and is given back by whichever popup branch ends the flow, either directly or through a timed
 * delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

/// <summary>
/// MonoBehaviour on the episode screen root. Its child paths (Right-Side-Panel, Top-Panel) and the
/// episode content prefabs it loads from Resources must keep the names searched with Find here.
/// </summary>
public class EpisodeScreenManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake only when still null, so the first instance to wake keeps the slot. Many
    /// methods read instance.EpisodeData rather than their own field.
    /// </summary>
    public static EpisodeScreenManager instance = null;

    /// <summary>
    /// When false, FillData and LevelUnlockAnimation centre the map on Level-1 instead of the
    /// current level. That lets the first-time intro pan from the start of the map to the player's
    /// level.
    /// </summary>
    private bool IntroDone;
    public EpisodeLevelData EpisodeData;
    public Transform _container_episodeContent;
    public Transform _container_episodeLevel;
    public Transform p_levelUnlock;
    public Transform p_currentLevel;
    public Transform p_starParticle;
    public EpisodeScreenFrameMove _movingObject;
    /// <summary>
    /// When false, StateManager shows the loading screen; when true, it hides the moving frame
    /// instead. OnDisable sets it back to false.
    /// </summary>
    public static bool IntroAnimationRunning = false;
    public List<Color> LevelTextColors;
    public Color lastUnlockedLevelColor = new Color();
    private Transform EntryGate;
    private Transform EndGate;
    public Camera CanvasCamera;
    public AudioClip gateBlast, gateOpen, gateTap, shipAppear, lifeIncrease;
    /// <summary>
    /// Gates FrameBecameVisible and FrameBecameInvisible. StateManager clears it at its start.
    /// Resetdata, OtherPopupCode and FillData (only when viewing the frontier episode) set it
    /// again, so the floating frame copy reacts only once an unlock flow has settled.
    /// </summary>
    private bool MoveFrameToPosition = false;
    public Transform MovingObject_Episode;
    public Text TreasureBoxTimer;
    public static bool CallBoostOnLevelFailed = false;
    private ScrollRect currentScrollrect;
    private Transform CurrentScrollContent = null;
    /// <summary>
    /// Filled from Resources in OnEnable when nothing assigned it in the inspector.
    /// </summary>
    [HideInInspector]
    public QuestDetails questDetails;
    private bool ShowQuestAnimation = false;
    public bool isFromLevelComplete;
    /// <summary>
    /// Starts true, so the first StateManager run after an enable passes false as the second
    /// ShowLoadingScreen argument; later runs pass true. OnDisable restores it to true.
    /// </summary>
    private bool calledFromEnable = true;
    /// <summary>
    /// NonSerialized keeps this at 9 whatever value a scene or prefab stores.
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public int Episode1TreasreIntroLevel = 9;
    /// <summary>
    /// DisplaySalePopup requires this to be true. Both DisplaySalePopup and DisplayOfferPopup set
    /// it to false when they spawn their popup.
    /// </summary>
    private bool DisplayEpisodePopup = true;

    /// <summary>
    /// Builds a fresh EpisodeLevelData on every Awake, including on instances that did not take the
    /// static slot.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        EpisodeData = new EpisodeLevelData();
    }

    /// <summary>
    /// StartCoroutine runs StateManager synchronously up to its first yield. The loading screen and
    /// the input lock therefore start before the quest data and event subscriptions below are set
    /// up.
    /// </summary>
    void OnEnable()
    {
        UIAudioController.Instance.EnableBGSoundForUI();
        // Started by name so that StopCoroutine("StateManager") in EpisodeUnlockAnimation can end
        // this run.
        StartCoroutine("StateManager");
        if (questDetails == null)
        {
            questDetails = (QuestDetails)Resources.Load("Scriptables/QuestDataScriptable");
        }
        // Each subscription here has a matching unsubscription in OnDisable, so handlers fire only
        // while the screen is enabled.
        DayManager_DailyBonus.DailyBonusAvailble += DailyBonusAvailable;
        SessionManager.OnSessionCountUpdate += SessionManager_OnSessionCountUpdate;
        OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
        TournamentController.OnTournamentScreenStatus += TournamentController_OnTournamentScreenStatus;
        LevelGiftEventController.OnLevelGiftEventStarted += LevelGiftEventController_OnLevelGiftEventStarted;
        // Falls back to a scene search by object name. If no object is found, the canvas camera
        // stays null for SetRefrencesForEpsiodeContainer.
        if (CanvasCamera == null)
        {
            var _camera = GameObject.Find("Camera-Episode");
            if (_camera != null)
                CanvasCamera = _camera.GetComponent<Camera>();

        }

        // Filled only once per component, with six entries that match FirstPhaseTotalLevel.
        // FillData indexes it by LevelNo - 1 for levels 1 to 6 and uses each entry as a
        // sprite-name prefix.
        if (FirstPhase.Count == 0)
        {
            FirstPhase.Add(0);
            FirstPhase.Add(1);
            FirstPhase.Add(1);
            FirstPhase.Add(0);
            FirstPhase.Add(0);
            FirstPhase.Add(1);
        }

        // Hides the Right-Side-Panel/DailyReward child on every enable.
        ManagerCageModeButton(false);
        // Promotes any Active quest whose completed count has reached its target to Complete and
        // reports it through UserProfile. For example, count 5 with 5 completed becomes Complete,
        // while 5 with 4 stays Active. ShowQuestAnimation then makes a later popup step play the
        // quest trail.
        List<QuestData> activeQuests = UserProfile.QuestDetails.FindAll(o => o.status == QuestStatus.Active);
        for (int i = 0; i < activeQuests.Count; i++)
        {
            if (activeQuests[i].count <= activeQuests[i].completed_Count)
            {
                activeQuests[i].status = QuestStatus.Complete;
                UserProfile.instance.UpdateQuestStatus(activeQuests[i].id, activeQuests[i].status.ToString());
                ShowQuestAnimation = true;
            }
        }
        // Looks for any quest in Complete state, including ones completed in earlier sessions. The
        // alert icon is only switched on here, never off.
        var Index = UserProfile.QuestDetails.FindIndex(o => o.status == QuestStatus.Complete);
        if (Index > -1)
        {
            transform.Find("Right-Side-Panel/Quest_button/button/alert_icon").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Reacts only while the episode screen is on top of the stack and no boost-screen flow is
    /// pending. The spot ad container is hidden for every status value, including ones with no
    /// matching branch.
    /// </summary>
    private void TournamentController_OnTournamentScreenStatus(TournamentController.TournamentScreen obj)
    {
        if (StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == "EpisodeScreen" && !EpisodeData._callBoostScreen)
        {
            EpisodeScreen.instance.SpotAdContainer.SetActive(false);
            if (obj == TournamentController.TournamentScreen.Start)
            {
                ShowTournamentStartScreen();
            }
            else if (obj == TournamentController.TournamentScreen.Close)
            {
                ShowTournamentCloseScreen();

            }
            else if (obj == TournamentController.TournamentScreen.Win)
            {
                ShowTournamentCompleteScreen();
            }
        }
    }

    /// <summary>
    /// Spawns the winner screen unless an episode unlock is in progress, and only when the top
    /// screen is the main menu or this screen. isRewardpopupViewed is reset to false first.
    /// </summary>
    void ShowTournamentCompleteScreen()
    {
        if (!EpisodeData._unlockEpisode)
        {
            if (StackManager.Instance.PeekScreen().name == "MainMenu" || StackManager.Instance.PeekScreen().name == "EpisodeScreen")
            {
                TournamentController.Instance.isRewardpopupViewed = false;
                StackManager.Instance.SpawnUIScreen("Tournament_Winner");

            }
        }
    }
    /// <summary>
    /// Same guard as the winner screen, but it leaves isRewardpopupViewed untouched.
    /// </summary>
    void ShowTournamentStartScreen()
    {
        if (!EpisodeData._unlockEpisode)
        {
            if (StackManager.Instance.PeekScreen().name == "MainMenu" || StackManager.Instance.PeekScreen().name == "EpisodeScreen")
            {
                StackManager.Instance.SpawnUIScreen("TournamentStartScreen");
            }
        }
    }
    /// <summary>
    /// Same guard as the winner screen. Like the winner path, it resets isRewardpopupViewed before
    /// spawning.
    /// </summary>
    void ShowTournamentCloseScreen()
    {
        if (!EpisodeData._unlockEpisode)
        {
            if (StackManager.Instance.PeekScreen().name == "MainMenu" || StackManager.Instance.PeekScreen().name == "EpisodeScreen")
            {
                TournamentController.Instance.isRewardpopupViewed = false;
                StackManager.Instance.SpawnUIScreen("TournamentClosedScreen");

            }
        }
    }

    /// <summary>
    /// The check is deferred 0.2 s with Invoke instead of running in the handler. Two rotations
    /// inside that window queue two calls.
    /// </summary>
    void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
    {
        Invoke("CheckOrientation", 0.2f);
    }
    /// <summary>
    /// Skipped while a scroll tween is active. Otherwise it pulls the scroll back into range and
    /// recentres on the player's level.
    /// </summary>
    void CheckOrientation()
    {
        if (!isAnimationRunning())
        {
            Vector2 ScrollRectPoss = currentScrollrect.normalizedPosition;
            // Clamps the horizontal position into 0..1 and forces the vertical position to 0. For
            // example, (1.2, 0.3) becomes (1, 0), and (-0.1, 0) becomes (0, 0).
            if (ScrollRectPoss.x < 0 || ScrollRectPoss.x > 1 || ScrollRectPoss.y != 0)
            {
                currentScrollrect.normalizedPosition = new Vector2(ScrollRectPoss.x > 1 ? 1 : ScrollRectPoss.x < 0 ? 0 : ScrollRectPoss.x, 0);
            }
            CurrentScrollContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(CurrentScrollContent.GetComponent<RectTransform>().anchoredPosition.x, 0);
            // Recentres only when the episode being viewed contains the last unlocked level.
            if (EpisodeData._currentEpisodeNumber == UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel))
            {
                int LevelNumber = 0;
                if (instance.EpisodeData._currentEpisodeNumber == 1)
                {
                    LevelNumber = UserProfile.LastUnlokedLevel;
                }
                else
                {
                    // Converts the absolute level to the node index inside this episode by
                    // subtracting the previous episode's last level. For example, a previous
                    // episode ending at 40 with LastUnlokedLevel 47 gives Level-7. The same
                    // conversion is repeated in several methods below.
                    LevelNumber = UserProfile.LastUnlokedLevel - UserProfile.instance.AllEpisodeLastLevelDetails.Find(Details => Details._episodeNumber == (instance.EpisodeData._currentEpisodeNumber - 1))._lastLevelNumber;
                }

                BringThisLevelToCenter(instance._container_episodeLevel.Find("Level-" + LevelNumber), true, 0.2f);
            }

        }
    }

    /// <summary>
    /// Subscribed and unsubscribed with the other handlers, but its empty body means session count
    /// updates do nothing here.
    /// </summary>
    private void SessionManager_OnSessionCountUpdate(int obj)
    {
    }

    /// <summary>
    /// A pending local-notification reward takes priority: the first branch requires it to be
    /// absent, and the else branch runs whenever it is present, whatever the other conditions are.
    /// The daily popup itself needs an internet connection, this screen on top of the stack, and
    /// input allowed.
    /// </summary>
    private void DailyBonusAvailable(int obj)
    {
        if (UserProfile.instance.isInternetAvailable() && StackManager.Instance.PeekScreen().name == transform.name && InputController.canInput && !GameUIController.Instance.isGetLocalnotificationReward)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            callDailyrewardspopup();
        }
        else if (GameUIController.Instance.isGetLocalnotificationReward)
        {
            InputController.Instance.DisableInputForDelay(1f);
            GameUIController.Instance.CheckLocalNotificationReward();

        }

    }

    /// <summary>
    /// Kills the scroll tween without completing it (DOKill(false)), so the content stays where it
    /// stopped. It then resets the enable-time flags, hides the content and the floating frame, and
    /// drops the event subscriptions.
    /// </summary>
    void OnDisable()
    {
        if (DOTween.IsTweening(CurrentScrollContent.transform))
        {
            CurrentScrollContent.DOKill(false);
        }
        calledFromEnable = true;
        IntroAnimationRunning = false;
        if (_container_episodeContent != null)
            _container_episodeContent.gameObject.SetActive(false);
        MovingObject_Episode.gameObject.SetActive(false);

        DayManager_DailyBonus.DailyBonusAvailble -= DailyBonusAvailable;
        SessionManager.OnSessionCountUpdate -= SessionManager_OnSessionCountUpdate;
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
        TournamentController.OnTournamentScreenStatus -= TournamentController_OnTournamentScreenStatus;
        LevelGiftEventController.OnLevelGiftEventStarted -= LevelGiftEventController_OnLevelGiftEventStarted;
    }

    private void LevelGiftEventController_OnLevelGiftEventStarted()
    {
        if (StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == "EpisodeScreen" && !EpisodeData._callBoostScreen)
        {
            StackManager.Instance.SpawnUIScreen("LevelGiftEventStart");
        }
    }

    /// <summary>
    /// Runs the same sequence as the tail of StateManager (fill, unlock animation, then boost or
    /// popups). It differs in opening the boost screen directly instead of going through the
    /// OnCallBoostEnable priority chain, and it calls Resetdata on both of those branches.
    /// </summary>
    IEnumerator StarAnimationForIntroScreen()
    {
        // FillData runs synchronously and returns an int. Yielding that plain value only makes the
        // coroutine wait one frame before continuing.
        yield return FillData();
        if (!EpisodeData._unlockEpisode)
        {
            yield return StartCoroutine("LevelUnlockAnimation");
            if (EpisodeData._callBoostScreen)
            {
                transform.GetComponent<EpisodeScreen>().OpenBoostScreen(UserProfile.CurrentLevel);
            }
            else
            {
                OtherPopupCode();
            }
            Resetdata();
        }
        else
        {
            InputController.Instance.EnableInput();
        }
        if (Constants.isFacebookAvaiable)
        {
            GetComponent<FacebookEpisodeFriendsData>().ShowFriendsData();
        }
    }
    /// <summary>
    /// Restarts every DOTweenAnimation with id EPI-0 under the active children of the screen. After
    /// one second it starts a new StateManager run.
    /// </summary>
    IEnumerator IntroAnim()
    {
        // GetComponentsInChildren without arguments skips inactive children, so animations on
        // hidden objects are not restarted.
        DG.Tweening.DOTweenAnimation[] animations = instance.GetComponentsInChildren<DOTweenAnimation>();
        foreach (DG.Tweening.DOTweenAnimation d in animations)
        {
            d.DORestartById("EPI-0");
        }
        yield return new WaitForSeconds(1f);
        StartCoroutine("StateManager");
    }
    /// <summary>
    /// Notifies the right-side panel's RightSide_Panel component, only if a child named
    /// right-side-panel-main exists.
    /// </summary>
    public void RemoveRightPanel()
    {
        if (transform.Find("right-side-panel-main"))
        {
            transform.Find("right-side-panel-main").GetComponent<RightSide_Panel>().SyncCompleted();
        }
    }

    /// <summary>
    /// Levels 1 up to this number take their symbol sprite from FirstPhase when
    /// UserProfile.GetLevelSequence() returns 2.
    /// </summary>
    int FirstPhaseTotalLevel = 6;
    List<int> FirstPhase = new List<int>();

    /// <summary>
    /// Main screen flow. It loads data, builds the episode container, decides whether the
    /// first-time intro plays, paints the nodes, and animates the unlock. It then hands off to the
    /// boost chain or the popup chain and finally rebuilds the level gift boxes. The steps are
    /// strictly sequential because each one relies on references or flags set by the one before it.
    /// </summary>
    IEnumerator StateManager()
    {
        // Because this runs first, the IntroAnimation > 1 checks in FillData and
        // LevelUnlockAnimation hold for every run started here.
        PlayerPrefs.SetInt("IntroAnimation", 2);
        MoveFrameToPosition = false;
        InputController.Instance.DisableInput();
        // The current-level marker is moved back under the screen root before anything else.
        // FillData parents it under a node inside the episode container, and SwapEpisodes destroys
        // that container, which would otherwise take the marker with it.
        p_currentLevel.transform.SetParent(transform);
        p_currentLevel.gameObject.SetActive(false);
        // The loading screen lasts 3.0 s while FirstLevelOnLaunch is still 0 or 1 (before
        // LoadEpisodeDataIfNull moves it to 2), and 2.0 s afterwards.
        if (!IntroAnimationRunning)
            GameUIController.Instance.ShowLoadingScreen((PlayerPrefs.GetInt("FirstLevelOnLaunch", 0) <= 1 ? 3.0f : 2.0f), !calledFromEnable);
        else
        {
            if (_movingObject != null)
                _movingObject.gameObject.SetActive(false);
        }
        calledFromEnable = false;
        UserProfile.instance.ReleaseAllMemeory();

        //To load episodeData if it is not
        yield return StartCoroutine("LoadEpisodeDataIfNull");
        // Runs after the data load so that EpisodeData and the level lists are in place when the
        // buttons and hard-level data are refreshed.
        EpisodeScreen.instance.EnableButtons();
        FrequencyManager.Instance.transform.GetComponent<SetHardLevelData>().GetLevelDetails();
        // Sets currentScrollrect, CurrentScrollContent, _container_episodeLevel and _movingObject.
        // FillData and every scroll helper depend on these references.
        yield return StartCoroutine("SetEpisodeEnvironment", EpisodeData._currentEpisodeNumber);
        bool doIntroAnim = false;
        // The intro plays only on the first visit: the player's frontier is in episode 1 and
        // introDone_Episode has never been stored. Later episodes, the stored preference, or a
        // frontier past level 12 mark the intro as done without playing it. If neither case
        // applies, IntroDone keeps its current value.
        if (!IntroDone && UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel) == 1 && PlayerPrefs.GetInt("introDone_Episode", 0) == 0)
        {
            doIntroAnim = true;

        }
        else if (EpisodeData._currentEpisodeNumber > 1 || PlayerPrefs.GetInt("introDone_Episode", 0) == 1 || UserProfile.LastUnlokedLevel > 12)
        {
            IntroDone = true;
            doIntroAnim = false;
        }
        yield return FillData();
        if (!EpisodeData._unlockEpisode)
        {
            // FillData above ran with IntroDone false and centred Level-1. After a 2.5 s wait, the
            // intro flag is stored and StartIntroAnimationForLevel pans from the start of the map
            // to the player's level.
            if (doIntroAnim)
            {
                yield return new WaitForSeconds(2.5f);
                PlayerPrefs.SetInt("introDone_Episode", 1);
                IntroDone = true;
                yield return StartCoroutine("StartIntroAnimationForLevel");

            }
            yield return StartCoroutine("LevelUnlockAnimation");
            // The boost branch leaves resetting to OnCallBoostEnable, whose branches decide
            // whether _callBoostScreen survives. The popup branch resets straight away.
            if (EpisodeData._callBoostScreen)
            {
                OnCallBoostEnable();
            }
            else
            {
                OtherPopupCode();
                Resetdata();
            }
        }
        else
        {
            // During an episode unlock, input is given back here while the unlock coroutines
            // started from SetEpisodeEnvironment drive the rest.
            InputController.Instance.EnableInput();
        }
        if (Constants.isFacebookAvaiable)
        {
            GetComponent<FacebookEpisodeFriendsData>().ShowFriendsData();
        }

        // Gift boxes from a previous run are destroyed before SetLevelGiftboxes spawns a fresh set
        // half a second later.
        if (levelGiftBoxes.Count > 0)
        {
            foreach (var item in levelGiftBoxes)
            {
                Destroy(item);
            }
        }
        SetLevelGiftboxes(0.5f);
    }
    List<GameObject> levelGiftBoxes = new List<GameObject>();
    /// <summary>
    /// Entry point for placing gift boxes on the map after a delay. With doAnimateBoxes set, each
    /// box drops in and the map pans to it.
    /// </summary>
    public void SetLevelGiftboxes(float delay = 0.5f, bool doAnimateBoxes = false)
    {
        StartCoroutine(SetLevelGiftboxesWithDelay(delay, doAnimateBoxes));
    }
    /// <summary>
    /// Does nothing unless gift entries exist, the event start screen is not pending, the level
    /// container exists, and the viewed episode is the player's frontier episode. Input stays
    /// disabled while the boxes are placed.
    /// </summary>
    public IEnumerator SetLevelGiftboxesWithDelay(float delay, bool doAnimateBoxes)
    {
        yield return new WaitForSeconds(delay);
        if (LevelGiftEventController.Instance.lstLevelGiftDetails.Count > 0)
        {
            if (!LevelGiftEventController.Instance.doShowStartScreen)
            {
                if (_container_episodeLevel != null)
                {
                    if (EpisodeData._currentEpisodeNumber == UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel))
                    {
                        InputController.Instance.DisableInput();
                        foreach (var data in LevelGiftEventController.Instance.lstLevelGiftDetails)
                        {
                            // The prefab is chosen by gift type, and the level number is appended
                            // to the instance name.
                            GameObject giftBox = StackManager.Instance.SpawnPrefabFromResources("LevelGiftBox_" + data.GiftType);
                            giftBox.name = giftBox.name + "-" + data.Level;
                            int LevelCont = 1;
                            // Converts an absolute level into this episode's node index using a
                            // fixed per-episode count. For example, with EpisodeTotalLevels 40 in
                            // episode 2, level 47 becomes 7.
                            if (data.Level > UserProfile.EpisodeTotalLevels)
                            {
                                LevelCont = data.Level - (UserProfile.EpisodeTotalLevels * (EpisodeData._currentEpisodeNumber - 1));
                            }
                            else
                            {
                                LevelCont = data.Level;
                            }

                            giftBox.transform.SetParent(_container_episodeLevel.transform);
                            giftBox.transform.localScale = new Vector3(1.75f, 1.75f, 1.75f);
                            // Each box sits 100 units above the node after the gift's level. A
                            // gift for level 7 hangs over Level-8.
                            var pos = _container_episodeLevel.transform.Find("Level-" + (LevelCont + 1)).GetComponent<RectTransform>().anchoredPosition3D;
                            pos.y += 100;
                            giftBox.GetComponent<RectTransform>().anchoredPosition3D = pos;
                            if (doAnimateBoxes)
                            {
                                // The box falls from 2500 units higher over 0.5 s after a 0.5 s
                                // delay, while the map pans to its node. The loop waits 1.5 s per
                                // box, so three animated boxes take about 4.5 s.
                                iTween.MoveFrom(giftBox, iTween.Hash("y", pos.y + 2500, "time", 0.5f, "isLocal", true, "delay", 0.5f, "easeType", iTween.EaseType.linear, "oncomplete", "OnFallDownComplete", "oncompletetarget", giftBox));
                                BringThisLevelToCenter(_container_episodeLevel.transform.Find("Level-" + (LevelCont + 1)), true, 1);
                                yield return new WaitForSeconds(1.5f);
                            }
                            else
                            {
                                giftBox.GetComponent<LevelGiftButton>().SetIdleAnimation();
                            }
                            levelGiftBoxes.Add(giftBox);
                            giftBox = null;
                        }

                        // After all boxes are placed, the map returns to the last unlocked level
                        // using the same node-index conversion as CheckOrientation.
                        int LevelNumber = 0;
                        if (instance.EpisodeData._currentEpisodeNumber == 1)
                        {
                            LevelNumber = UserProfile.LastUnlokedLevel;
                        }
                        else
                        {

                            LevelNumber = UserProfile.LastUnlokedLevel - UserProfile.instance.AllEpisodeLastLevelDetails.Find(Details => Details._episodeNumber == (instance.EpisodeData._currentEpisodeNumber - 1))._lastLevelNumber;
                        }

                        BringThisLevelToCenter(instance._container_episodeLevel.Find("Level-" + LevelNumber), true, 1);
                        InputController.Instance.EnableInput();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Pans from wherever the map is to the last unlocked level over one second. The zero-second
    /// wait still makes the coroutine yield once.
    /// </summary>
    IEnumerator StartIntroAnimationForLevel()
    {
        int LevelNumber = 0;
        if (instance.EpisodeData._currentEpisodeNumber == 1)
        {
            LevelNumber = UserProfile.LastUnlokedLevel;
        }
        else
        {

            LevelNumber = UserProfile.LastUnlokedLevel - UserProfile.instance.AllEpisodeLastLevelDetails.Find(Details => Details._episodeNumber == (instance.EpisodeData._currentEpisodeNumber - 1))._lastLevelNumber;
        }

        BringThisLevelToCenter(instance._container_episodeLevel.Find("Level-" + LevelNumber), true, 1);
        yield return new WaitForSeconds(0f);

    }
    /// <summary>
    /// Boost-flow priority chain where only the first matching branch runs. The three gift-event
    /// branches do not call Resetdata, so _callBoostScreen stays true and a later CheckandCallBoost
    /// call can still open the boost screen.
    /// </summary>
    void OnCallBoostEnable()
    {
        if (LevelGiftEventController.Instance.doShowStartScreen)
        {

            InputController.Instance.EnableInput();
            StackManager.Instance.SpawnUIScreen("LevelGiftEventStart");

        }
        else if (LevelGiftEventController.Instance.doShowCloseScreen)
        {
            InputController.Instance.EnableInput();
            LevelGiftEventController.Instance.doShowCloseScreen = false;
            StackManager.Instance.SpawnUIScreen("LevelGiftEventClose");
        }
        else if (LevelGiftEventController.Instance.doShowRewardScreen)
        {
            InputController.Instance.EnableInput();
            LevelGiftEventController.Instance.doShowRewardScreen = false;

            StackManager.Instance.SpawnUIScreen("LevelGiftEventWinner");
        }
        else if (UserProfile.instance.isInternetAvailable() && PlayerPrefs.GetInt("Introover_Dailyreward", 0) == 0 && UserProfile.instance.GetPlayingDay() == 1)
        {
            DayManager_DailyBonus.Instance.ShowDailyrewardforFirstTime();
            Invoke("callDailyrewardspopup", 1f);
            Resetdata();

        }
        else if (DisplayTreasureBoxOnFrequency())
        {
            // _callBoostScreen is saved and restored around Resetdata, so only the unlock flags
            // are cleared and the boost screen can still follow the treasure box.
            bool _callBoostScreen = EpisodeData._callBoostScreen;
            StartCoroutine("DisplayTreasureBox", PlayerPrefs.GetInt("introOverForEpisode", 0) == 0 ? true : false);
            Resetdata();
            EpisodeData._callBoostScreen = _callBoostScreen;
        }
        else if (UserProfile.instance.isInternetAvailable() && DayManager_DailyBonus.Instance.isRewardAvailableForDay())
        {
            Invoke("callDailyrewardspopup", 1f);
            // Same save-and-restore as the treasure branch, so the boost screen can still open
            // after the daily reward popup.
            bool _callBoostScreen = EpisodeData._callBoostScreen;
            Resetdata();
            EpisodeData._callBoostScreen = _callBoostScreen;
        }
        else
        {
            // Last resort: plays the quest trail if a quest just completed and shows the quest
            // help once. Only when the help is not shown does it reset and open the boost screen
            // for the current level; the help path leaves the boost flag set.
            var Index = UserProfile.QuestDetails.FindIndex(o => o.status == QuestStatus.Complete);
            if (ShowQuestAnimation)
            {
                ShowQuestAnimation = false;
                CallQuestModeAnimation(UserProfile.LastUnlokedLevel - 1);
            }
            if (Index > -1)
            {
                transform.Find("Right-Side-Panel/Quest_button/button/alert_icon").gameObject.SetActive(true);
            }

            if (Index > -1 && PlayerPrefs.GetInt("displayCallQuestModeHelp", 0) == 0)
            {
                PlayerPrefs.SetInt("displayCallQuestModeHelp", 1);
                Invoke("CallQuestModeHelp", 0.1f);
                InputController.Instance.DisableInputForDelay(1f);
            }
            else
            {
                Resetdata();
                transform.GetComponent<EpisodeScreen>().OpenBoostScreen(UserProfile.CurrentLevel);
            }
        }
    }

    /// <summary>
    /// Follow-up after the treasure box animation. It blocks input for 5 s, centres the player's
    /// level, waits 3 s, then replays the level unlock before choosing the boost chain or the popup
    /// chain.
    /// </summary>
    IEnumerator AfterTreasureBoxAnimationComplete()
    {
        InputController.Instance.DisableInputForDelay(5f);
        yield return new WaitForSeconds(1f);
        int LevelNumber = 0;
        if (instance.EpisodeData._currentEpisodeNumber == 1)
        {
            LevelNumber = UserProfile.LastUnlokedLevel;
        }
        else
        {
            LevelNumber = UserProfile.LastUnlokedLevel - UserProfile.instance.AllEpisodeLastLevelDetails.Find(Details => Details._episodeNumber == (instance.EpisodeData._currentEpisodeNumber - 1))._lastLevelNumber;
        }
        BringThisLevelToCenter(instance._container_episodeLevel.Find("Level-" + LevelNumber), true, 1.5f);
        yield return new WaitForSeconds(3f);

        yield return StartCoroutine("LevelUnlockAnimation");
        EpisodeData._ShowTreasureAnim = false;
        if (EpisodeData._callBoostScreen)
        {
            Debug.LogError("OnCallBoostEnable called");
            OnCallBoostEnable();
        }
        else
        {
            OtherPopupCode();
        }
        Resetdata();
    }

    /// <summary>
    /// Finds the node index from the start of the viewed episode. For example, last level 80 with
    /// 40 levels gives a start offset of 40, so LastUnlokedLevel 47 maps to Level-7. Nothing moves
    /// when the episode has no details entry or the player has not reached it (index 0 or below).
    /// </summary>
    public void CallBringthisLevelToCenter()
    {
        EpisodeData._ShowTreasureAnim = false;
        EpisodeLevels levelData = UserProfile.instance.AllEpisodeLastLevelDetails.Find(o => o._episodeNumber == EpisodeData._currentEpisodeNumber);
        int LevelNumber = 0;
        if (levelData != null)
        {
            LevelNumber = UserProfile.LastUnlokedLevel - (levelData._lastLevelNumber - levelData._totalLevelsInEpisode);
            if (LevelNumber > 0)
            {
                InputController.Instance.DisableInputForDelay(3f);
                BringThisLevelToCenter(_container_episodeLevel.Find("Level-" + LevelNumber), true, 1.5f);
            }
        }
    }

    /// <summary>
    /// True while DOTween has a running tween whose target is the ScrollRect's own transform.
    /// </summary>
    bool isAnimationRunning()
    {
        return DOTween.IsTweening(currentScrollrect.transform);
    }

    /// <summary>
    /// First-time treasure box reveal. It locks scrolling, waits for any scroll tween, pans the box
    /// into view, plays the gold box's generate animation, and records the episode in
    /// introOverForEpisode before showing the text variant of the rewards popup.
    /// </summary>
    public IEnumerator DisplayTreasureBoxForIntro()
    {
        LockScrolling(); // Locking Scrolling
        if (isAnimationRunning())
        {
            yield return new WaitWhile(() => isAnimationRunning());
        }
        Vector3 pos = CurrentScrollContent.position;
        // Moving the content by minus the box's world x leaves the box at world x = 0. For
        // example, content at 3 with the box at 8 moves to -5.
        pos.x = CurrentScrollContent.position.x - _container_episodeLevel.Find("TreasureBox").transform.position.x;
        CurrentScrollContent.DOMove(pos, 1.5f).OnComplete(() =>
        {
            currentScrollrect.content.anchoredPosition = new Vector2(currentScrollrect.content.anchoredPosition.x, 0);
        });
        // The box is hidden during the 1.5 s pan and shown again afterwards, so it appears once
        // the map has stopped.
        _container_episodeLevel.Find("TreasureBox").gameObject.SetActive(false);
        yield return new WaitForSeconds(1.5f);

        Transform TreasureBox = _container_episodeLevel.Find("TreasureBox");
        TreasureBox.gameObject.SetActive(true);
        EpisodeData._ShowTreasureAnim = true;
        TreasureBox.GetComponent<EpisodeTreasureDetails>().Gold_TimerBadge.gameObject.SetActive(false);
        TreasureBox.Find("Gold").gameObject.SetActive(true);
        TreasureBox.Find("Gold/Treasure_Box").GetComponent<Animator>().Play("treasure_box_generate");
        TreasureBox.Find("Silver").gameObject.SetActive(false);
        TreasureBox.Find("Wood").gameObject.SetActive(false);
        TreasureBox.Find("Gold/Treasure_Box").GetComponent<treasureBoxAnim>().Invoke("PlayIntroSound", 1F);
        PlayerPrefs.SetInt("introOverForEpisode", EpisodeData._currentEpisodeNumber);
        yield return new WaitForSeconds(2f);
        InputController.Instance.DisableInputForDelay(1f);
        TreasureBox.GetComponent<EpisodeTreasureDetails>().DisplayTreasureBox(true);
        StackManager.Instance.SpawnUIScreen("EpisodeUnlockRewards_text");
        UnlockScrolling();
    }

    /// <summary>
    /// Code to show treasure bos
    /// </summary>
    /// <returns></returns>
    public IEnumerator DisplayTreasureBox(bool DoCallTextPopup = false)
    {
        LockScrolling();
        if (isAnimationRunning())
        {
            yield return new WaitWhile(() => isAnimationRunning());
        }
        BringThisLevelToCenter(_container_episodeLevel.Find("TreasureBox"), true, 1.5f);
        _container_episodeLevel.Find("TreasureBox").gameObject.SetActive(false);
        yield return new WaitForSeconds(3f);

        Transform TreasureBox = _container_episodeLevel.Find("TreasureBox");
        TreasureBox.gameObject.SetActive(true);
        EpisodeData._ShowTreasureAnim = true;
        TreasureBox.GetComponent<EpisodeTreasureDetails>().Gold_TimerBadge.gameObject.SetActive(false);
        // Plays the generate animation on every variant (gold, silver, wood) that is already
        // active. If none is active, gold is switched on and animated, so some box always appears.
        bool AnimDone = false;
        if (TreasureBox.Find("Gold").gameObject.activeSelf)
        {
            AnimDone = true;
            TreasureBox.Find("Gold/Treasure_Box").GetComponent<Animator>().Play("treasure_box_generate");
        }
        if (TreasureBox.Find("Silver").gameObject.activeSelf)
        {
            AnimDone = true;
            TreasureBox.Find("Silver/Treasure_Box").GetComponent<Animator>().Play("treasure_box_generate");
        }
        if (TreasureBox.Find("Wood").gameObject.activeSelf)
        {
            AnimDone = true;
            TreasureBox.Find("Wood/Treasure_Box").GetComponent<Animator>().Play("treasure_box_generate");
        }
        if (!AnimDone)
        {
            TreasureBox.Find("Gold").gameObject.SetActive(true);
            TreasureBox.Find("Gold/Treasure_Box").GetComponent<Animator>().Play("treasure_box_generate");
        }
        PlayerPrefs.SetInt("introOverForEpisode", EpisodeData._currentEpisodeNumber);
        yield return new WaitForSeconds(2f);
        InputController.Instance.DisableInputForDelay(1f);
        TreasureBox.GetComponent<EpisodeTreasureDetails>().DisplayTreasureBox(true);
        GameObject EpisodeUnlockRewards = null;
        // The rewards popup is spawned only if this screen is still on top after the waits, and
        // DoCallLevelTransition is set on it. Scrolling is unlocked either way.
        if (StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == transform.name)
        {
            if (DoCallTextPopup)
            {
                EpisodeUnlockRewards = StackManager.Instance.SpawnUIScreen("EpisodeUnlockRewards_text");
            }
            else
            {
                EpisodeUnlockRewards = StackManager.Instance.SpawnUIScreen("EpisodeUnlockRewards");
            }
            EpisodeUnlockRewards.GetComponent<EpisodeRewardManager>().DoCallLevelTransition = true;
        }
        UnlockScrolling();
    }
    /// <summary>
    /// Online, it fires the CallReward trigger on the first active box variant, skipping
    /// PopupContainer, which is not a variant. Offline, it shows the common claim popup instead.
    /// </summary>
    public void DisplayTreasureBoxForReward()
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            Transform TreasureBox = _container_episodeLevel.Find("TreasureBox");
            TreasureBox.gameObject.SetActive(true);

            foreach (Transform child in TreasureBox)
            {
                if (child.name != "PopupContainer" && child.gameObject.activeSelf)
                {
                    child.transform.Find("Treasure_Box").GetComponent<Animator>().SetTrigger("CallReward");
                    break;
                }
            }
        }
        else
        {
            StackManager.Instance.SpawnUIScreen("CommonPopup_episodeclaim");
        }
    }
    /// <summary>
    /// Builds the final rewards popup under the treasure box's PopupContainer and pushes it onto
    /// the stack, but leaves it inactive. OpenRewardsPopup later finds it by name and activates it.
    /// </summary>
    public void SpawnRewardsPopup(RewardTimerDetails rewardDataToDisplay, bool UnlockEpisode = true)
    {
        GameObject _tempObj = (GameObject)Instantiate(Resources.Load("EpisodeUnlockReward_Final"));
        // Stripping "(Clone)" keeps the name equal to the one OpenRewardsPopup looks up.
        _tempObj.name = _tempObj.name.Replace("(Clone)", string.Empty);
        StackManager.Instance.PushScreen(_tempObj);
        _tempObj.GetComponent<EpisodeRewardsCollect>().RewardDataToDisplay = rewardDataToDisplay;
        _tempObj.GetComponent<EpisodeRewardsCollect>().CallUnlockEpisode = UnlockEpisode;
        _tempObj.transform.SetParent(_container_episodeLevel.Find("TreasureBox/PopupContainer"));
        _tempObj.transform.localScale = Vector3.one;
        // Fixed offset of (110, 370) from the container's anchor. Every EPI-0 animation is then
        // restarted on active children only.
        _tempObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(110, 370, 0);
        _tempObj.gameObject.SetActive(false);
        DG.Tweening.DOTweenAnimation[] animations = this.gameObject.GetComponentsInChildren<DOTweenAnimation>();
        foreach (DG.Tweening.DOTweenAnimation d in animations)
        {
            if (d.id.Equals("EPI-0"))
            {
                d.DORestartById("EPI-0");
            }
        }
    }
    /// <summary>
    /// Blocks input for 8 s, looks up StartGate by global name, triggers its ship animation and
    /// plays the ship sound.
    /// </summary>
    public void EnableShipAnimation()
    {
        InputController.Instance.DisableInputForDelay(8f);
        EntryGate = GameObject.Find("StartGate").transform;
        EntryGate.GetComponent<gate_Animations>().EnableShipAnimation();
        PlayGateSounds(shipAppear);
    }
    /// <summary>
    /// Episode unlock sequence after rewards are collected. It plays the EPI-1 animations, flies
    /// the frame to the end gate lock, blasts the lock, opens the gate, flies the frame through it,
    /// and shows the unlock popup. The fixed waits line the steps up with the gate animations.
    /// </summary>
    public IEnumerator AfterUnlockRewardsCollected()
    {
        InputController.Instance.DisableInputForDelay(8f);
        DOTweenAnimation[] animations = this.gameObject.GetComponentsInChildren<DOTweenAnimation>();
        foreach (DG.Tweening.DOTweenAnimation d in animations)
        {
            if (d.id.Equals("EPI-1"))
            {
                d.DORestartById("EPI-1");
            }
        }
        // Waits until no tween targets the ScrollRect transform before panning to the gate.
        yield return new WaitWhile(() => isAnimationRunning());
        if (EndGate == null)
        {
            EndGate = GameObject.Find("EndGate").transform;
        }
        Transform EndGate_lock = EndGate.Find("gate_lock");
        EpisodeFrameCurve Curvedpath = _movingObject.transform.GetComponent<EpisodeFrameCurve>();
        BringThisLevelToCenter(EndGate_lock);
        Curvedpath.CalculatePathPoints_worldpos(EndGate_lock);
        Curvedpath.TransitObject_worldpos(EndGate_lock.gameObject);
        yield return new WaitForSeconds(2.5f);
        // Disabling the ScrollRect freezes the map during the gate sequence. FillData re-enables
        // it on the next StateManager run.
        currentScrollrect.enabled = false;
        instance.PlayGateSounds(instance.gateBlast);
        GameObject lock_Blast = (GameObject)Instantiate(Resources.Load("lock_blast"));
        lock_Blast.name = "lock_blast";
        lock_Blast.transform.SetParent(EndGate.transform);
        lock_Blast.transform.localScale = Vector3.one;
        // The blast prefab is parented to the gate and takes the lock's anchored position. It
        // appears after half a second, and the gate opens half a second after that.
        lock_Blast.GetComponent<RectTransform>().anchoredPosition3D = EndGate_lock.GetComponent<RectTransform>().anchoredPosition3D;
        yield return new WaitForSeconds(0.5f);
        lock_Blast.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        EndGate.GetComponent<gate_Animations>().StartCoroutine("OpenGate");
        yield return new WaitForSeconds(1.5f);
        Curvedpath.CalculatePathPoints_worldpos(EndGate.Find("TransitionPosition"));
        Curvedpath.TransitObject_worldpos(EndGate.Find("TransitionPosition").gameObject);
        yield return new WaitForSeconds(1f);
        StackManager.Instance.SpawnUIScreen("EpisodeUnlockPopup");
        // The unlock flag is cleared only after the popup is spawned.
        EpisodeData._unlockEpisode = false;
    }
    /// <summary>
    /// Shows the hidden final rewards popup. After 0.7 s it moves the popup out from under the
    /// treasure box to this screen's parent, then fades in the backdrop for the first active box
    /// variant.
    /// </summary>
    public IEnumerator OpenRewardsPopup()
    {
        Transform popup = _container_episodeLevel.Find("TreasureBox/PopupContainer").Find("EpisodeUnlockReward_Final");
        popup.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.7f);
        popup.SetParent(transform.parent);
        yield return new WaitForSeconds(1);
        Transform TreasureBox = _container_episodeLevel.Find("TreasureBox/PopupContainer");
        // Iterates the TreasureBox children (the parent of PopupContainer). Only the first active
        // variant's black_bg animation with id "1" is restarted. The popup's BlackBG then fades to
        // 0.7 alpha over 0.1 s.
        foreach (Transform child in TreasureBox.parent)
        {
            if (child.name != "PopupContainer" && child.gameObject.activeSelf)
            {
                child.Find("black_bg").GetComponent<DOTweenAnimation>().DORestartById("1");
                popup.Find("BlackBG").GetComponent<Image>().DOFade(0.7f, 0.1f);
                break;
            }
        }

    }
    /// <summary>
    /// Sets up a level-unlock replay with the treasure flag on and restarts StateManager. The boost
    /// screen follows only when the player's current level is the frontier level.
    /// </summary>
    public void AfterUnlockAnimation()
    {
        EpisodeData._unlockLevel = true;
        EpisodeData._unlockEpisode = false;
        EpisodeData._ShowTreasureAnim = true;
        if (UserProfile.CurrentLevel == UserProfile.LastUnlokedLevel)
        {
            EpisodeData._callBoostScreen = true;
        }
        else
        {
            EpisodeData._callBoostScreen = false;
        }
        // StartCoroutine does not stop an earlier StateManager run, so a run that is still active
        // keeps going alongside the new one.
        StartCoroutine("StateManager");
    }
    /// <summary>
    /// Clears the boost, swap and unlock flags and turns frame-following back on. _ShowTreasureAnim
    /// and the episode number are left as they are.
    /// </summary>
    void Resetdata()
    {
        EpisodeData._callBoostScreen = false;
        EpisodeData._swapEpisode = false;
        EpisodeData._unlockEpisode = false;
        EpisodeData._unlockLevel = false;

        MoveFrameToPosition = true;
    }
    /// <summary>
    /// Only runs on the launch that moves FirstLevelOnLaunch past 1. It always views episode 1.
    /// </summary>
    void SetReferencesForEpisodeOnFirstLaunch()
    {
        EpisodeData._currentEpisodeNumber = 1;
        // For a frontier between 2 and 40, the level-unlock animation plays if the player was on
        // an earlier level or pressed Next. The boost screen follows only when Next was pressed.
        if (UserProfile.LastUnlokedLevel > 1 && UserProfile.LastUnlokedLevel <= 40)
        {
            if (UserProfile.CurrentLevel < UserProfile.LastUnlokedLevel || LevelComplete.pressedNext)
            {
                EpisodeData._unlockLevel = true;
            }
            else
            {
                EpisodeData._unlockLevel = false;
            }
            if (LevelComplete.pressedNext)
            {
                EpisodeData._callBoostScreen = true;
            }
            else
            {
                EpisodeData._callBoostScreen = false;
            }
            EpisodeData._swapEpisode = false;
            EpisodeData._unlockEpisode = false;
        }
        // A pending unlock episode number from StackManager overrides the episode choice and
        // requests the unlock animation. It is then reset to -1 so the request is used once.
        if (StackManager.Instance.UnlockEpisodeNumber != -1)
        {
            EpisodeData._unlockEpisode = true;
            EpisodeData._currentEpisodeNumber = StackManager.Instance.UnlockEpisodeNumber;
            StackManager.Instance.UnlockEpisodeNumber = -1;
        }
    }
    /// <summary>
    /// Prepares EpisodeData before the container is built: it loads level data when none is cached,
    /// applies first-launch settings once, and makes sure an episode number is set.
    /// </summary>
    IEnumerator LoadEpisodeDataIfNull()
    {

        if (UserProfile.LevelDetails == null || UserProfile.LevelDetails.Count == 0)
        {
            yield return UserProfile.instance.LoadLevelData();
            // Loading level data rebuilds EpisodeData from scratch, so any flags set earlier are
            // lost. The episode is capped at InGameEpisodes; a frontier in episode 12 with 10
            // in-game episodes views episode 10.
            instance.EpisodeData = new EpisodeLevelData();
            instance.EpisodeData._currentEpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);
            if (EpisodeData._currentEpisodeNumber > UserProfile.instance.InGameEpisodes)
            {
                EpisodeData._currentEpisodeNumber = UserProfile.instance.InGameEpisodes;
            }
        }
        // The preference is raised to 2 before the first-launch settings are applied, so they run
        // at most once per stored preference.
        if (PlayerPrefs.GetInt("FirstLevelOnLaunch", 0) <= 1)
        {
            PlayerPrefs.SetInt("FirstLevelOnLaunch", 2);
            SetReferencesForEpisodeOnFirstLaunch();
        }
        // A zero episode number means unset. It is derived from the last unlocked level, as
        // FillData also does.
        if (EpisodeData == null || EpisodeData._currentEpisodeNumber == 0)
        {
            EpisodeData = new EpisodeLevelData();
            EpisodeData._currentEpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);
        }
    }
    /// <summary>
    /// Called through Invoke after a delay, so it rechecks reward availability and the top screen
    /// at the time it fires.
    /// </summary>
    public void callDailyrewardspopup()
    {
        InputController.Instance.DisableInputForDelay(1f);
        if (DayManager_DailyBonus.Instance.isRewardAvailableForDay() && StackManager.Instance.PeekScreen().name == transform.name)
        {
            StackManager.Instance.SpawnUIScreen("DailyRewards_New");
        }
    }

    /// <summary>
    /// Opens the boost screen for the current level and resets the flags, only when this screen is
    /// on top and a boost is still pending.
    /// </summary>
    public void CheckandCallBoost()
    {
        if (StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == transform.name)
        {
            if (EpisodeData._callBoostScreen)
            {
                transform.GetComponent<EpisodeScreen>().OpenBoostScreen(UserProfile.CurrentLevel);
                Resetdata();
            }

        }

    }

    /// <summary>
    /// Shows the cage mode help prefab on the UI canvas when this screen is on top, blocking input
    /// for one second.
    /// </summary>
    void callCageModepopup()
    {
        if (StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == name)
        {
            InputController.Instance.DisableInputForDelay(1f);
            GameObject _tempObj = (GameObject)Instantiate(Resources.Load("CageModeHelp"));
            _tempObj.name = _tempObj.name.Replace("(Clone)", string.Empty);
            _tempObj.transform.SetParent(GameUIController.Instance.UICanvas.transform);
            _tempObj.transform.localScale = Vector3.one;
            _tempObj.SetActive(true);
            StackManager.Instance.PushScreen(_tempObj);
        }
    }

    bool DisplayTreasureBoxOnFrequency()
    {
        return false;
    }

    /// <summary>
    /// Popup chain used when no boost screen follows. Nothing is chosen unless this screen is on
    /// top of the stack; otherwise input is only blocked for one second.
    /// </summary>
    void OtherPopupCode()
    {
        if (StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == name)
        {
            var Index = UserProfile.QuestDetails.FindIndex(o => o.status == QuestStatus.Complete);
            if (ShowQuestAnimation)
            {
                ShowQuestAnimation = false;
                CallQuestModeAnimation(UserProfile.LastUnlokedLevel - 1);
            }
            if (Index > -1)
            {
                transform.Find("Right-Side-Panel/Quest_button/button/alert_icon").gameObject.SetActive(true);
            }
            MoveFrameToPosition = true;

            // Only the first matching branch runs, in priority order: level gift event,
            // tournament, one-time quest help, daily rewards, startup offer, treasure box, update
            // screen, then the local-notification reward. The gift branches here check the reward
            // screen before the close screen, the reverse of OnCallBoostEnable.
            if (LevelGiftEventController.Instance.doShowStartScreen)
            {
                StackManager.Instance.SpawnUIScreen("LevelGiftEventStart");
            }
            else if (LevelGiftEventController.Instance.doShowRewardScreen)
            {
                LevelGiftEventController.Instance.doShowRewardScreen = false;
                StackManager.Instance.SpawnUIScreen("LevelGiftEventWinner");
            }
            else if (LevelGiftEventController.Instance.doShowCloseScreen)
            {
                LevelGiftEventController.Instance.doShowCloseScreen = false;
                StackManager.Instance.SpawnUIScreen("LevelGiftEventClose");
            }
            else if (TournamentController.Instance.doShowRewardScreen && TournamentController.Instance.isRewardpopupViewed)
            {
                ShowTournamentCompleteScreen();

            }
            else if (TournamentController.Instance.doShowStartScreen)
            {
                ShowTournamentStartScreen();

            }
            else if (TournamentController.Instance.doShowCloseScreen)
            {
                ShowTournamentCloseScreen();

            }
			else if (Index > -1 && PlayerPrefs.GetInt("displayCallQuestModeHelp", 0) == 0)
            {
        		PlayerPrefs.SetInt("displayCallQuestModeHelp", 1);
        		Invoke("CallQuestModeHelp", 0.1f);
                InputController.Instance.DisableInputForDelay(1f);
            }
            else if (UserProfile.instance.isInternetAvailable() && PlayerPrefs.GetInt("Introover_Dailyreward", 0) == 0 && UserProfile.instance.GetPlayingDay() == 1)
            {
                DayManager_DailyBonus.Instance.ShowDailyrewardforFirstTime();
                Invoke("callDailyrewardspopup", 1f);
            }
            else if (UserProfile.instance.isInternetAvailable() && DayManager_DailyBonus.Instance.isRewardAvailableForDay())
            {
                Invoke("callDailyrewardspopup", 1f);
            }
            else if (StartupOfferController.Instance.isStartupOfferAvailable && StartupOfferController.Instance.doShowPopup && StartupOfferController.Instance.doShowOnEpisodeScreen)
            {
                if (StackManager.Instance.PeekScreen().name == name)
                {
                    StartupOfferController.Instance.ShowStartupOffer();
                }
            }
            else if (DisplayTreasureBoxOnFrequency())
            {
                StartCoroutine("DisplayTreasureBox", PlayerPrefs.GetInt("introOverForEpisode", 0) == 0 ? true : false);
            }
			else if (UserProfile.instance.doShowUpdateScreen)
            {
                if (StackManager.Instance.PeekScreen().name == name)
                {
                    UserProfile.instance.ShowGameUpdateScreen();
                }
            }
            else if (GameUIController.Instance.isGetLocalnotificationReward)
            {
                if (StackManager.Instance.PeekScreen().name == name)
				    GameUIController.Instance.CheckLocalNotificationReward();
                InputController.Instance.DisableInputForDelay(1f);

            }
            else
            {
                InputController.Instance.DisableInputForDelay(1f);
            }
        }
        else
        {
            InputController.Instance.DisableInputForDelay(1f);
        }
    }
    /// <summary>
    /// Sends a quest trail from the player's level node to the quest button's coin. The node index
    /// comes from LastUnlokedLevel using the per-episode conversion and is capped at 40; for
    /// example, 45 in episode 1 maps to Level-40.
    /// </summary>
    void CallQuestModeAnimation(int LevelNumber)
    {
        if (instance.EpisodeData._currentEpisodeNumber == 1)
        {
            LevelNumber = UserProfile.LastUnlokedLevel;
        }
        else
        {
            LevelNumber = UserProfile.LastUnlokedLevel - UserProfile.instance.AllEpisodeLastLevelDetails.Find(Details => Details._episodeNumber == (instance.EpisodeData._currentEpisodeNumber - 1))._lastLevelNumber;
        }
        if (LevelNumber > 40)
        {
            LevelNumber = 40;
        }
        Transform trail = ParticleSpawner.ParticlePool.Spawn("quest_done_trail");
        // The trail starts half a unit above the node and 0.9 lower in z. It flies to the coin
        // position with a small z offset, and the collect burst follows one second later.
        trail.position = new Vector3(instance._container_episodeLevel.Find("Level-" + LevelNumber).position.x, instance._container_episodeLevel.Find("Level-" + LevelNumber).position.y + 0.5f, instance._container_episodeLevel.Find("Level-" + LevelNumber).position.z - 0.9f);
        Transform coinPos = transform.Find("Right-Side-Panel/Quest_button/button/page_belt/page_coin");
		Vector3 highlightCoinPos = new Vector3(coinPos.position.x, coinPos.position.y, coinPos.position.z - 0.011f);
        trail.gameObject.GetComponent<SlerpTest14>().startAnimation(trail.transform.position, highlightCoinPos);
        Invoke("quest_collect_anim", 1f);
    }
    /// <summary>
    /// The life-increase sound is skipped while a boost screen is pending. A quest_collect particle
    /// burst is spawned at the coin, 0.9 lower in z.
    /// </summary>
    void quest_collect_anim()
    {

        if (!EpisodeData._callBoostScreen)
        {
            instance.PlayGateSounds(instance.lifeIncrease);
        }

        Transform stars = ParticleSpawner.ParticlePool.Spawn("quest_collect");
        Transform coinPos = transform.Find("Right-Side-Panel/Quest_button/button/page_belt/page_coin");
        stars.position = new Vector3(coinPos.position.x, coinPos.position.y, coinPos.position.z - 0.9f);
    }
    /// <summary>
    /// Quest follow-up after the daily reward popup closes. It plays the pending trail, lights the
    /// alert for any completed quest, and shows the quest help the first time.
    /// </summary>
    public void AfterDailyRewardPopup()
    {
        if (ShowQuestAnimation)
        {
            ShowQuestAnimation = false;
            CallQuestModeAnimation(UserProfile.LastUnlokedLevel - 1);
        }
        var Index = UserProfile.QuestDetails.FindIndex(o => o.status == QuestStatus.Complete);
        if (Index > -1)
        {
            transform.Find("Right-Side-Panel/Quest_button/button/alert_icon").gameObject.SetActive(true);
            if (PlayerPrefs.GetInt("displayCallQuestModeHelp", 0) == 0)
            {
                PlayerPrefs.SetInt("displayCallQuestModeHelp", 1);
                Invoke("CallQuestModeHelp", 0.1f);
            }
        }

    }
    /// <summary>
    /// Opens the quest help prefab in its Intro state with the txt_startquest text, only when this
    /// screen is on top. It is pushed onto the stack before being activated.
    /// </summary>
    void CallQuestModeHelp()
    {
        if (StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == name)
        {
            InputController.Instance.DisableInputForDelay(1f);
            GameObject _tempObj = (GameObject)Instantiate(Resources.Load("quest_help"));
            _tempObj.name = _tempObj.name.Replace("(Clone)", string.Empty);
            _tempObj.transform.SetParent(GameUIController.Instance.UICanvas.transform);
            _tempObj.transform.localScale = Vector3.one;
            StackManager.Instance.PushScreen(_tempObj);
            _tempObj.GetComponent<questHelp>().HelpState = "Intro";
            _tempObj.GetComponent<questHelp>().TextId = "txt_startquest";
            _tempObj.SetActive(true);
        }
    }
    /// <summary>
    /// Runs only while the screen is idle: input allowed, this screen on top, and no level unlock,
    /// episode unlock or treasure animation in progress. The new type is stored under a per-episode
    /// key such as Episode_3_lastRewardType, so the next call compares against it.
    /// </summary>
    public void CallTreasureChangeAnimation(treasureType currenttreasureType, int LastRewardType)
    {
        if (InputController.canInput && StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == transform.name && !EpisodeData._unlockLevel && !EpisodeData._unlockEpisode && !EpisodeData._ShowTreasureAnim)
        {

            PlayerPrefs.SetInt("Episode_" + EpisodeData._currentEpisodeNumber.ToString() + "_lastRewardType", (int)currenttreasureType);
            StartCoroutine(DisplayTreasureChangeAnimation((treasureType)LastRewardType, currenttreasureType));
        }
    }
    /// <summary>
    /// Pans to the treasure box, shows the previous type idle, then plays the downgrade. Gold to
    /// silver despawns the gold box and generates silver; silver to wood despawns silver and
    /// generates wood. Any other target type only pans and shows the idle box.
    /// </summary>
    IEnumerator DisplayTreasureChangeAnimation(treasureType currentType, treasureType changedType)
    {
        InputController.Instance.DisableInputForDelay(2.5f);
        if (isAnimationRunning())
        {
            yield return new WaitWhile(() => isAnimationRunning());
        }
        // Same offset as DisplayTreasureBoxForIntro: the box ends at world x = 0 after the 1.5 s
        // move.
        Vector3 pos = CurrentScrollContent.position;
        pos.x = CurrentScrollContent.position.x - _container_episodeLevel.Find("TreasureBox").transform.position.x;
        CurrentScrollContent.DOMove(pos, 1.5f).OnComplete(() =>
        {
            currentScrollrect.content.anchoredPosition = new Vector2(currentScrollrect.content.anchoredPosition.x, 0);
        });

        Transform TreasureBox = _container_episodeLevel.Find("TreasureBox");
        TreasureBox.gameObject.SetActive(true);
        // Only gold and silver have an idle setup. For other types, the variants keep whatever
        // active state they already had.
        switch (currentType)
        {
            case treasureType.gold:
                TreasureBox.Find("Gold").gameObject.SetActive(true);
                TreasureBox.Find("Silver").gameObject.SetActive(false);
                TreasureBox.Find("Gold/Treasure_Box").GetComponent<Animator>().Play("treasure_box_idle");
                break;
            case treasureType.silver:
                TreasureBox.Find("Gold").gameObject.SetActive(false);
                TreasureBox.Find("Silver").gameObject.SetActive(true);
                TreasureBox.Find("Wood").gameObject.SetActive(false);
                TreasureBox.Find("Silver/Treasure_Box").GetComponent<Animator>().Play("treasure_box_idle");
                break;


        }
        TreasureBox.GetComponent<EpisodeTreasureDetails>().Gold_TimerBadge.gameObject.SetActive(false);
        TreasureBox.GetComponent<EpisodeTreasureDetails>().Silver_TimerBadge.gameObject.SetActive(false);
        yield return new WaitForSeconds(1.5f);

        switch (changedType)
        {
            case treasureType.silver:
                TreasureBox.Find("Gold/Treasure_Box").GetComponent<Animator>().SetTrigger("DeSpawn");
                TreasureBox.Find("Gold/Treasure_Box").GetComponent<treasureBoxAnim>().DeActivateSigil();
                yield return new WaitForSeconds(1.5f);
                TreasureBox.Find("Silver").gameObject.SetActive(true);
                TreasureBox.Find("Gold").gameObject.SetActive(false);
                TreasureBox.Find("Silver/Treasure_Box").GetComponent<Animator>().Play("treasure_box_generate");
                TreasureBox.Find("Silver/Treasure_Box").GetComponent<treasureBoxAnim>().Invoke("PlayIntroSound", 1F);
                yield return new WaitForSeconds(1.5f);
                StackManager.Instance.SpawnUIScreen("EpisodeUnlockRewards");
                InputController.Instance.DisableInputForDelay(1);
                break;
            case treasureType.wood:
                TreasureBox.Find("Gold").gameObject.SetActive(false);
                TreasureBox.Find("Silver/Treasure_Box").GetComponent<Animator>().SetTrigger("DeSpawn");
                TreasureBox.Find("Silver/Treasure_Box").GetComponent<treasureBoxAnim>().DeActivateSigil();
                yield return new WaitForSeconds(1.5f);
                TreasureBox.Find("Silver").gameObject.SetActive(false);
                TreasureBox.Find("Wood").gameObject.SetActive(true);
                TreasureBox.Find("Wood/Treasure_Box").GetComponent<Animator>().Play("treasure_box_generate");
                TreasureBox.Find("Wood/Treasure_Box").GetComponent<treasureBoxAnim>().Invoke("PlayIntroSound", 1F);
                yield return new WaitForSeconds(1.5f);
                StackManager.Instance.SpawnUIScreen("EpisodeUnlockRewards");
                InputController.Instance.DisableInputForDelay(1);
                break;
        }
    }

    /// <summary>
    /// The zero wait yields one frame before the checks. The sale popup needs the player past level
    /// 1, the popup not yet shown, more than one session, a session count above the display count,
    /// this screen on top, and a non-special episode. Input is enabled whether or not the popup
    /// appears.
    /// </summary>
    public IEnumerator DisplaySalePopup(string lastScreen)
    {
        yield return new WaitForSeconds(0f);
        if (UserProfile.LastUnlokedLevel > 1 && this.DisplayEpisodePopup && UserProfile.instance.TotalDisplaySessionCount > 1 && UserProfile.instance.TotalDisplaySessionCount > UserProfile.instance.DisplaySessioncount && StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == transform.name && !EpisodeData._isSpecialEpisode)
        {
            DisplayEpisodePopup = false;
            GameObject obj = StackManager.Instance.SpawnUIScreen("ThemeSale_nonPaying_1");
            obj.GetComponent<ThemeSale_Single>().lastScreen = lastScreen;
        }
        else
        {
            InputController.Instance.EnableInput();
        }
        InputController.Instance.EnableInput();

    }
    /// <summary>
    /// Without ignoreCount, the offer needs to be available, under both the show cap and the
    /// purchase cap, and this screen must be on top. For example, 2 of 3 shows and 0 of 1 purchases
    /// passes. ignoreCount skips all of that, but a pending boost, episode unlock or treasure
    /// animation still blocks the popup.
    /// </summary>
    public void DisplayOfferPopup(string lastScreen, bool ignoreCount = false, bool isPopupClicked = false)
    {
        if ((OfferController.Instance.isOfferAvailable && OfferController.Instance.CurrentOfferShowCount < OfferController.Instance.MaxOfferPopupShowCount && OfferController.Instance.CurrentPurchaseCount < OfferController.Instance.MaxOfferPurchaseCount && StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == transform.name) || ignoreCount)
        {
            if (!EpisodeData._callBoostScreen && !EpisodeData._unlockEpisode && !EpisodeData._ShowTreasureAnim)
            {
                DisplayEpisodePopup = false;
                GameObject obj = StackManager.Instance.SpawnUIScreen("OfferScreen");
                obj.GetComponent<OfferScreen>().lastScreen = lastScreen;
                if (isPopupClicked)
                {
                    obj.GetComponent<OfferScreen>().isPopupClicked = isPopupClicked;
                }
            }

        }

    }
    /// <summary>
    /// Compares the top of the stack with this GameObject. The popup is queued 0.4 s later only
    /// outside gameplay.
    /// </summary>
    void dailyBonusActivated(bool arg1)
    {
        if (arg1 && StackManager.Instance.PeekScreen() == this.gameObject)
        {
            if (GamePlayUI.instance == null || (GamePlayUI.instance != null && !GamePlayUI.instance.isGamePlay))
            {
                InputController.Instance.DisableInputForDelay(1f);

                Invoke("callDailyrewardspopup", 0.4f);
            }
        }
    }


    /// <summary>
    /// Paints every node of the viewed episode synchronously. Nodes with level data get their
    /// number, enabled state, stars, symbol sprite and colours, and the frontier node also gets the
    /// current-level marker. Nodes beyond the data are shown locked. It returns 0 only so
    /// coroutines can yield on it.
    /// </summary>
    int FillData()
    {
        // Re-enables the ScrollRect that AfterUnlockRewardsCollected switches off during the gate
        // sequence.
        currentScrollrect.enabled = true;
        List<LevelData> data = new List<LevelData>();
        if (EpisodeData._currentEpisodeNumber == 0)
            EpisodeData._currentEpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);
        if (UserProfile.LevelDetails != null && UserProfile.LevelDetails.Count > 0)
        {
            // Sorting by LevelNo makes data[i - 1] the i-th level of the episode, matching node
            // Level-i.
            data = UserProfile.LevelDetails.FindAll(LevelDetails => LevelDetails.EpisodeNumber == EpisodeData._currentEpisodeNumber);
            data = data.OrderBy(o => o.LevelNo).ToList();
        }
        int totalLevelsInEpisode = UserProfile.instance.AllEpisodeLastLevelDetails.Find(Details => Details._episodeNumber == EpisodeData._currentEpisodeNumber)._totalLevelsInEpisode;
        List<LevelSymbolsInfo> _LevelSymbolsInfo = LevelSymbolGetter.instance.GetLevelSymbolsForEpisode(EpisodeData._currentEpisodeNumber);
        // Node names run from Level-1 up to the episode's total. Each node must contain
        // txt-level-i, img-levelsymbol, enable and disable children.
        for (int i = 1; i <= totalLevelsInEpisode; i++)
        {
            Transform LevelContainer = _container_episodeLevel.Find("Level-" + i);
            Transform LevelText = LevelContainer.Find("txt-level-" + i);
            Transform symbolImage = LevelContainer.Find("img-levelsymbol");
            symbolImage.gameObject.SetActive(true);
            if (i <= data.Count)
            {
                LevelText.GetComponent<Text>().text = data[i - 1].LevelNo.ToString();
                // Status 0 shows the disable child and status 1 shows the enable child. Any other
                // status hides both.
                LevelContainer.Find("disable").gameObject.SetActive(data[i - 1].status == 0 ? true : false);
                Transform enabledObj = LevelContainer.Find("enable");
                enabledObj.gameObject.SetActive(data[i - 1].status == 1 ? true : false);
                if (data[i - 1].status == 1)
                {
                    int Stars = data[i - 1].LevelStar;
                    // Levels behind the frontier always show at least one star, while the frontier
                    // level keeps its real count. For example, level 5 stored with 0 stars and
                    // frontier 9 shows 1 star; level 9 with 0 stars shows none.
                    Stars = data[i - 1].LevelNo != UserProfile.LastUnlokedLevel ? (Stars == 0) ? 1 : Stars : Stars;
                    if (UserProfile.LastUnlokedLevel > 2)
                    {
                        PlayerPrefs.SetInt("IntroAnimation", 2);
                    }
                    // When a level has just been completed, its star group is scaled to zero
                    // instead of one.
                    if (EpisodeData._unlockLevel && data[i - 1].LevelNo == (UserProfile.LastUnlokedLevel - 1) && PlayerPrefs.GetInt("IntroAnimation", 0) > 1)
                    {
                        enabledObj.Find("star").localScale = Vector3.zero;
                    }
                    else
                    {
                        enabledObj.Find("star").localScale = Vector3.one;
                    }

                    // Star j is shown when j is at most the count. A count of 2 turns on star-1
                    // and star-2 and turns off star-3.
                    for (int j = 1; j <= 3; j++)
                    {
                        enabledObj.Find("star/star-" + j).gameObject.SetActive((j <= Stars) ? true : false);
                    }
                }
                LevelText.gameObject.SetActive(true);
                // The label is snapped to the enabled icon and then moved 35 units down in local
                // space.
                LevelText.position = enabledObj.position;
                LevelText.transform.localPosition = new Vector3(LevelText.transform.localPosition.x, LevelText.transform.localPosition.y - 35, LevelText.transform.localPosition.z);
                // Frontier node: hard levels get the hard background, the -3 symbol suffix and the
                // second text colour. Normal levels get the last-unlock background, the -1 suffix
                // and lastUnlockedLevelColor.
                if (data[i - 1].LevelNo == UserProfile.LastUnlokedLevel)
                {

                    bool IsHardLevel = false;
                    if (UserProfile.instance.HardLevelDataFromList.Contains(data[i - 1].LevelNo))
                    {
                        IsHardLevel = true;
                    }

                    //Here we will do the thing for Hard level
                    if (IsHardLevel)
                    {
                        enabledObj.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("EpisodeLevelData", "episode-hard-level");
                        enabledObj.GetComponent<Image>().SetNativeSize();

                        if (_LevelSymbolsInfo.FindIndex(o => o.level == data[i - 1].LevelNo) != -1)
                        {
                            // In level sequence 2, levels 1 to 6 take their symbol prefix from
                            // FirstPhase. Level 3, for example, uses FirstPhase[2].
                            if (data[i - 1].LevelNo < (FirstPhaseTotalLevel + 1) && UserProfile.GetLevelSequence() == 2)
                            {
                                symbolImage.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("EpisodeLevelData", FirstPhase[data[i - 1].LevelNo - 1] + "-3");
                            }
                            else
                            {
                                symbolImage.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("EpisodeLevelData", _LevelSymbolsInfo.Find(o => o.level == data[i - 1].LevelNo).levelSymbol + "-3");
                            }
                            symbolImage.GetComponent<Image>().SetNativeSize();
                        }

                        LevelText.GetComponent<Text>().color = LevelTextColors[1];
                    }
                    else
                    {
                        enabledObj.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("EpisodeLevelData", "episode-last-unlock");
                        enabledObj.GetComponent<Image>().SetNativeSize();

                        if (_LevelSymbolsInfo.FindIndex(o => o.level == data[i - 1].LevelNo) != -1)
                        {
                            if (data[i - 1].LevelNo < (FirstPhaseTotalLevel + 1) && UserProfile.GetLevelSequence() == 2)
                            {
                                symbolImage.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("EpisodeLevelData", FirstPhase[data[i - 1].LevelNo - 1] + "-1");
                            }
                            else
                            {
                                symbolImage.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("EpisodeLevelData", _LevelSymbolsInfo.Find(o => o.level == data[i - 1].LevelNo).levelSymbol + "-1");
                            }
                            symbolImage.GetComponent<Image>().SetNativeSize();
                        }

                        LevelText.GetComponent<Text>().color = lastUnlockedLevelColor;
                    }

                    if (p_currentLevel != null)
                    {
                        // The marker moves under the frontier node's enable child, 60 units up
                        // with unit scale and zero size delta.
                        p_currentLevel.SetParent(enabledObj);

                        if (IsHardLevel)
                        {
                            p_currentLevel.Find("flash_Hard").gameObject.SetActive(true);
                            p_currentLevel.Find("flash_Normal").gameObject.SetActive(false);
                        }
                        else
                        {
                            p_currentLevel.Find("flash_Normal").gameObject.SetActive(true);
                            p_currentLevel.Find("flash_Hard").gameObject.SetActive(false);
                        }

                    }
                    RectTransform result = p_currentLevel.GetComponent<RectTransform>();
                    result.anchoredPosition3D = new Vector3(0, 60, 0);
                    result.localScale = Vector3.one;
                    result.sizeDelta = new Vector3(0, 0);
                    // While a level is being unlocked, the marker, label and enable icon are
                    // hidden and the disable icon is shown. LevelUnlockAnimation reveals them
                    // after the frame arrives.
                    p_currentLevel.gameObject.SetActive(EpisodeData._unlockLevel ? false : true);
                    if (EpisodeData._unlockLevel)
                    {
                        LevelText.gameObject.SetActive(false);
                        enabledObj.gameObject.SetActive(false);
                        LevelContainer.Find("disable").gameObject.SetActive(true);
                    }
                    // During an unlock, scrolling stays locked after the pan so the frame
                    // animation can run.
                    if (IntroDone)
                    {
                        BringThisLevelToCenter(LevelContainer, EpisodeData._unlockLevel ? false : true, 1.5f);
                    }
                    else
                    {
                        BringThisLevelToCenter(_container_episodeLevel.Find("Level-" + 1), EpisodeData._unlockLevel ? false : true, 1.5f);

                    }
                }
                else
                {
                    // Other levels with data: the symbol comes from the level's symbol info. Hard
                    // levels use the -3 suffix, the hard background and the second text colour.
                    // Normal levels use the bare symbol number, the unlock background and the
                    // first text colour. Levels without symbol info fall back to sprite "1".
                    int LevelNumMinusOne = 0;

                    if (_LevelSymbolsInfo.FindIndex(o => o.level == data[i - 1].LevelNo) != -1)
                    {
                        LevelNumMinusOne = _LevelSymbolsInfo.Find(o => o.level == data[i - 1].LevelNo).levelSymbol - 1;
                    }

                    int _symbolIndex = _LevelSymbolsInfo.FindIndex(o => o.level == data[i - 1].LevelNo);
                    if (_symbolIndex != -1)
                    {


                        bool IsHardLevel = false;
                        if (UserProfile.instance.HardLevelDataFromList.Contains(data[i - 1].LevelNo))
                        {
                            IsHardLevel = true;
                        }
                        if (IsHardLevel)
                        {


                            if (data[i - 1].LevelNo < (FirstPhaseTotalLevel + 1) && UserProfile.GetLevelSequence() == 2)
                            {
                                symbolImage.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("EpisodeLevelData", FirstPhase[data[i - 1].LevelNo - 1] + "-3");
                            }
                            else {
                                symbolImage.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("EpisodeLevelData", (LevelNumMinusOne + 1) + "-3");
                            }
                            symbolImage.GetComponent<Image>().SetNativeSize();
                            enabledObj.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("EpisodeLevelData", "episode-hard-level");
                            enabledObj.GetComponent<Image>().SetNativeSize();
                            LevelText.GetComponent<Text>().color = LevelTextColors[1];
                        }
                        else
                        {
                            symbolImage.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("EpisodeLevelData", (LevelNumMinusOne + 1).ToString());
                            if (data[i - 1].LevelNo < (FirstPhaseTotalLevel + 1) && UserProfile.GetLevelSequence() == 2)
                            {
                                symbolImage.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("EpisodeLevelData", FirstPhase[data[i - 1].LevelNo - 1].ToString());
                            }
                            else {
                                symbolImage.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("EpisodeLevelData", (LevelNumMinusOne + 1).ToString());
                            }
                            symbolImage.GetComponent<Image>().SetNativeSize();
                            enabledObj.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("EpisodeLevelData", "episode-unlock-level");
                            LevelText.GetComponent<Text>().color = LevelTextColors[0];
                        }
                        // For the level just completed, the moving frame is placed on its node so
                        // the path animation starts from there.
                        if (data[i - 1].LevelNo == (UserProfile.LastUnlokedLevel - 1) && EpisodeData._unlockLevel)
                        {
                            _movingObject.transform.GetComponent<RectTransform>().anchoredPosition = LevelContainer.GetComponent<RectTransform>().anchoredPosition;
                        }
                    }
                    else
                    {
                        symbolImage.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("EpisodeLevelData", "1");
                        enabledObj.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("EpisodeLevelData", "episode-unlock-level");
                        LevelText.GetComponent<Text>().color = LevelTextColors[0];
                        symbolImage.GetComponent<Image>().SetNativeSize();
                    }
                }
            }
            else
            {
                // Nodes beyond the data show locked with an absolute level number. It is the
                // episode's last level minus its total plus the node number parsed from the
                // txt-level-N name. For example, last 80, total 40 and node 7 give 47.
                LevelContainer.Find("disable").gameObject.SetActive(true);
                int levelNo = i;
                levelNo = UserProfile.instance.AllEpisodeLastLevelDetails.Find(Details => Details._episodeNumber == EpisodeData._currentEpisodeNumber)._lastLevelNumber - totalLevelsInEpisode + LevelText.name.Split('-')[2].TryParseInt(0);
                LevelText.GetComponent<Text>().text = levelNo + string.Empty;
                // A locked symbol with suffix -2 and the unplayed background are set only when the
                // symbol info index is greater than zero.
                if (_LevelSymbolsInfo.FindIndex(o => o.level == levelNo) > 0)
                {
                    Sprite symbol = SpriteLoader.GetSpriteFromSheet("EpisodeLevelData", _LevelSymbolsInfo.Find(o => o.level == levelNo).levelSymbol + "-2");
                    LevelContainer.Find("disable").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("EpisodeLevelData", "episode-unplay-icon");
                    symbolImage.GetComponent<Image>().sprite = symbol;
                    symbolImage.GetComponent<Image>().SetNativeSize();
                }
                LevelContainer.Find("enable").gameObject.SetActive(false);
                LevelText.gameObject.SetActive(false);
            }
        }

        // Viewing an episode behind the frontier centres Level-40; viewing one ahead of it centres
        // Level-1.
        if (EpisodeData._currentEpisodeNumber < UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel))
        {
            //Setting the UI Episode for last level of last episode
            BringThisLevelToCenter(_container_episodeLevel.transform.Find("Level-" + 40).transform, true, 1.5f);
        }
        else if (EpisodeData._currentEpisodeNumber > UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel))
        {
            //Setting the UI Episode for first level of new episode
            BringThisLevelToCenter(_container_episodeLevel.transform.Find("Level-" + 1).transform, true, 1.5f);
        }

        int EpisodeCount = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);

        if (instance.EpisodeData._currentEpisodeNumber > 0)
        {
            // The end treasure is shown for episodes the player has finished, or when gameComplete
            // equals TotalLevels. If EpisdoeCompleteReward_N is 1, the box plays its opened state
            // and hides the closed treasure.
            if (EpisodeCount > instance.EpisodeData._currentEpisodeNumber || PlayerPrefs.GetInt("gameComplete", 0) == UserProfile.TotalLevels)
            {
                Transform EndGate = instance._container_episodeLevel.Find("Treasure_Box_Animation");

                if (EndGate != null)
                {
                    if (PlayerPrefs.GetInt("EpisdoeCompleteReward_" + instance.EpisodeData._currentEpisodeNumber + "", -1) == 1)
                    {
                        EndGate.GetComponent<Animator>().SetTrigger("box_opened");
                        if (EndGate.Find("tresurebox") != null)
                            EndGate.Find("tresurebox").gameObject.SetActive(false);
                    }
                    else
                    {

                        if (EndGate.Find("tresurebox") != null)
                            EndGate.Find("tresurebox").gameObject.SetActive(true);
                    }

                }
            }
        }
        // Frame-following turns on only for the frontier episode when no episode unlock is
        // pending.
        if (!EpisodeData._unlockEpisode && EpisodeData._currentEpisodeNumber == UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel))
        {
            MoveFrameToPosition = true;
        }
        return 0;
    }

    /// <summary>
    /// Makes sure the content container for EpisodeNumber exists and is wired up. If an episode
    /// unlock is pending, it plays that animation instead. The moving frame is hidden whenever the
    /// episode shown is not the frontier.
    /// </summary>
    IEnumerator SetEpisodeEnvironment(int EpisodeNumber)
    {
        bool lastlevelCompleted = false;
        // An unlock request is dropped when unlockedEpisode already covers the viewed episode.
        // Reaching the game's final level is noted so the unlock path below still runs.
        if (PlayerPrefs.GetInt("unlockedEpisode", 1) >= EpisodeData._currentEpisodeNumber && EpisodeData._unlockEpisode)
        {
            if (UserProfile.LastUnlokedLevel == UserProfile.TotalLevels)
            {
                lastlevelCompleted = true;
            }
            EpisodeData._unlockEpisode = false;
        }
        if (!EpisodeData._unlockEpisode && !lastlevelCompleted)
        {
            // The first run instantiates the container. Later runs compare the number parsed from
            // the container name (the third part of EpisodeScreen-Content-N) with the requested
            // episode and swap when they differ.
            if (_container_episodeContent == null)
            {
                _container_episodeContent = LoadEpisodeObject(EpisodeNumber).transform;
                yield return SetRefrencesForEpsiodeContainer(true);
            }
            else
            {
                int CurrentEpisodeContainer = 0;
                int.TryParse(_container_episodeContent.name.Split('-')[2], out CurrentEpisodeContainer);
                if (CurrentEpisodeContainer != EpisodeNumber)
                {
                    yield return StartCoroutine(SwapEpisodes(_container_episodeContent.gameObject, EpisodeNumber));
                }
                else
                {
                    yield return SetRefrencesForEpsiodeContainer(false);
                }

            }
        }
        else
        {
            // Unlock path: the current container is rewired and the unlock animation plays for the
            // frontier episode. The flags are kept when the final level was reached.
            yield return SetRefrencesForEpsiodeContainer(false);
            yield return StartCoroutine("EpisodeUnlockAnimation", UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel));
            if (!lastlevelCompleted)
            {
                EpisodeData._unlockLevel = false;
                EpisodeData._unlockEpisode = false;
            }
        }
        if (EpisodeNumber != UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel))
        {
            MovingObject_Episode.gameObject.SetActive(false);
        }

    }
    /// <summary>
    /// Binds the container's canvas to the canvas camera and moves it to first sibling. It caches
    /// the scroll and level references every other method uses, then sets the navigation buttons
    /// and the coming-soon and end-gate visibility for this episode. It returns true so coroutines
    /// can yield on it for one frame.
    /// </summary>
    public bool SetRefrencesForEpsiodeContainer(bool Changedimensions = false)
    {
        _container_episodeContent.GetComponent<Canvas>().worldCamera = CanvasCamera;
        _container_episodeContent.SetAsFirstSibling();
        currentScrollrect = _container_episodeContent.Find("EpisodeContainer").GetComponent<ScrollRect>();
        CurrentScrollContent = _container_episodeContent.Find("EpisodeContainer/EpisodeContent");
        Transform navigationButtons = _container_episodeContent.transform.Find("EpisodeContainer/LevelContainer/NavigationButtons");
        _container_episodeContent.gameObject.SetActive(true);
        currentScrollrect.StopMovement();
        // Only positions close to or past an edge are clamped, and the vertical position is forced
        // to 0. For example, x = 1.03 becomes 1, while x = 0.5 is left alone.
        if (currentScrollrect.normalizedPosition.x > 0.99f || currentScrollrect.normalizedPosition.x < 0.01f)
        {
            float xpos = currentScrollrect.normalizedPosition.x;
            currentScrollrect.normalizedPosition = new Vector2(xpos > 1 ? 1 : xpos < 0 ? 0 : xpos, 0);
        }
        // EndGate is found by a global name search, so it picks up any active object named EndGate
        // in the scene.
        if (GameObject.Find("EndGate") != null)
        {
            EndGate = GameObject.Find("EndGate").transform;
        }
       _container_episodeLevel = _container_episodeContent.Find("EpisodeContainer").Find("LevelContainer");
        _movingObject = _container_episodeLevel.Find("MovingObject").GetComponent<EpisodeScreenFrameMove>();
        int EpisodeContainerNumber = (_container_episodeContent.transform.name.Split('-')[2]).TryParseInt(0);
        // Episode 1 hides Previous and shows Next only once the frontier is past episode 1. Middle
        // episodes show Next when they are behind the frontier. The last in-game episode shows
        // Previous and loads the coming-soon object once.
        if (EpisodeData._currentEpisodeNumber == 1)
        {
            navigationButtons.Find("PreviousButton").gameObject.SetActive(false);
            navigationButtons.Find("NextButton").gameObject.SetActive(UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel) > 1 ? true : false);
        }
        else if (EpisodeData._currentEpisodeNumber != UserProfile.instance.InGameEpisodes)
        {
            if (EpisodeData._currentEpisodeNumber < UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel))
            {
                navigationButtons.Find("NextButton").gameObject.SetActive(true);
            }
        }
        else if (EpisodeData._currentEpisodeNumber == UserProfile.instance.InGameEpisodes)
        {
            navigationButtons.Find("PreviousButton").gameObject.SetActive(true);
            if (_container_episodeLevel.Find("ComingSoon").childCount == 0)
            {
                LoadComingSoonObj((RectTransform)_container_episodeLevel.Find("ComingSoon"));
            }
        }
        // A container name without a number parses to 0, in which case the viewed episode number
        // is used.
        if (EpisodeContainerNumber == 0)
        {
            EpisodeContainerNumber = EpisodeData._currentEpisodeNumber;
        }
        // The last in-game episode shows coming-soon in place of the end gate; every other episode
        // hides coming-soon and shows the gate.
        if (EpisodeContainerNumber == UserProfile.instance.InGameEpisodes)
        {
            if (_container_episodeLevel != null && _container_episodeLevel.Find("ComingSoon") != null)
            {
                _container_episodeLevel.Find("ComingSoon").gameObject.SetActive(true);
                if (EndGate != null)
                {
                    EndGate.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if (_container_episodeLevel != null && _container_episodeLevel.Find("ComingSoon") != null)
            {
                _container_episodeLevel.Find("ComingSoon").gameObject.SetActive(false);
            }
            if (EndGate != null)
            {
                EndGate.gameObject.SetActive(true);
            }
        }
        return true;
    }
    /// <summary>
    /// Only horizontal dragging is toggled. It does nothing before the scroll reference exists.
    /// </summary>
    public void LockScrolling()
    {
        if (currentScrollrect != null)
        {
            currentScrollrect.horizontal = false;
        }
    }
    public void UnlockScrolling()
    {
        if (currentScrollrect != null)
        {
            currentScrollrect.horizontal = true;
        }
    }
    /// <summary>
    /// Fills in the stars on the finished episode's last node and moves the frame one step past
    /// that node. It then ends the waiting StateManager run and continues with either a fresh run
    /// (after the final level) or the gate sequence.
    /// </summary>
    IEnumerator EpisodeUnlockAnimation(int EpisodeNumber)
    {
        LockScrolling();
        List<LevelData> data = new List<LevelData>();
        if (UserProfile.LevelDetails != null && UserProfile.LevelDetails.Count > 0)
        {
            // Uses the episode of the level before the frontier, which is the episode just
            // finished.
            data = UserProfile.LevelDetails.FindAll(LevelDetails => LevelDetails.EpisodeNumber == UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel - 1));
            data = data.OrderBy(o => o.LevelNo).ToList();
        }
        int TotalLevels = UserProfile.instance.AllEpisodeLastLevelDetails.Find(Details => Details._episodeNumber == EpisodeData._currentEpisodeNumber)._totalLevelsInEpisode;
        Transform LevelContainer = _container_episodeLevel.Find("Level-" + TotalLevels);
        Transform EnabledObject = LevelContainer.Find("enable");
        // The last node's star group is hidden at zero scale, and its star count is set from that
        // level's record.
        if (data.Count >= TotalLevels)
        {
            EnabledObject.Find("star").localScale = Vector3.zero;
            int Stars = data[TotalLevels - 1].LevelStar;
            for (int j = 1; j <= 3; j++)
            {
                EnabledObject.Find("star/star-" + j).gameObject.SetActive((j <= Stars) ? true : false);
            }
        }
        // MoveToPath is given total + 1, one position beyond the last node.
        yield return _movingObject.StartCoroutine("MoveToPath", UserProfile.instance.AllEpisodeLastLevelDetails.Find(o => o._episodeNumber == EpisodeData._currentEpisodeNumber)._totalLevelsInEpisode + 1);
        // This coroutine runs nested inside StateManager through SetEpisodeEnvironment. Stopping
        // StateManager here skips the rest of that run.
        StopCoroutine("StateManager");
        if ((UserProfile.LastUnlokedLevel) == UserProfile.TotalLevels)
        {
            Invoke("callStatemanager", 1f);
        }
        else
        {
            StartCoroutine("AfterUnlockRewardsCollected");
        }
        yield return new WaitForSeconds(0f);

    }

    /// <summary>
    /// Setting the episode to 0 makes LoadEpisodeDataIfNull and FillData derive it again from the
    /// last unlocked level.
    /// </summary>
    void callStatemanager()
    {
        EpisodeData._currentEpisodeNumber = 0;
        instance.StartCoroutine("StateManager");
    }

    IEnumerator CallEpisodeUnlock(int EpisodeNumber)
    {
        yield return StartCoroutine("EpisodeUnlockAnimation", EpisodeNumber);
    }

    /// <summary>
    /// Clamps both axes of the normalized scroll position into 0..1.
    /// </summary>
    private void SetNormalizedPosition()
    {
        Vector2 newPosition = currentScrollrect.normalizedPosition;
        newPosition.x = newPosition.x > 1 ? 1 : newPosition.x < 0 ? 0 : newPosition.x;
        newPosition.y = newPosition.y > 1 ? 1 : newPosition.y < 0 ? 0 : newPosition.y;
        currentScrollrect.normalizedPosition = newPosition;
    }

    /// <summary>
    /// Animates the frame onto the frontier node when it lies in the viewed episode. Otherwise it
    /// centres the first or last node and hides the frame.
    /// </summary>
    IEnumerator LevelUnlockAnimation()
    {
        // Sums the level totals of all earlier episodes. With two 40-level episodes before episode
        // 3, a frontier of 85 gives node 5.
        int previousLevels = (UserProfile.instance.AllEpisodeLastLevelDetails.Where(details => details._episodeNumber < EpisodeData._currentEpisodeNumber)).Sum(details => details._totalLevelsInEpisode);
        yield return SetRefrencesForEpsiodeContainer(false);
        int currentUnlockedLevelNumber = (UserProfile.LastUnlokedLevel) - previousLevels;
        if ((currentUnlockedLevelNumber > 0) && UserProfile.LastUnlokedLevel <= UserProfile.instance.AllEpisodeLastLevelDetails.Find(details => details._episodeNumber == EpisodeData._currentEpisodeNumber)._lastLevelNumber)
        {
            Transform currentUnlockedLevel = _container_episodeLevel.Find("Level-" + currentUnlockedLevelNumber);
            _movingObject.gameObject.SetActive(true);
            if (IntroDone)
            {
                BringThisLevelToCenter(currentUnlockedLevel.transform, true, 1.5f);
            }
            else
            {
                BringThisLevelToCenter(_container_episodeLevel.Find("Level-" + 1), EpisodeData._unlockLevel ? false : true, 1.5f);
            }
            // During an unlock, the node is hidden, and the frame either jumps to it (node 1,
            // optionally with the ship animation) or walks the path to it. The node is revealed
            // afterwards.
            if (EpisodeData._unlockLevel)
            {
                LockScrolling(); // Locking Scrolling
                if (PlayerPrefs.GetInt("IntroAnimation", 0) > 1)
                {
                    currentUnlockedLevel.Find("disable").gameObject.SetActive(true);
                    currentUnlockedLevel.Find("enable").gameObject.SetActive(false);
                    _container_episodeLevel.Find("Level-" + currentUnlockedLevelNumber + "/" + "txt-level-" + currentUnlockedLevelNumber).gameObject.SetActive(false);
                }
                if (currentUnlockedLevelNumber == 1)
                {
                    if (EpisodeData._ShowTreasureAnim)
                    {
                        EnableShipAnimation();
                    }
                    yield return _movingObject.StartCoroutine("SetPositionForFrame", UserProfile.LastUnlokedLevel);
                }
                else
                {
                    yield return _movingObject.StartCoroutine("MoveToPath", currentUnlockedLevelNumber);
                }
                _container_episodeLevel.Find("Level-" + currentUnlockedLevelNumber + "/" + "txt-level-" + currentUnlockedLevelNumber).gameObject.SetActive(true);
                currentUnlockedLevel.Find("disable").gameObject.SetActive(false);
                currentUnlockedLevel.Find("enable").gameObject.SetActive(true);
                UnlockScrolling(); // Unlock Scrolling
            }
            else
            {
                yield return _movingObject.StartCoroutine("SetPositionForFrame", UserProfile.LastUnlokedLevel);
                currentUnlockedLevel.Find("disable").gameObject.SetActive(false);
                _container_episodeLevel.Find("Level-" + currentUnlockedLevelNumber + "/" + "txt-level-" + currentUnlockedLevelNumber).gameObject.SetActive(true);
                currentUnlockedLevel.Find("enable").gameObject.SetActive(true);
            }
        }
        else
        {
            int totalLevelsInEpisode = UserProfile.instance.AllEpisodeLastLevelDetails.Find(Details => Details._episodeNumber == EpisodeData._currentEpisodeNumber)._totalLevelsInEpisode;
            int _lastLevelNumber = UserProfile.instance.AllEpisodeLastLevelDetails.Find(Details => Details._episodeNumber == EpisodeData._currentEpisodeNumber)._lastLevelNumber;
            Transform EpisodeSegment = null;
            // A frontier past this episode centres its last node; otherwise its first node is
            // centred.
            if (_lastLevelNumber < UserProfile.LastUnlokedLevel)
            {
                EpisodeSegment = _container_episodeLevel.Find("Level-" + totalLevelsInEpisode);
            }
            else { EpisodeSegment = _container_episodeLevel.Find("Level-" + 1); }
            if (IntroDone)
            {
                BringThisLevelToCenter(EpisodeSegment.transform, true, 1.5f);
            }
            else
            {
                BringThisLevelToCenter(_container_episodeLevel.Find("Level-" + 1), EpisodeData._unlockLevel ? false : true, 1.5f);
            }

            _movingObject.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Only blocks input for one second.
    /// </summary>
    public void EnableNavigationbutton()
    {
        InputController.Instance.DisableInputForDelay(1f);

    }
    /// <summary>
    /// Replaces the container when the number in its name differs from the requested episode. The
    /// episode number is set before the old container is destroyed and the new one is wired up.
    /// With ShowLoading, it first waits 0.7 s.
    /// </summary>
    IEnumerator SwapEpisodes(GameObject LastContainer, int NewEpisodeNumber, bool ShowLoading = true)
    {
        if (int.Parse(_container_episodeContent.name.Split('-')[2]) != NewEpisodeNumber)
        {
            if (ShowLoading)
                yield return new WaitForSeconds(0.7f);
            EpisodeData._currentEpisodeNumber = NewEpisodeNumber;
            Destroy(_container_episodeContent.gameObject);
            _container_episodeContent = LoadEpisodeObject(NewEpisodeNumber).transform;
            yield return SetRefrencesForEpsiodeContainer(true);
        }
    }

    /// <summary>
    /// Does nothing until the scroll content exists. Scrolling is locked immediately, and the move
    /// starts only when the object is active, because StartCoroutine fails on an inactive
    /// GameObject.
    /// </summary>
    public void BringThisLevelToCenter(Transform level, bool doUnlockScroll = true, float time = 1.5f)
    {
        if (CurrentScrollContent != null)
        {
            StopCoroutine("MoveEpisodeContainer");
            LockScrolling();
            if (gameObject.activeSelf)
                StartCoroutine(MoveEpisodeContainer(level, doUnlockScroll, time));
        }
    }
    /// <summary>
    /// Waits for any tween already moving the content, then slides the content so the target ends
    /// at world x = 0. It stops early if the scroll runs past either end.
    /// </summary>
    IEnumerator MoveEpisodeContainer(Transform obj2, bool doUnlockScroll = true, float time = 1.5f)
    {
        if (DOTween.IsTweening(CurrentScrollContent))
        {
            yield return new WaitWhile(delegate { return DOTween.IsTweening(CurrentScrollContent); });
        }
        Vector3 objPos = CurrentScrollContent.position;
        // direction is 1 when the target is right of x = 0, which means the content moves left and
        // the normalized x rises. For example, a target at x = 4 moves the content by -4 with
        // direction 1.
        float direction = (objPos.x > objPos.x - (obj2).transform.position.x) ? 1 : -1;
        objPos.x = objPos.x - (obj2).transform.position.x;
        CurrentScrollContent.DOMove(objPos, time).OnUpdate(delegate
        {
            currentScrollrect.verticalNormalizedPosition = 0;
			// Running past 1 in direction 1, or below 0 in direction -1, kills the tween and
			// clamps the position to the edge.
			if ((direction == -1 && currentScrollrect.normalizedPosition.x < 0) || (direction == 1 && currentScrollrect.normalizedPosition.x > 1))
            {
                CurrentScrollContent.DOKill(false);
                if (doUnlockScroll)
                    UnlockScrolling(); // Unlock Scrolling
                currentScrollrect.normalizedPosition = new Vector2((currentScrollrect.normalizedPosition.x < 0) ? 0 : (currentScrollrect.normalizedPosition.x >= 1) ? 1 : currentScrollrect.normalizedPosition.x, currentScrollrect.normalizedPosition.y);
            }
        }).OnComplete(delegate
        {
            currentScrollrect.content.anchoredPosition = new Vector2(currentScrollrect.content.anchoredPosition.x, 0);
            if (doUnlockScroll)
                UnlockScrolling(); // Unlock Scrolling
        });
        // Resets the vertical offset after a fixed 1.7 s, whatever duration was passed in.
        Invoke("OnScrollComplete", 1.7f);
    }
    void CallUnlockScrolling(bool doUnlockScroll)
    {
        if (doUnlockScroll)
            UnlockScrolling(); // Unlock Scrolling
    }

    void OnScrollComplete()
    {
        currentScrollrect.content.anchoredPosition = new Vector2(currentScrollrect.content.anchoredPosition.x, 0);
    }

    /// <summary>
    /// Plays the clip once on the AudioSource returned by audioSource(), only when sound is
    /// enabled.
    /// </summary>
    public void PlayGateSounds(AudioClip clipToPlay)
    {
        if (AudioManager.isSoundEnabled)
        {
            transform.audioSource().PlayOneShot(clipToPlay);
        }
    }
    /// <summary>
    /// Episodes above staticEpisodes reuse the static prefabs in a cycle and set the runtime flag.
    /// With 10 static episodes, episode 13 loads prefab 3, and episode 20 gives 0, which becomes
    /// 10.
    /// </summary>
    GameObject LoadEpisodeObject(int NewEpisodeNumber)
    {
        int EpisodeObject = NewEpisodeNumber;
        if (NewEpisodeNumber > UserProfile.instance.staticEpisodes)
        {
            UserProfile.SetisRuntimeEpisode(true);
            EpisodeObject = NewEpisodeNumber % UserProfile.instance.staticEpisodes;
            if (EpisodeObject == 0 || EpisodeObject > UserProfile.instance.staticEpisodes)
                EpisodeObject = UserProfile.instance.staticEpisodes;
        }
        else
        {
            UserProfile.SetisRuntimeEpisode(false);
        }
        GameObject _temp = (GameObject)Instantiate(Resources.Load("EpisodeScreen-Content-" + EpisodeObject.ToString()));
        // The name without "(Clone)" keeps the EpisodeScreen-Content-N form that
        // SetEpisodeEnvironment and SwapEpisodes parse.
        _temp.name = _temp.name.Replace("(Clone)", string.Empty);
        return _temp;
    }
    /// <summary>
    /// Adds the coming-soon prefab under the given parent at zero anchored position and unit scale.
    /// It always returns true.
    /// </summary>
    bool LoadComingSoonObj(RectTransform ComingSoonParent)
    {
        GameObject comingSoon = (GameObject)Instantiate(Resources.Load("ComingSoon_obj"));
        comingSoon.transform.SetParent(ComingSoonParent);
        comingSoon.name = "ComingSoon_obj";
        RectTransform comingSoonTransform = (RectTransform)comingSoon.transform;

        comingSoonTransform.localScale = Vector3.one;
        comingSoonTransform.anchoredPosition3D = Vector3.zero;
        comingSoon.gameObject.SetActive(true);

        return true;
    }
    /// <summary>
    /// When the real frame scrolls out of view, a floating copy is shown. Under fast scrolling
    /// (more than 2000 units per second horizontally) it snaps to its rest spot; otherwise it
    /// starts at the frame's world position and slides to its rest spot in 0.2 s.
    /// </summary>
    public void FrameBecameInvisible()
    {
        if (MoveFrameToPosition && _movingObject.gameObject.activeSelf)
        {
            MovingObject_Episode.gameObject.SetActive(true);
            RectTransform movingFrameObj = MovingObject_Episode.GetChild(0).GetComponent<RectTransform>();
            iTween.Stop(movingFrameObj.gameObject);
            if (Mathf.Abs(currentScrollrect.velocity.x) > 2000)
            {
                movingFrameObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
            }
            else
            {
                movingFrameObj.transform.position = _movingObject.transform.position;
                Vector3 currentPos = MovingObject_Episode.GetChild(0).GetComponent<RectTransform>().anchoredPosition3D;
                iTween.ValueTo(movingFrameObj.gameObject, iTween.Hash("from", currentPos, "to", Vector3.zero, "time", 0.2f, "oncomplete", "disableFrame", "oncompletetarget", this.gameObject, "onupdate", (Action<object>)(newVal =>
                {
                    movingFrameObj.anchoredPosition3D = (Vector3)newVal;

                })));

            }
        }
    }
    /// <summary>
    /// The reverse of FrameBecameInvisible. Fast scrolling hides the copy at once; otherwise the
    /// copy slides back onto the real frame in 0.2 s, and enableFrame then hides it.
    /// </summary>
    public void FrameBecameVisible()
    {
        if (MoveFrameToPosition && _movingObject.gameObject.activeSelf && MovingObject_Episode.gameObject.activeSelf)
        {
            RectTransform movingFrameObj = MovingObject_Episode.GetChild(0).GetComponent<RectTransform>();
            iTween.Stop(movingFrameObj.gameObject);
            if (Mathf.Abs(currentScrollrect.velocity.x) > 2000)
            {
                MovingObject_Episode.gameObject.SetActive(false);
                movingFrameObj.anchoredPosition3D = Vector3.zero;
            }
            else
            {
                iTween.MoveTo(movingFrameObj.gameObject, iTween.Hash("position", _movingObject.transform.position, "time", 0.2f, "oncomplete", "enableFrame", "oncompletetarget", this.gameObject));
            }
        }
    }
    /// <summary>
    /// iTween completion callback that leaves the floating copy at its rest position.
    /// </summary>
    void disableFrame()
    {
        MovingObject_Episode.GetChild(0).GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
    }
    void enableFrame()
    {
        MovingObject_Episode.gameObject.SetActive(false);
        MovingObject_Episode.GetChild(0).GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
    }
    public void DisplayTreasureBoxButton(treasureType treasureBoxType, bool IsEpisodeCompleted = false)
    {

    }
    /// <summary>
    /// Tapping the box of an episode behind the frontier passes the tap to the box. On the frontier
    /// episode it opens the rewards preview instead.
    /// </summary>
    public void DisplayRewardsPopupOnTreasureTap()
    {
        if (InputController.canInput)
        {
            UIAudioController.Instance.PlayButtonTapSound();

            if (EpisodeData._currentEpisodeNumber < UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel))
            {
                Transform TreasureBox = _container_episodeLevel.Find("TreasureBox");
                TreasureBox.GetComponent<EpisodeTreasureDetails>().OnTreasureBoxTap();
            }
            else
            {
                InputController.Instance.DisableInputForDelay(0.5f);
                StackManager.Instance.SpawnUIScreen("EpisodeUnlockRewards");
            }

        }


    }
    /// <summary>
    /// Shows or hides the Right-Side-Panel/DailyReward child.
    /// </summary>
    public void ManagerCageModeButton(bool ActiveStatus)
    {
        transform.Find("Right-Side-Panel/DailyReward").gameObject.SetActive(ActiveStatus);
    }
    /// <summary>
    /// Spawns a +1 life badge at the screen centre. After a 0.5 s delay it flies to the lives
    /// counter over 0.5 s, and only then is the life added and the timer refreshed.
    /// </summary>
    IEnumerator OnWatchVideoComplete()
    {
        InputController.Instance.DisableInputForDelay(2f);
        yield return new WaitForSeconds(0.5f);
        GameObject plusOneLife = (GameObject)Instantiate(Resources.Load("plus-one_life"));
        plusOneLife.transform.SetParent(transform);
        plusOneLife.transform.localScale = Vector3.one;
        plusOneLife.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        plusOneLife.gameObject.SetActive(true);

        InputController.Instance.DisableInputForDelay(1.2f);
        plusOneLife.transform.DOMove(transform.Find("Top-Panel/Panel/life-button-panel/btn-life/Image-heart/Text-LivesCount").position, 0.5f).SetDelay(0.5f).OnComplete(() =>
        {
            LifeController.Instance.AddLife(1, false);
            LifeController.Instance.RefreshTimerData();

        });


    }
}
