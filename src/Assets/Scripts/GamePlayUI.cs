/*
 * Runs the gameplay screen's user interface around one level. On enable it resets per-level state,
 * shows the objective popup and a character chosen by the objective, then slides in the score,
 * objective, power and on-fire panels. It also plays the board intro animations for multi-board
 * and cage levels and starts GamePlay.SetGamePlay when they finish. During play it updates the
 * move counter, the power buttons and a roaming butterfly, and opens rescue, fail, quit and
 * level-complete screens through StackManager. ResetLevel and OnDisable undo the scene changes and
 * remove the per-level gameplay components.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Spine;
using Spine.Unity;
using LannoLin;
using LannoLin.Controllers;
using DG.Tweening;

/// <summary>
/// Other code reaches this object through the static instance property, and Awake destroys any
/// second copy. That leaves one object owning the shared panels, characters and per-level counters
/// below. It implements INavigationController, and its back-button hook is OnBackButton.
/// </summary>
public class GamePlayUI :MonoBehaviour,INavigationController {

    #region Variables

    public enum GameModeType
    {
        Mode_Moves,
        Mode_Time
    }
    public static bool withCreator=false;
    public static bool localPath = true;
	public static bool enableSortFlow=false;
    /// <summary>
    /// CurrentBoard is 1-based. Board n covers block rows (n-1)*9 to n*9-1, the same range
    /// getFirstRowID and the board animations derive from CurrentBoard*9-9.
    /// </summary>
    public int CurrentBoard=1;
    public int TotalBoard=1;
	/// <summary>
	/// InitGameplay sets this to true when the level 7 on-fire hint is shown. It then waits until
	/// the flag is set back to false before showing the objective.
	/// </summary>
	public bool onFireHelpViewFlag=false;
    /// <summary>
    /// Private marker that the on-fire hint was shown in this run. DisplayHiddenContentsForGoalPath
    /// skips its first 1.5-unit wait while it is true.
    /// </summary>
    private bool onFireHelpViewFlagCall =false;
    public float xdifference =0f;
    public float ydifference =-1.2f;
    public RuntimeAnimatorController jellyAnimationCloud3;
    public GameObject PowerPanel;
    public Sprite powerBgGray;
    public Sprite powerBg;
    public GameObject TopPanel;
    public GameObject FairyCharacter;
    public GameObject RabbitCharacter;
    public GameObject Rabbit_Cat_Character;
    public GameObject CatCharacter;
    [HideInInspector] public GameObject BossCharacter;
    [HideInInspector] public GameObject ParrotCharacter;
    public List<GameObject> FishCharacter = new List<GameObject>();
    public Text txtMoves;
    public LevelDifficulty currentLevelDifficulty;
    public GameObject GamePlayRootPanel;
    public GameObject GamePlayUICanvas;
    public Transform ScoreContainer;
    public Transform onFireContainer;
    public Transform StickBarContainer;
    /// <summary>
    /// OnEnable clears this. OnBackButton and OnApplicationPause pause the game only while it is
    /// true.
    /// </summary>
    [HideInInspector]public bool isGameLoadedSuccessfully;
    public List<Sprite> DragSprite;
    /// <summary>
    /// While true, the back button does not pause and SetButterFly spawns nothing.
    /// dohelponScreeenFalse clears it after its wait.
    /// </summary>
    [HideInInspector]public bool isHelpOnScreen=true;
    /// <summary>
    /// Holds the spawned objective popup. RemoveGameObjectiveAnim drops the reference, and
    /// RemoveGameObjective pops the top screen.
    /// </summary>
    private GameObject Go_Level_Objective;
    public Transform ObjectiveRoot;
    public Transform BossObjectiveContainer;
    public Transform StarPanel;
    public AudioSource gameplayBG;
	public GameObject btnPause;
    public ObjectiveMode thisLevelObjective;
    public GameObject Power_Active_Sky;

    public GameObject PrefabBlock;
    public GameObject PrefabBgBox;
    public GameObject PrefabBlackBg;
    public GameObject PrefabBlackBgBlock;
    public GameObject PrefabBorderLine;
    public GameObject PrefabBorderAngle;
    public GameObject PrefabStick;
    public GameObject PrefabJellyTime;
    public GameObject Prefablevel_complete;
    public GameObject PrefabGoalPath;
    public GameObject PrefabCandyStripe_joint;
    public GameObject PrefabTextContainer;
    public GameObject PrefablevelCompleteLoop;
    public GameObject PrefabparachuteCollect;
    public GameObject PrefabBlackBgHelp;
    public GameObject PrefabHelpBox1;
    public GameObject PrefabBossObj;
    public List<GameObject> PrefabCandy;
    public GameObject PrefabbtnPurple;
    public GameObject PrefabbtnSkip;
    public GameObject PrefabhandParent;
    public GameObject BlackBG;

    [NonSerialized]
    public List<BlockManager> HelpMatchCandyCount = new List<BlockManager>();
    /// <summary>
    /// Guards OnGameRescueFinished so the rescue answer is handled once. Later calls do nothing
    /// while it stays true.
    /// </summary>
    [HideInInspector]
    public bool isRescueDone;
    [HideInInspector]
    public bool isGamePaused;
    [HideInInspector]public bool HasWatchedVideoInRescue;
    [HideInInspector]
	public int totalMoves=-1;
    /// <summary>
    /// Starts at -1. updateMovesCountText shows moveCount - 1 floored at 0, and OnLevelFail sets
    /// the replay prefs when this is below 1 on levels above 10.
    /// </summary>
    [HideInInspector]
	public int moveCount = -1;
    [HideInInspector]
    public RescueSpawnDetails Rescuedetails = new RescueSpawnDetails();
    [HideInInspector]public bool isSPLLoaded;
    [HideInInspector]public bool isGamePlay;
    [HideInInspector]
    public bool isHelpCompleted;
    [HideInInspector]
    public bool isPowerInUse;

    #region GameplayStatistics
    /// <summary>
    /// The counters in this region are per-level statistics. ResetLevelPowersVars sets all of them,
    /// plus InitialLevelStar, back to 0, and OnDisable calls it.
    /// </summary>
    [HideInInspector]
    public int TapBlasts;
    [HideInInspector]
    public int PowersCreated;
    [HideInInspector]
    public int RainbowTapCounts;
    [HideInInspector]
    public int DiagonalStripesCreated;
    [HideInInspector]
    public int TwoRainbowCombined;
    [HideInInspector]
    public int PowerCombinationsWithRainbow;
    [HideInInspector]
    public int PowerCombinationsWithoutRainbow;
    [HideInInspector]
    public int MovesLessThanIdeal;
    [HideInInspector]
    public int TotalSpentGold;
    [HideInInspector]
    public int BoostPowerUsed;
    [HideInInspector]
    public int InGamePowerUsed;
    [HideInInspector]
    public int TotalRescueCount;
    [HideInInspector]
    public int TotalMultiRescueCount;
    #endregion

    #region CageMode
    [HideInInspector]
    public bool IsCageMode;
    [HideInInspector]
    public int InitialLevelStar;
    [HideInInspector]
    public int CageModeMoveCount;
    #endregion
    /// <summary>
    /// Levels that get the tutorial help flow. OnEnable refills this on every enable, and replaces
    /// it with a list holding only 0 in cage mode or when help is turned off.
    /// </summary>
    [NonSerialized]
    public List<int> HelpLevelNoList = new List<int>();
    private static GamePlayUI _instance;
    /// <summary>
    /// Looks the object up again whenever the cached reference is null. This includes after the
    /// cached object was destroyed, because a destroyed Unity object compares equal to null.
    /// </summary>
    public static GamePlayUI instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GamePlayUI>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The butterfly currently on the board. Starting a new one destroys the old one, and
    /// DestroyButterflies removes it.
    /// </summary>
    private Transform ButterFlyObject;

    [HideInInspector]
    public List<Transform> goalpathSprites = new List<Transform>();
    public List<Sprite> butterFlySprites = new List<Sprite>();
    public string levelType = string.Empty;
    public string levelTypePrefix= string.Empty;
    private static Action<Transform> bvt;
    /// <summary>
    /// Allows the tournament rescue offer once per enable. OpenRescueScreen clears it after showing
    /// that screen, and OnDisable clears it as well.
    /// </summary>
    [HideInInspector]
    public bool doShowTournamentRescue = true;
    #region ViewBoardData
    /// <summary>
    /// Local positions of canvas children recorded by OnLevelComplete, keyed by object name, so
    /// OnDisable can put the children back. The first position stored for a name is kept, and later
    /// ones with the same name are ignored.
    /// </summary>
    private Dictionary<string, Vector3> ObjectPosition = new Dictionary<string, Vector3>();
    /// <summary>
    /// Waypoints the board container follows during the intro. With more than one point they become
    /// an iTween path; with exactly one, SetBoardIntroForCatPathAnimation moves straight to it.
    /// </summary>
    public List<Vector3> PathPointsForBoard = new List<Vector3>();
    public Dictionary<string, Vector3> BoardPosition = new Dictionary<string, Vector3>();
    /// <summary>
    /// Temporary parent named MainBoardPath that groups boards and paths so one tween moves them
    /// together. AnimationToPath and OnBoardAnimationComplete move its children back under
    /// GameProcess and destroy it.
    /// </summary>
    private GameObject Empty;

    #endregion
    #endregion


    #region MonoBehaviourMethods
    void Awake()
    {
        // If another instance already lives on a different object, this object is destroyed and
        // the method returns before it claims the singleton.
        if (_instance != null && _instance.gameObject != gameObject)
        {
            Destroy(gameObject);
            return;
        }
        // FindObjectOfType returns only active objects, so this caches whichever active GamePlayUI
        // it finds first.
        _instance = FindObjectOfType<GamePlayUI>();
    }

    /// <summary>
    /// The back button opens the pause flow only after the level has loaded, while not already
    /// paused and with no help showing. It returns false in every case.
    /// </summary>
    public bool OnBackButton()
    {
        if (isGameLoadedSuccessfully && !isGamePaused && !isHelpOnScreen)
        {
            btnPause.GetComponent<PauseButton>().PauseGame(false);
        }
        return false;
    }

    /// <summary>
    /// When the app goes to the background mid-level, the game is paused. This is skipped when
    /// GamePlay is not the top screen on the stack or the level is already complete or over.
    /// </summary>
    void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            if (isGameLoadedSuccessfully)
            {
                if (StackManager.Instance.PeekScreen().name == "GamePlay")
                {
                    if (!GamePlay.instance.gameComplete && !GamePlay.instance.gameOver)
                    {
                        btnPause.GetComponent<PauseButton>().PauseGame(false);
                    }
                }
            }
        }
    }

    #region GamePlayInit       

    /// <summary>
    /// Runs on each activation. It resets per-level flags, rebuilds the help level list, hides the
    /// pause button on level 1 and starts InitGameplay by name, so StopCoroutine with that name can
    /// cancel it.
    /// </summary>
    void OnEnable()
    {
        doShowTournamentRescue = true;
        isGameLoadedSuccessfully = false;
        // A new list is built on every enable, so the cage-mode replacement below never carries
        // into a later regular level.
        HelpLevelNoList = new List<int>() { 1,2,3,4,5,7,9,10,18,20,23,29,31,33,36,41,56,61,81,101,121,161,241};
        #region CageMode Init
        if (UserProfile.instance.levelmode == UserProfile.LevelMode.Cage || !Constants.showHelp)
        {
            HelpLevelNoList = new List<int>() { 0 };
        }
        #endregion
        if (UserProfile.CurrentLevel == 1)
        {
            btnPause.SetActive(false);
        }
        else
        {
            btnPause.SetActive(true);
        }
        StartCoroutine("InitGameplay");
    }

    /// <summary>
    /// Sets up the start of a level. On level 7 outside cage mode, the on-fire hint is shown once
    /// per install, guarded by the onFireHelpViewFlag pref, and the objective waits until the hint
    /// is closed. Other levels show the objective after a fixed delay: 0.6 s on help levels and 1.1
    /// s elsewhere. Input is disabled and the power and on-fire panels are slid out until the
    /// objective sequence brings them back.
    /// </summary>
    IEnumerator InitGameplay()
    {
        TopPanel.transform.Find("txt-LevelNo").gameObject.SetActive(true);
        onFireHelpViewFlagCall = false;
        Rescuedetails = new RescueSpawnDetails();
        // Gameplay uses the particle sorting layer. OnDisable switches the canvas back to Default.
        GameUIController.Instance.UICanvas.sortingLayerName = "particle";
        GameUIController.Instance.UICanvas.sortingOrder = 0;
		if(UserProfile.CurrentLevel==7 && UserProfile.instance.levelmode != UserProfile.LevelMode.Cage && PlayerPrefs.GetInt("onFireHelpViewFlag",0)==0)
        {
            PlayerPrefs.SetInt("onFireHelpViewFlag",1);
            onFireHelpViewFlag=true;
            onFireHelpViewFlagCall=true;
            // Puts the top panel at y 0 before the hint, keeping its x. ShowGameObjective sets the
            // same position again afterwards.
            TopPanel.GetComponent<RectTransform>().anchoredPosition=new Vector3(TopPanel.GetComponent<RectTransform>().anchoredPosition.x,0);
            StartCoroutine(SpawnOnFireHinthelp("OnfireHelp"));
            // Suspends this coroutine. The lock icon, input and panel setup below therefore run
            // only after the flag is cleared.
            yield return new WaitUntil(()=> !onFireHelpViewFlag);
            ShowGameObjective();
        }
		else if (HelpLevelNoList.Contains(UserProfile.CurrentLevel))
        {
			Invoke("ShowGameObjective",0.6f);
		}
        else
        {
            Invoke("ShowGameObjective", 1.1f);
        }
        // The on-fire lock icon shows on levels 1 to 6 and hides from level 7 on, the level whose
        // first play shows the on-fire hint.
        if (UserProfile.CurrentLevel < 7)
        {
            onFireContainer.transform.Find("img-OnfireLock").gameObject.SetActive(true);
        }
        else
        {
            onFireContainer.transform.Find("img-OnfireLock").gameObject.SetActive(false);
        }
        InputController.Instance.DisableInput();
        HidePowerPanel(false);
        HideOnFireButton(false);
        // When no audio source was assigned, this looks one up by the object name GameplayBGSound.
        // If no such object exists, Find returns null and the GetComponent call throws.
        if(gameplayBG == null)
        {
            gameplayBG = GameObject.Find("GameplayBGSound").GetComponent<AudioSource>();
        }
        // Half a second in, ObjectiveRootAnim hides the objective icons and empties the on-fire
        // bar. EnableObjective later reveals the icons again.
        Invoke("ObjectiveRootAnim", 0.5f);
    }

    /// <summary>
    /// Public entry that shows a hint screen by name, run as a coroutine on this object.
    /// </summary>
    public void SpawnOnFirehelp(string screenName = "OnfireHelp") {
        StartCoroutine(SpawnOnFireHinthelp(screenName));
    }
    /// <summary>
    /// For any screen other than the default OnfireHelp, waits frame by frame until
    /// InputController.canInput is true. It then waits half a time unit and spawns the screen at z
    /// -650.
    /// </summary>
    IEnumerator SpawnOnFireHinthelp(string screenName = "OnfireHelp")
    {
        if (screenName != "OnfireHelp") {
            while (!InputController.canInput) {
                yield return null;
            }
        }
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
        GameObject onfirehelp=StackManager.Instance.SpawnUIScreen(screenName,false,true);
        onfirehelp.GetComponent<RectTransform>().anchoredPosition3D=new Vector3(0,0,-650);
    }
    /// <summary>
    /// Zeroes the per-level statistics. OnDisable calls it, so each level starts with fresh counts.
    /// </summary>
    public void ResetLevelPowersVars()
    {
        TapBlasts = 0;
        PowersCreated = 0;
        RainbowTapCounts = 0;
        DiagonalStripesCreated = 0;
        TwoRainbowCombined = 0;
        PowerCombinationsWithRainbow = 0;
        PowerCombinationsWithoutRainbow = 0;
        MovesLessThanIdeal = 0;
        #region issue2
        TotalSpentGold = 0;
        #endregion
        BoostPowerUsed = 0;
        InGamePowerUsed = 0;
        TotalRescueCount = 0;
        TotalMultiRescueCount = 0;
        InitialLevelStar = 0;
    }
    #endregion

    #region RescuModal Callbacks
    /// <summary>
    /// Picks one rescue screen and locks orientation, which OnGameRescueFinished unlocks. The
    /// tournament rescue wins when this enable has not shown it yet, the level has tournament
    /// blasts, a tournament is available and unfinished, and the TournamentShowRescue pref is 0.
    /// Otherwise the video variant is used when a rescue video ad is ready and none was watched
    /// during rescue; failing that, the plain variant is used.
    /// </summary>
    public void OpenRescueScreen()
    {
        OrientationDetector.Instance.LockOrientation(true);
        #region TournamentRescue

        if (doShowTournamentRescue && GamePlay.instance.TournamentBlastCounter > 0 && TournamentController.Instance.isTournamentAvailable && !TournamentController.Instance.isTournamentCompleted && PlayerPrefs.GetInt("TournamentShowRescue", 0) == 0)
        {
            doShowTournamentRescue = false;
            StackManager.Instance.SpawnUIScreen("TournamentRescueScreen", false, true);
        }
        else
        {
            #region AdMobRescue
            if (AdMobController.Instance.IsAdAvailable(AdMobController.AdPlacement.Rescue, AdMobController.AdType.Video) && (!HasWatchedVideoInRescue))
            {
                // The prefab path ends with the objective value as two digits, so an objective
                // whose value is 5 loads Rescue/Rescue-Objective-Video-05. The spawned object is
                // named Rescue-Ad here and Rescue in the plain branch.
                var rescueobj = StackManager.Instance.SpawnUIScreen(String.Concat("Rescue/Rescue-Objective-Video-", ((int)thisLevelObjective).ToString("00")), false, 2f, true);
                rescueobj.name = "Rescue-Ad"; 
            }
            else
            {
                var rescueobj = StackManager.Instance.SpawnUIScreen(String.Concat("Rescue/Rescue-Objective-", ((int)thisLevelObjective).ToString("00")), false, 2f, true);
                rescueobj.name = "Rescue"; 
            }
            #endregion
        }
        #endregion
        // The power panel slides out while the rescue screen is up. Accepting the rescue slides it
        // back in through ShowPowerPanel.
        HidePowerPanel(false);
    }

    /// <summary>
    /// Level-complete sequence. If a fairy controller already exists, the music fades out over one
    /// time unit, the fairy's own completion coroutines start, and the method stops there.
    /// Otherwise a fairy is spawned off-screen and flown along the Entry_PortraitPath path. After
    /// waits of 1.5, 0.6 and 0.2 units, 2.3 in total, it is handed to OnLevelComplete.
    /// </summary>
    private IEnumerator LevelCompleteAnimation(LevelData levData)
    {
        // Stores the level data in a static on LevelComplete before any animation, so the
        // LevelComplete screen spawned later can read it.
        LevelComplete.levData = levData;
        if (FairyAnimationController.instance != null)
        {
            iTween.AudioTo(this.gameObject, iTween.Hash("audiosource", gameplayBG, "volume", 0f, "time", GamePlay.TimeDecreaseFactor * 1f, "easetype", iTween.EaseType.linear));
            FairyAnimationController.instance.StartCoroutine("FairyLevelCompleteAnim");
            FairyAnimationController.instance.StartCoroutine("PlayFairyUpSound");
            HideObjectivePanel();
            yield break;
        }
        FairyCharacter = (GameObject)Instantiate(Resources.Load("Fairy"));
        FairyCharacter.name = "Fairy";
        FairyCharacter.transform.SetParent(TopPanel.transform);
        FairyCharacter.transform.localScale = Vector3.one * 14;
        // The fairy starts far off-screen at (1000, -1000), so the path tween brings it in from
        // outside the view.
        FairyCharacter.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(1000, -1000, -600);
        FairyAnimationController.instance.StartFlyAnim = false;
		FairyAnimationController.instance.CallFairyForLevelcomplete();
        iTween.MoveTo(FairyCharacter.gameObject,
            iTween.Hash(
            "path", iTweenPath.GetPath("Entry_PortraitPath"),
            "time", GamePlay.TimeDecreaseFactor * 1.2f,
            "easeType", iTween.EaseType.linear,
            "oncompletetarget", FairyCharacter.gameObject,
            "ignoretimescale", false,
            "isLocal",false
            )
            );
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1.5f);
        FairyAnimationController.instance.StartCoroutine("FairyMoveAnimationCompelte");
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.6f);
        HideObjectivePanel();
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.2f);
        StartCoroutine(OnLevelComplete(FairyCharacter));
    }

    /// <summary>
    /// Scrolls the whole UI away before the LevelComplete screen opens. Every canvas child except
    /// an existing Empty is moved under a new Empty container, with its position saved in
    /// ObjectPosition. The container, the clouds, the fairy and the board are then tweened apart,
    /// and OnDisable reverses all of this. Without a fairy the animation is skipped and the screen
    /// opens at once.
    /// </summary>
    IEnumerator OnLevelComplete(GameObject fairyObj = null)
    {
        if (fairyObj != null)
        {
            var canvasObj = transform.Find("Canvas").GetComponent<Canvas>();
            var Gameplay = transform.Find("GamePlay").gameObject;
            var UICamera = canvasObj.worldCamera;
            UICamera.clearFlags = CameraClearFlags.SolidColor;

            // A zero-size RectTransform at the canvas origin with unit scale, so reparented
            // children keep their on-screen layout.
            var EmptyObj = new GameObject("Empty");
            RectTransform emptyRect = EmptyObj.AddComponent<RectTransform>();
            emptyRect.SetParent(canvasObj.transform);
            emptyRect.sizeDelta = new Vector2(0, 0);
            emptyRect.anchoredPosition3D = new Vector3(0, 0, 0);
            emptyRect.localScale = Vector3.one;

            var childLIst = new List<Transform>();
            // Children are first copied into a list, because reparenting them while enumerating
            // the canvas transform would change the collection being walked.
            foreach (Transform f in canvasObj.transform)
            {
                //Adding the GameObjecets in list which are not Empty
                if (f.name !="Empty")
                childLIst.Add(f);
            }
            
            foreach (Transform t in childLIst)
            {
                if (!ObjectPosition.ContainsKey(t.name))
                    ObjectPosition.Add(t.name, t.transform.localPosition);
                t.transform.SetParent(EmptyObj.transform);
            }
            TopPanel.transform.Find("txt-LevelNo").gameObject.SetActive(false);
            iTween.MoveTo(canvasObj.transform.Find("Empty/cloudsContainer").gameObject,
                iTween.Hash("delay", GamePlay.TimeDecreaseFactor * 0.1f, "y", -400,
               "time", GamePlay.TimeDecreaseFactor * 1.2f,
               "ignoretimescale", false,
                "easeType", iTween.EaseType.easeInExpo,
            "isLocal", true)
            );

            iTween.MoveTo(fairyObj, iTween.Hash(
                "delay", GamePlay.TimeDecreaseFactor * 0.3f,
                "y", 7,"time", GamePlay.TimeDecreaseFactor * 1.1f,
                "ignoretimescale", false,
            "easeType", iTween.EaseType.easeInExpo)
            );
            // Moves the container down by the canvas height plus 200. With a 1920-high canvas it
            // ends at y -2120.
            iTween.MoveTo(EmptyObj,
            iTween.Hash(
                "y", (-1 * this.transform.Find("Canvas").GetComponent<RectTransform>().sizeDelta.y )-200,
            "time", GamePlay.TimeDecreaseFactor * 1.2f,
            "ignoretimescale", false,
            "easeType", iTween.EaseType.linear,
            "isLocal", true)
            );
            iTween.MoveTo(Gameplay, iTween.Hash(
                       "y", -13,
                       "time", GamePlay.TimeDecreaseFactor * 1.2f,
                       "ignoretimescale", false,
                       "easeType", iTween.EaseType.linear)
                       ); 
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
            // The fairy is detached from the container so the container's move no longer carries
            // it. Background then gets its own canvas sorting at -1.
            fairyObj.transform.SetParent(this.transform);
            EmptyObj.transform.Find("Background").GetComponent<Canvas>().overrideSorting = true;
            EmptyObj.transform.Find("Background").GetComponent<Canvas>().sortingOrder = -1;
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.2f);
            FairyAnimationController.instance.fairylevelCompleteParticle.gameObject.SetActive(true);
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1f);
        }
        // The pause button is marked inactive before the LevelComplete screen is requested.
        // ResetLevel then destroys characters and the per-level gameplay components.
        btnPause.GetComponent<PauseButton>().isPauseButtonActivated = false;
        StackManager.Instance.SpawnUIScreen("LevelComplete",false,0.7f,true);
        ResetLevel();
    }
    #endregion
    /// <summary>
    /// Undoes what a level left behind. Canvas children that OnLevelComplete moved under Empty go
    /// back onto the canvas at their saved positions, and any Path_ objects found there are
    /// destroyed. The clouds, board and background rectangle are reset, the statistics are cleared,
    /// and the UI canvas returns to the Default layer. Every lookup uses a fixed child name, so
    /// Canvas, GamePlay, Background and cloudsContainer must keep those names.
    /// </summary>
    void OnDisable()
    {
        doShowTournamentRescue = false;
        HideObjectivePanel();
        HideOnFireButton(false);
        var canvasObj = transform.Find("Canvas").GetComponent<Canvas>();
        var Gameplay = transform.Find("GamePlay").gameObject;
        var UICamera = canvasObj.worldCamera;
        // The world camera can be unset, in which case the clear-flag reset is skipped.
        if (UICamera!=null)
        {
            UICamera.clearFlags = CameraClearFlags.Depth;
        }
        var EmptyObj = transform.Find("Canvas").transform.Find("Empty");
        if (EmptyObj != null)
        {
            EmptyObj.transform.Find("Background").GetComponent<Canvas>().sortingOrder = 0;
            EmptyObj.transform.Find("Background").GetComponent<Canvas>().overrideSorting = false;
            EmptyObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
            var childs = new List<Transform>();
            var Paths = new List<Transform>();
            foreach (Transform f in EmptyObj)
            {
                // Objects whose name contains Path_ are destroyed rather than restored. Everything
                // else returns to the canvas.
                if (f.name.Contains("Path_"))
                    Paths.Add(f);
                else
                    childs.Add(f);
            }
            foreach (var path in Paths)
            {
                Destroy(path.gameObject);
            }
            foreach (Transform t in childs)
            {
                t.SetParent(canvasObj.transform);
                if (ObjectPosition.ContainsKey(t.name))
                    t.transform.localPosition = ObjectPosition[t.name];
            }
            Destroy(EmptyObj.gameObject);
        }
        // The clouds and the board are reset even when no Empty container exists, covering levels
        // that ended without the complete animation.
        canvasObj.transform.Find("cloudsContainer").localPosition = Vector3.zero;
        Gameplay.transform.localPosition = new Vector3(0, 0, 0);
        var backrectransform = canvasObj.transform.Find("Background").GetComponent<RectTransform>();
        backrectransform.offsetMax = new Vector2(0, 0);
        backrectransform.offsetMin = new Vector2(0, 0);

        ResetLevelPowersVars();
        if (GameUIController.Instance != null && GameUIController.Instance.UICanvas!=null)
        {
            GameUIController.Instance.UICanvas.sortingLayerName = "Default";
            GameUIController.Instance.UICanvas.sortingOrder = 0;
        }
    }
    #endregion
    

    /// <summary>
    /// Ends a failed level. It hides the score and objective UI, records rescue usage, opens the
    /// LevelFail screen and resets the level. When rescues were used, regular levels add one to
    /// TotalRescueCount, plus one to TotalMultiRescueCount if more than one was used. Cage mode
    /// updates the record for the current server date instead and skips it when none exists. The
    /// rescue counter is then zeroed.
    /// </summary>
    public void OnLevelFail()
    {
        ScoreContainer.Find("Star-Bar").gameObject.SetActive(false);
        ScoreContainer.Find("Moves-Panel").gameObject.SetActive(false);
        HideObjectivePanel();

        // On levels above 10, a moveCount below 1 stores the replay flag and the level number in
        // prefs.
        if(moveCount < 1 && UserProfile.CurrentLevel > 10)
        {
            PlayerPrefs.SetInt("isReplayButtonPress", 1);
            PlayerPrefs.SetInt("isReplayButtonLevel", UserProfile.CurrentLevel);
        }

        if (GameProcess.instance.isRescueUsedCount > 0)
        {
            if (UserProfile.instance.levelmode != UserProfile.LevelMode.Cage)
            {
                var levData = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, false);
                levData.TotalRescueCount++;
                if (GameProcess.instance.isRescueUsedCount > 1)
                {
                    levData.TotalMultiRescueCount++;
                }
                // The last argument reports whether a special episode is open. It is false when no
                // episode screen manager exists.
                UserProfile.instance.UpdateLevelData(levData, true, EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);
            }
            else
            {
                // Cage records are keyed by the server date in yyyy-MM-dd form, the same key
                // CageModeLevelResult uses.
                var cageModeLevData = UserProfile.instance.GetCageModeLeveldata(Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"));
                if (cageModeLevData != null)
                {
                    cageModeLevData.TotalRescueCount++;
                    if (GameProcess.instance.isRescueUsedCount > 1)
                    {
                        cageModeLevData.TotalMultiRescueCount++;
                    }
                    UserProfile.instance.UpdateCageModeLevelData(cageModeLevData, true);
                }
            }
            GameProcess.instance.isRescueUsedCount = 0;
        }
        btnPause.GetComponent<PauseButton>().isPauseButtonActivated = false;
        StackManager.Instance.SpawnUIScreen("LevelFail",false,0.7f ,true);
        HidePowerPanel(false);
        HideOnFireButton(false);
        ResetLevel();
        // Input stays off for 0.5 s after the fail screen is requested.
        InputController.Instance.DisableInputForDelay(0.5f);
    }

    /// <summary>
    /// Spawns the Rabbit_cat_cage character into the top panel at the back cloud. Its anchored
    /// position depends on orientation: (-450, 10) in LandscapeLeft and (0, 270) otherwise. It is
    /// stored in Rabbit_Cat_Character, so ResetLevel destroys it.
    /// </summary>
    void SpawnFairyForBossObjective()
    {
        Rabbit_Cat_Character = (GameObject)Instantiate(Resources.Load("Rabbit_cat_cage"));
        Rabbit_Cat_Character.name = "Rabbit_cat_cage";
        Rabbit_Cat_Character.transform.SetParent(TopPanel.transform);
        Rabbit_Cat_Character.transform.localScale = Vector3.one;
        var cloudback=TopPanel.transform.Find("cloudBack").position;
        Rabbit_Cat_Character.transform.position = cloudback;
        if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
            Rabbit_Cat_Character.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-450, 10, 0);
        else
            Rabbit_Cat_Character.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 270f, 0f);
    }


    /// <summary>
    /// Spawns the Rabbit_cat_rect character under RabbitContainer at 25x scale, then places it per
    /// orientation. Its z of -600 matches the boss characters spawned in ShowGameObjective.
    /// </summary>
    void SpawnRabbit_catForBossObejctive()
    {
        Rabbit_Cat_Character = (GameObject)Instantiate(Resources.Load("Rabbit_cat_rect"));
        Rabbit_Cat_Character.name = "Rabbit_Cat";
        Rabbit_Cat_Character.transform.SetParent(TopPanel.transform.Find("RabbitContainer"));
        Rabbit_Cat_Character.transform.localScale = Vector3.one * 25;
        var cloudback = TopPanel.transform.Find("cloudBack").position;
        Rabbit_Cat_Character.transform.position = cloudback;
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
            Rabbit_Cat_Character.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-470, 30f, -600);
        else
        {//Portrait Animation
            Rabbit_Cat_Character.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-7, 283, -600);
        }
    }


    #region LevelBoardPlay functions
    /// <summary>
    /// Shows board CurrentBoard of a multi-board level. Boards and paths are gathered under a new
    /// MainBoardPath container placed at that board. The board's visible size is measured by
    /// trimming empty rows and columns, the matching blocks are switched on, and the container is
    /// tweened to (0, -1.2) over AnimationTime. The CurrentBoard parameter hides the field of the
    /// same name; the block loop below reads the field through instance.
    /// </summary>
    public void CallBoardAnimationAnimation(int CurrentBoard, float AnimationTime)
    {
        Empty = new GameObject();
        Empty.name = "MainBoardPath";
        Empty.transform.SetParent(GameProcess.instance.transform);
        Empty.transform.localScale = Vector3.one;
        Empty.transform.position = GameProcess.instance.transform.Find("Board_" + CurrentBoard).position;
        // Board 1, named Board, joins the container here. The loop below adds Board_2 to
        // Board_TotalBoard and each existing Path_1 to Path_(TotalBoard-1).
        GameProcess.instance.transform.Find("Board").SetParent(Empty.transform);
        GameProcess.instance.transform.Find("Board_" + CurrentBoard).gameObject.SetActive(true);
        var firstPath = GameProcess.instance.transform.Find("Path_" + (CurrentBoard - 1));

        for (int i = 1; i < TotalBoard; i++) { 
            //changing all board Transform as a single parent
               GameProcess.instance.transform.Find("Board_" + (i + 1)).SetParent(Empty.transform);
                        if (GameProcess.instance.transform.Find("Path_" + i) != null)
                        {
                            GameProcess.instance.transform.Find("Path_" + i).gameObject.SetActive(true);
                            GameProcess.instance.transform.Find("Path_" + i).SetParent(Empty.transform);
                        }
        }
        int AddedRowCount = 0;
        int AddedColumnCount = 0;
        // Each board spans 9 rows, so board 2 gives First 9 and Last 18.
        int First = CurrentBoard * 9 - 9;
        int Last = First +9;
        // Counts empty rows at the bottom of the board. It walks up from Last-1 and stops at the
        // first row with a non-zero block type in columns TotalColumnCount-1 down to 1; row First
        // and column 0 are not checked. Example: if rows 17 and 16 hold only type 0 and row 15
        // does not, AddedRowCount is 2.
        for (int i = Last - 1; i > First; i--)
        {
            bool doAddCount = true;
            for (int j = GamePlay.instance.TotalColumnCount - 1; j > 0; j--)
            {
                if (GamePlay.instance._BlockList[i][j]._BlockType != 0)
                {
                    doAddCount = false;
                    break;
                }
            }
            if (doAddCount)
            {
                AddedRowCount++;
            }
            else
            {
                break;
            }
        }
        // Counts trailing empty indices the same way. It starts at TotalRowCount-1, checks that
        // index in every row of this board, and stops at the first non-zero type.
        for (int i = GamePlay.instance.TotalRowCount - 1; i > 0; i--)
        {
            bool doAddCount = true;
            for (int j = Last - 1; j >= First; j--)
            {
                if (GamePlay.instance._BlockList[j][i]._BlockType != 0)
                {
                    doAddCount = false;
                    break;
                }
            }
            if (doAddCount)
            {
                AddedColumnCount++;
            }
            else
            {
                break;
            }
        }

        foreach (var BlockRow in GamePlay.instance._BlockList)
        {
            foreach (var block in BlockRow)
            {
                // Activates cells whose row lies from CurrentBoard*9 up to, but not including,
                // TotalRowCount - AddedRowCount + CurrentBoard*9, and whose column is below
                // TotalColumnCount - AddedColumnCount. With CurrentBoard 1, 18 rows and
                // AddedRowCount 2, rows 9 to 24 qualify. Roots get zero rotation, and candies are
                // shown for block types 42 to 51.
                if (block._RowID >= instance.CurrentBoard * 9 && block._RowID < (int)(GamePlay.instance.TotalRowCount - AddedRowCount + instance.CurrentBoard * 9) && block._ColumnID < (GamePlay.instance.TotalColumnCount - AddedColumnCount))
                {
                    if (block._Block != null)
                    {
                        block._Block.Find("root").gameObject.SetActive(true);
                        block._Block.Find("root").eulerAngles = new Vector3(0, 0, 0);
                    }
                    if (block._Block != null && block._BlockType > 41 && block._BlockType < 52 && block._Candy != null)
                    {
                        block._Candy.SetActive(true);
                    }
                }
            }
        }
        // Passes the trimmed width and height, so GameProcess computes its first point from the
        // visible area only.
        GameProcess.instance.CalculatedFirstPoint(GamePlay.instance.TotalColumnCount - AddedColumnCount, GamePlay.instance.TotalRowCount - AddedRowCount, 1);
        StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.CatWalkOnPathFull,0.5f));
        // The oncomplete parameter is Count+1, past the last waypoint. AnimationToPath therefore
        // skips any further move and goes straight to reparenting the children and destroying the
        // container.
        iTween.MoveTo(Empty, iTween.Hash(
            "isLocal", true,
            "x", 0, "y", -1.2f,
            "time", GamePlay.TimeDecreaseFactor * AnimationTime,
            "easetype", iTween.EaseType.linear,
            "oncompletetarget", gameObject,
            "oncomplete", "AnimationToPath",
            "oncompleteparams", PathPointsForBoard.Count+1            
        ));
        // Path_(CurrentBoard-1) starts DisablePath with AnimationTime minus 0.3, so a 2-unit move
        // passes it 1.7.
        firstPath.GetComponent<CatPathSizeSetter>().StartCoroutine("DisablePath", AnimationTime - 0.3f);
    }
    #region CageMode
    public void CallBoardIntroCage()
    {
        StartCoroutine(SetCageIntroAnimation());
    }
    /// <summary>
    /// Cage mode intro. An end line marks the middle column of row 0, and after two time units the
    /// ghost is hidden. The Board then scrolls up to (TotalRowCount - CurrentAddedSpaceRowForCage -
    /// 10.3) * ObjectBaseScale at speed 5 times the speed factor. Example: 30 rows, 5 added rows
    /// and scale 1 give y 14.7. setBoardOFF hides the top rows in parallel, and setBottomBoarder
    /// runs when the scroll ends.
    /// </summary>
    IEnumerator SetCageIntroAnimation()
    {
        var end_line = (GameObject)Instantiate(Resources.Load("GamePlay/end_line"));
        // TotalColumnCount / 2 is integer division, so 9 columns give column 4.
        end_line.transform.SetParent(GamePlay.instance._BlockList[0][GamePlay.instance.TotalColumnCount / 2]._Block.transform);
        end_line.transform.localPosition = new Vector3(0, -0.35f, -1);
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*2f);
        var ghostObj = GamePlay.instance.transform.Find("Board/_CandyRoot/Ghost(Clone)");
        if (ghostObj != null)
            ghostObj.gameObject.SetActive(false);
        var TempBoard = GamePlayRootPanel.transform.Find("Board").gameObject;
        // The end line stays hidden during the scroll. setBottomBoarder, which receives it as the
        // oncomplete parameter, shows it again.
        end_line.SetActive(false);
        iTween.MoveTo(TempBoard.gameObject, iTween.Hash("y", (GamePlay.instance.TotalRowCount - LevelReader.instance.CurrentAddedSpaceRowForCage - 10.3f) * GamePlay.instance.ObjectBaseScale, "speed", GamePlay.SpeedIncreaseFactor * 5f, "oncompletetarget", this.gameObject, "oncomplete", "setBottomBoarder", "oncompleteparams", end_line, "islocal", true, "easeType", iTween.EaseType.linear));
        StartCoroutine("setBoardOFF");
    }
    /// <summary>
    /// Starting half a unit in, hides rows 0 to TotalRowCount - 12 one row at a time, 0.15 units
    /// apart. With 20 rows that covers rows 0 to 8, and the candies in those rows are hidden with
    /// their blocks.
    /// </summary>
    IEnumerator setBoardOFF()
    {
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
        for (int i = 0; i < GamePlay.instance.TotalRowCount-11; i++)
        {
            for (int j = 0; j < GamePlay.instance.TotalColumnCount; j++)
            {
                if (GamePlay.instance._BlockList[i][j]._Block != null)
                {
                    GamePlay.instance._BlockList[i][j]._Block.gameObject.SetActive(false);
                    if (GamePlay.instance._BlockList[i][j]._Candy != null)
                    {
                        GamePlay.instance._BlockList[i][j]._Candy.SetActive(false);
                    }
                }
            }
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.15f);
        }
    }
    /// <summary>
    /// iTween completion target of the cage scroll. It builds the bottom border, then shows the end
    /// line and the ghost again.
    /// </summary>
    void setBottomBoarder(GameObject end_line)
    {
        GamePlay.instance.setBottomBoarder();
        end_line.gameObject.SetActive(true);
        var ghostObj = GamePlay.instance.transform.Find("Board/_CandyRoot/Ghost(Clone)");
        if (ghostObj != null)
            ghostObj.gameObject.SetActive(true);

    }
    #endregion


    /// <summary>
    /// Tells GameProcess the visible size of board CurrBoard in a multi-board level. With setProper
    /// true, empty rows and columns are trimmed as in CallBoardAnimationAnimation. With false, both
    /// counts stay 0 and the full grid size is passed. Single-board levels are left untouched.
    /// </summary>
    void setMaskingForBoard(int CurrBoard, bool setProper = true)
    {
        int AddedColumnCount = 0;
        int AddedRowCount = 0;
        int First = CurrBoard * 9 - 9;
        int Last = First + 9;
        if (TotalBoard > 1)
        {
            if (setProper)
            {
                for (int i = Last - 1; i > First; i--)
                {
                    bool doAddCount = true;
                    for (int j = GamePlay.instance.TotalColumnCount - 1; j > 0; j--)
                    {
                        if (GamePlay.instance._BlockList[i][j]._BlockType != 0)
                        {
                            doAddCount = false;
                            break;
                        }
                    }
                    if (doAddCount)
                    {
                        AddedRowCount++;
                    }
                    else
                    {
                        break;
                    }
                }
                for (int i = GamePlay.instance.TotalRowCount - 1; i > 0; i--)
                {
                    bool doAddCount = true;
                    for (int j = Last - 1; j >= First; j--)
                    {
                        if (GamePlay.instance._BlockList[j][i]._BlockType != 0)
                        {
                            doAddCount = false;
                            break;
                        }
                    }
                    if (doAddCount)
                    {
                        AddedColumnCount++;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            GameProcess.instance.CalculatedFirstPoint(GamePlay.instance.TotalColumnCount - AddedColumnCount, GamePlay.instance.TotalRowCount - AddedRowCount, 1);
        }
    }
    /// <summary>
    /// Public entry that runs SetBoardIntroForCatPathAnimation as a coroutine.
    /// </summary>
    public void CallBoardIntro(BlockManager StartBlockCandy,Vector3 StartBlockCandyposition)
    {
        StartCoroutine(SetBoardIntroForCatPathAnimation(StartBlockCandy, StartBlockCandyposition));
    }

    /// <summary>
    /// Intro for multi-board levels. Input is disabled, the full grid size is set, and after one
    /// time unit the MainBoardPath container is moved. With several waypoints it follows
    /// PathPointsForBoard over six units after a two-unit delay, while the goal path flashes and
    /// the cat drops onto its block. With a single waypoint it moves there in two units.
    /// OnBoardAnimationComplete then restores the board.
    /// </summary>
    public IEnumerator SetBoardIntroForCatPathAnimation(BlockManager StartBlockCandy, Vector3 StartBlockCandyposition)
    {
		InputController.Instance.DisableInput();
        setMaskingForBoard(TotalBoard, false);
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1f);
        // Expects a MainBoardPath child under GameProcess, such as the one
        // CallBoardAnimationAnimation creates.
        Empty = GameProcess.instance.transform.Find("MainBoardPath").gameObject;
        if (PathPointsForBoard.Count > 1)
        {
            iTween.MoveTo(Empty, iTween.Hash(
            "delay", GamePlay.TimeDecreaseFactor * 2,
            "path", PathPointsForBoard.ToArray(),
            "time", GamePlay.TimeDecreaseFactor * 6,
            "easeType", iTween.EaseType.linear
            ));
            StartCoroutine("StartGoalpathAnimation");
            // The cat drop starts together with the board move, with no extra delay.
            CatAnimationController.instance.DropCatOnBoard(StartBlockCandy, StartBlockCandyposition, 0f);
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 6.5f);
        }
        else
        {
            iTween.MoveTo(Empty, iTween.Hash(
            "delay", GamePlay.TimeDecreaseFactor * 2,
            "position", PathPointsForBoard[0],
            "time", GamePlay.TimeDecreaseFactor * 2,
            "easeType", iTween.EaseType.linear
            ));
            CatAnimationController.instance.DropCatOnBoard(StartBlockCandy, StartBlockCandyposition, 0f);
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 2.5f);
        }
        StartCoroutine(OnBoardAnimationComplete(StartBlockCandy, StartBlockCandyposition));
    }
    /// <summary>
    /// Flashes the goal path board by board in reverse, starting with the last board's list, and
    /// starts the Path_ animations for indices TotalBoard-1 downward. Each step waits 6 /
    /// (TotalBoard - 1) time units in integer division, so 3 boards wait 3 each and 5 boards wait 1
    /// each. It works on a copy of NewGoalPathBlockList, so the shared list keeps its order.
    /// Nothing flashes unless ReachGoalEnabled is true.
    /// </summary>
    IEnumerator StartGoalpathAnimation()
    {
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1.5f);
        var goalBlockList = new List<List<BlockManager>>();
        GamePlay.instance.NewGoalPathBlockList.ForEach(list => {
            var blockList = new List<BlockManager>();
            list.ForEach(blk => {
                blockList.Add(blk);
            });
            goalBlockList.Add(blockList);
        });
        int count = 0;
        goalBlockList.ForEach(o=> count += o.Count);
        // Reversal puts the last board first, matching the path indices counted down from
        // TotalBoard-1.
        goalBlockList.Reverse();
        if (GamePlay.instance.ReachGoalEnabled)
        {
            int currentPath = TotalBoard - 1;
            for (int i = 0; i < goalBlockList.Count; i++)
            {
                for (int j = 0; j < goalBlockList[i].Count; j++)
                {
                    Transform goalpath = goalBlockList[i][j]._Block.Find("goalpath");
                    goalpath.Find("goalpatthFlash").GetComponent<OnBoxFlashEffect>().StartAnimation();
                }
                    StartCoroutine("EnablePathAnimation", currentPath);
                    currentPath--;
                yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * (6/(TotalBoard - 1)));
            }
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1f);
        }
    }

    /// <summary>
    /// Waits half a step of StartGoalpathAnimation, again in integer arithmetic: with 3 boards,
    /// 6/2/2 gives 1. It then starts the path's animation if a Path_ object with that index exists
    /// in the scene.
    /// </summary>
    IEnumerator EnablePathAnimation(int currentPath)
    {
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * (6 / (TotalBoard - 1) / 2));
        GameObject path = GameObject.Find("Path_" + currentPath);
        if (path != null)
        {
            path.GetComponent<CatPathSizeSetter>().StartAnimation();
        }
    }
    /// <summary>
    /// Finishes the intro. Help levels start SetGamePlay at once, other levels only at the end.
    /// After 1.5 units, the board is masked to board 1 and the container is placed at (0, -1.2).
    /// Its children return under GameProcess at unit scale with each Board_ n hidden, and the
    /// container is destroyed 0.2 s later. The bottom-left cell and the candy roots of boards 2 to
    /// TotalBoard are then shown.
    /// </summary>
    IEnumerator OnBoardAnimationComplete(BlockManager CatBlock,Vector3 CatBlockPosition)
    {
        if (HelpLevelNoList.Contains(UserProfile.CurrentLevel))
        {
            StartCoroutine(GamePlay.instance.SetGamePlay());
        }
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1.5f);
        
        if (TotalBoard > 1)
        {
            setMaskingForBoard(1);
        }
        // The container is snapped to the resting offset in case the path tween has not fully
        // settled.
        Empty.transform.localPosition = new Vector3(0, -1.2f, 0);
        var childs = new List<Transform>();
        foreach (Transform T in Empty.transform)
        {
            childs.Add(T);
        }
        childs.ForEach(o =>
        {
            o.SetParent(GameProcess.instance.transform);
            o.localScale = Vector3.one;
            if (o.name.Contains("Board_"))
                o.gameObject.SetActive(false);
        });
        // Destroy is delayed 0.2 s, so the container only disappears after its children have been
        // moved out in this frame.
        Destroy(Empty,0.2f);
        var CatbBlock = GamePlay.instance._BlockList[GamePlay.instance.TotalRowCount - 1][0]; //Board 1 position.
        CatbBlock._Block.transform.Find("root").gameObject.SetActive(true);
        if (CatbBlock != null && CatbBlock._Candy != null && !GamePlay.instance.BlockCandyNoDisplay.Contains(CatbBlock._BlockType))
        {
            CatbBlock._Candy.gameObject.SetActive(true);
        }

        var ParentObj = GameProcess.instance.gameBoard.transform.parent;
        for (int i = 2; i <= TotalBoard; i++)
        {
            if (ParentObj.Find("Board_" + i) != null)
            {
                // On the last board, every candy is shown except those whose block type is 9
                // through 14. Earlier boards show their whole candy root.
                if (i == TotalBoard)
                {
                    var board_root = ParentObj.Find("Board_" + i).Find("_CandyRoot");
                    board_root.gameObject.SetActive(true);
                    BlockManager bm;
                    foreach (Transform blkObj in board_root)
                    {
                         bm= GamePlay.instance.GetBlockFromCandy(blkObj.gameObject);
                        if(bm._BlockType != 9 && 
                           bm._BlockType != 10 &&
                           bm._BlockType != 11 &&
                           bm._BlockType != 12 &&
                           bm._BlockType != 13 &&
                           bm._BlockType != 14
                            ){

                            blkObj.gameObject.SetActive(true);
                        }
                    }
                }
                else
                {
                    ParentObj.Find("Board_" + i).Find("_CandyRoot").gameObject.SetActive(true);
                }
                // Block roots of every board from 2 on are switched on, in case they were hidden
                // for the intro.
                foreach (Transform blk in ParentObj.Find("Board_" + i).Find("_BlockRoot"))
                {
                    if (blk.Find("root") != null)
                    {
                        blk.Find("root").gameObject.SetActive(true);
                    }
                }
            }
        }
        if (instance.CatCharacter != null)
        {
            // Places the cat at local (0, -0.35, -1) under its block.
            instance.CatCharacter.transform.localPosition = new Vector3(0,-0.35f,-1);
        }
        if (!HelpLevelNoList.Contains(UserProfile.CurrentLevel))
        {
            StartCoroutine(GamePlay.instance.SetGamePlay());
        }
    }
    #endregion

    #region NewObjective 
    /// <summary>
    /// iTween completion chain. While index is within PathPointsForBoard, it moves the container to
    /// that waypoint's x and y over three time units and calls itself with index + 1. Once index
    /// passes the end, the children go back under GameProcess and the container is destroyed after
    /// 0.2 s. Example: with 2 waypoints, a call with 0 visits points 0 and 1, and the call with 2
    /// cleans up.
    /// </summary>
    void AnimationToPath(int index)
    {
        if (index < PathPointsForBoard.Count)
        {
            iTween.MoveTo(Empty, iTween.Hash(
                "x", PathPointsForBoard[index].x,
                "y", PathPointsForBoard[index].y,
                "time", GamePlay.TimeDecreaseFactor * 3,
                "easetype", iTween.EaseType.linear,
                "oncompletetarget", gameObject,
                "oncomplete", "AnimationToPath",
                "oncompleteparams", index + 1
            ));
        }
        else
        {
            var childs = new List<Transform>();
            foreach (Transform T in Empty.transform)
            {
                childs.Add(T);
            }
            childs.ForEach(o =>
            {
                o.SetParent(GameProcess.instance.transform);
            });
            Destroy(Empty, 0.2f);
        }
    }



    /// <summary>
    /// Shows the level objective. It resets the top panel and cloud positions, then spawns a
    /// character by objective: a boss plus the rabbit-and-cat for Boss1 to Boss3, the rabbit for
    /// Rabbit, Gumball and Mold, boss3 plus the caged character for QuestMode, and the fairy
    /// otherwise. It then spawns the objective popup, schedules board positioning at 3.3 s, starts
    /// RemoveGameObjectiveAnim and queues the first butterfly.
    /// </summary>
    public void ShowGameObjective()
    {
            // The portrait cloud positions set here are the ones the orientation block further
            // down copies into the clouds, unless the rabbit branch overrides them.
            TopPanel.GetComponent<RectTransform>().anchoredPosition = new Vector3(TopPanel.GetComponent<RectTransform>().anchoredPosition.x,0);

            TopPanel.transform.Find("cloudFront").GetComponent<UIRectPosition>().PortraitAnchoredPosition = new Vector2(0, 255f);

            TopPanel.transform.Find("cloudBack").GetComponent<UIRectPosition>().PortraitAnchoredPosition = new Vector2(0, 285f);

            if (thisLevelObjective.Equals(ObjectiveMode.Boss1))
            {
                BossCharacter = (GameObject)Instantiate(Resources.Load("boss1"));
                BossCharacter.name = "boss1";
                BossCharacter.transform.SetParent(TopPanel.transform.Find("BossContainer"));
                BossCharacter.transform.localScale = Vector3.one * 25;
                BossCharacter.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(500, -1000, -600);
                TopPanel.transform.Find("cloudBack").gameObject.SetActive(true);
                TopPanel.transform.Find("cloudFront").gameObject.SetActive(true);
                TopPanel.transform.Find("cloudFront").SetAsLastSibling();
                SpawnRabbit_catForBossObejctive();
            }
            else if (thisLevelObjective.Equals(ObjectiveMode.Boss2))
            {
                BossCharacter = (GameObject)Instantiate(Resources.Load("boss2"));
                BossCharacter.name = "boss2";
                BossCharacter.transform.SetParent(TopPanel.transform.Find("BossContainer"));
                BossCharacter.transform.localScale = Vector3.one * 25;
                BossCharacter.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(500, -1000, -600);
                TopPanel.transform.Find("cloudBack").gameObject.SetActive(true);
                TopPanel.transform.Find("cloudFront").gameObject.SetActive(true);
                TopPanel.transform.Find("cloudFront").SetAsLastSibling();
                SpawnRabbit_catForBossObejctive();
            }
            else if (thisLevelObjective.Equals(ObjectiveMode.Boss3))
            {
                BossCharacter = (GameObject)Instantiate(Resources.Load("boss3"));
                BossCharacter.name = "boss3";
                BossCharacter.transform.SetParent(TopPanel.transform.Find("BossContainer"));
                BossCharacter.transform.localScale = Vector3.one * 25;
                BossCharacter.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(500, -1000, -600);
                TopPanel.transform.Find("cloudBack").gameObject.SetActive(true);
                TopPanel.transform.Find("cloudFront").gameObject.SetActive(true);
                TopPanel.transform.Find("cloudFront").SetAsLastSibling();
                SpawnRabbit_catForBossObejctive();
            }
            else if (thisLevelObjective.Equals(ObjectiveMode.Rabbit) || thisLevelObjective.Equals(ObjectiveMode.Gumball) || thisLevelObjective.Equals(ObjectiveMode.Mold))
            {
                RabbitCharacter = (GameObject)Instantiate(Resources.Load("Rabbit"));
                RabbitCharacter.name = "Rabbit";
                RabbitCharacter.transform.SetParent(TopPanel.transform.Find("RabbitContainer"));
                RabbitCharacter.transform.localScale = Vector3.one * 25;
                RabbitCharacter.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(500, -1000, -600);
                TopPanel.transform.Find("cloudBack").gameObject.SetActive(true);
                TopPanel.transform.Find("cloudFront").gameObject.SetActive(true);
                TopPanel.transform.Find("cloudFront").GetComponent<UIRectPosition>().PortraitAnchoredPosition = new Vector2(0, 285f);
                TopPanel.transform.Find("cloudBack").GetComponent<UIRectPosition>().PortraitAnchoredPosition = new Vector2(0, 310f);
                TopPanel.transform.Find("cloudFront").SetAsLastSibling();
            }
            else if (thisLevelObjective.Equals(ObjectiveMode.QuestMode))
            {
                // Held only in a local variable, so unlike Boss1 to Boss3 it is not stored in
                // BossCharacter.
                var BCharacter = (GameObject)Instantiate(Resources.Load("boss3"));
                BCharacter.name = "boss3";
                BCharacter.transform.SetParent(TopPanel.transform.Find("BossContainer"));
                BCharacter.transform.localScale = Vector3.one * 25;
                BCharacter.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(500, -1000, -600);
                TopPanel.transform.Find("cloudBack").gameObject.SetActive(true);
                TopPanel.transform.Find("cloudFront").gameObject.SetActive(true);
                TopPanel.transform.Find("cloudFront").SetAsLastSibling();
                // Cage mode is turned on here. The on-fire container is hidden just below, and
                // InitOnFireButton and ShowOnFireButton do nothing for the rest of the level.
                IsCageMode = true;
                SpawnFairyForBossObjective();
            }
            else
            {
                TopPanel.transform.Find("cloudBack").gameObject.SetActive(false);
                TopPanel.transform.Find("cloudFront").gameObject.SetActive(false);
                FairyCharacter = (GameObject)Instantiate(Resources.Load("Fairy"));
                FairyCharacter.name = "Fairy";
                FairyCharacter.transform.SetParent(TopPanel.transform);
                FairyCharacter.transform.localScale = Vector3.one * 14;
                FairyCharacter.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(500, -1000, -600);
            }
        // Applies the stored landscape or portrait anchor. Every orientation other than
        // LandscapeLeft uses the portrait values.
        if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            TopPanel.transform.Find("cloudBack").GetComponent<RectTransform>().anchoredPosition = TopPanel.transform.Find("cloudBack").GetComponent<UIRectPosition>().LandScapeAnchoredPosition;
            TopPanel.transform.Find("cloudFront").GetComponent<RectTransform>().anchoredPosition = TopPanel.transform.Find("cloudFront").GetComponent<UIRectPosition>().LandScapeAnchoredPosition;
        }
        else
        {
            TopPanel.transform.Find("cloudBack").GetComponent<RectTransform>().anchoredPosition = TopPanel.transform.Find("cloudBack").GetComponent<UIRectPosition>().PortraitAnchoredPosition;
            TopPanel.transform.Find("cloudFront").GetComponent<RectTransform>().anchoredPosition = TopPanel.transform.Find("cloudFront").GetComponent<UIRectPosition>().PortraitAnchoredPosition;
        }
        if (IsCageMode)
        {
            onFireContainer.gameObject.SetActive(false);
        }
        else
        {
            onFireContainer.gameObject.SetActive(true);
        }
        GamePlayInput.instance.resetInputData();
        var prefabContainer = (LevelObjectivePrefabContainer)Resources.Load("Scriptables/LevelObjectivePrefabContainer");
        FlurryController.Instance.LogFlurryScreen("Level_Objective", false, true);
        // Everything that later brings the panels in depends on the scriptable container loading.
        // When Resources.Load finds none, only the butterfly is queued.
        if (prefabContainer != null)
        {
            if (HelpLevelNoList.Contains(UserProfile.CurrentLevel))
            {
                // Help levels spawn the popup half a time unit later through levelObjectiveLoad.
                // Other levels spawn it now.
                StartCoroutine(levelObjectiveLoad(prefabContainer));                
            }
            else
            {
                // A child named img-gameobjective-22 under ObjectiveRoot selects the
                // Level-Objective-00-22 popup. Otherwise the name uses the objective value as two
                // digits, as in Level-Objective-07.
                if(ObjectiveRoot.Find("img-gameobjective-22")!=null)
                {
                    Go_Level_Objective = prefabContainer.SpawnUIScreen("Level-Objective-00-22", false, 0f, true);
                }
                else
                {
                    Go_Level_Objective = prefabContainer.SpawnUIScreen("Level-Objective-" + ((int)thisLevelObjective).ToString("00"), false, 0f, true);
                }
                RectTransform rect = Go_Level_Objective.GetComponent<RectTransform>();
                // Stretches the popup across the full width at mid-height, with zero size delta
                // and zero offset.
                rect.anchorMin = new Vector2(0f, .5f);
                rect.anchorMax = new Vector2(1f, .5f);
                Go_Level_Objective.GetComponent<RectTransform>().sizeDelta = new Vector3(0, 0);
                Go_Level_Objective.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            }
            // gameplaystartValue runs 3.3 s later by Invoke, which uses scaled time and ignores
            // the time factor.
            Invoke("gameplaystartValue", 3.3f);
            objContainerMoveDown();
            // Started with false, so it waits the non-help delay of 2.5 time units before bringing
            // in the panels.
            StartCoroutine("RemoveGameObjectiveAnim", false); 
        }
        prefabContainer = null;
        // true adds the long first delay before the first butterfly appears.
        StartCoroutine("SetButterFly", true);
    }

    

    /// <summary>
    /// Same popup spawn as the non-help branch of ShowGameObjective, delayed by half a time unit.
    /// </summary>
    IEnumerator levelObjectiveLoad(LevelObjectivePrefabContainer levelObjectivePrefabContainer)
    {
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
            if (ObjectiveRoot.Find("img-gameobjective-22") != null)
            {
                Go_Level_Objective = levelObjectivePrefabContainer.SpawnUIScreen("Level-Objective-00-22", false, 0f, true);
            }
            else
            {
                Go_Level_Objective = levelObjectivePrefabContainer.SpawnUIScreen("Level-Objective-" + ((int)thisLevelObjective).ToString("00"), false, 0f, true);
            }
            RectTransform rect = Go_Level_Objective.GetComponent<RectTransform>();
            rect.anchorMin = new Vector2(0f, .5f);
            rect.anchorMax = new Vector2(1f, .5f);
            Go_Level_Objective.GetComponent<RectTransform>().sizeDelta = new Vector3(0, 0);
            Go_Level_Objective.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }
    /// <summary>
    /// Reveals the objective icons, slides the objective panel in after 0.2 s, and shows or hides
    /// the stick bar depending on quest mode. One second later it pops the top screen through
    /// RemoveGameObjective.
    /// </summary>
    public void OnObjectiveRemoved()
    {
        EnableObjective();
        ShowObjectivePanel(0.2f);
		if (LevelReader.instance.CheckQuestMode)
        {
            InitStickBar(0.3f);
        }else{
            StickBarContainer.gameObject.SetActive(false);
        }
        Invoke("RemoveGameObjective", 1f);
    }
    /// <summary>
    /// Plays the objective popup sound once, only when sound is enabled.
    /// </summary>
    void objContainerMoveDown()
    {
        if (AudioManager.isSoundEnabled)
            GetComponent<AudioSource>().PlayOneShot(GamePlaySounds.instance.objPopUpGoDown);
    }
    /// <summary>
    /// Prepares the objective strip for its reveal. It hides the icon and count of each active
    /// objective, stops dragging, empties the on-fire bar and hides both boss on-fire images and
    /// the indicator. When the level has bosses, the bear icon replaces the normal icon.
    /// </summary>
    public void ObjectiveRootAnim()
    {
        foreach (Transform t in ObjectiveRoot)
        {
            if (t.gameObject.activeSelf)
            {
                t.Find("img-objective").gameObject.SetActive(false);
                t.Find("txt-Count").gameObject.SetActive(false);
            }
        }

        GamePlayInput.instance.dragging = false;
        var onfireTransform = onFireContainer.Find("img-score-back/Onfire-Bar");
        onfireTransform.Find("barfill").GetComponent<Image>().fillAmount = 0f;
        onFireContainer.Find("img-score-back/boss_onfire0").gameObject.SetActive(false);
        onFireContainer.Find("img-score-back/boss_onfire1").gameObject.SetActive(false);
        onFireContainer.Find("img-score-back").GetComponent<Animator>().SetBool("Indication", false);
        if (GamePlay.instance.totalBoss > 0)
        {
            onFireContainer.Find("img-score-back/img-icon").gameObject.SetActive(false);
            onFireContainer.Find("img-score-back/img-bear").gameObject.SetActive(true);
        }
        else
        {
            onFireContainer.Find("img-score-back/img-icon").gameObject.SetActive(true);
            onFireContainer.Find("img-score-back/img-bear").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Waits while the popup is visible (0.5 units on help levels, 2.5 otherwise), then reveals the
    /// objectives and starts the power panel, the on-fire button, the objective panel and, in quest
    /// mode, the stick bar. HelpLevelcomplete is passed as false, so on help levels the power panel
    /// appears only on the levels InitPowerPanel excepts, and the on-fire button stays hidden.
    /// </summary>
    IEnumerator RemoveGameObjectiveAnim(bool isHelpLevel = false)
    {
        if (isHelpLevel)
        {
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
        }
        else
        {
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 2.5f);
        }
        EnableObjective();
        InitPowerPanel(1.5f,false);
        InitOnFireButton(1.5f, false);
        if (isHelpLevel)
        {
            ShowObjectivePanel(0.5f);
        }
        else
        {
            ShowObjectivePanel(0.2f);
        }
        if (LevelReader.instance.CheckQuestMode)
        {
            InitStickBar(0.3f);
        }
        else
        {
            StickBarContainer.gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);
        // Only the reference is cleared. The popup itself is closed by the stack.
        Go_Level_Objective = null;
    }

    /// <summary>
    /// Shows each active objective's icon. Objectives whose status image is still hidden get an
    /// opaque white icon and, while bossNo is 0, their count text. Objectives already showing a
    /// status keep their look.
    /// </summary>
    private void EnableObjective()
    {
        foreach (Transform t in ObjectiveRoot)
        {
            if (t.gameObject.activeSelf)
            {
                t.Find("img-objective").gameObject.SetActive(true);
                if (!t.Find("img-objective/img-status").gameObject.activeSelf)
                {
                    if (t.Find("img-objective").GetComponent<Image>() != null)
                    {
                        t.Find("img-objective").GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                    }
                    if (GamePlay.instance.bossNo == 0)
                    {
                        t.Find("txt-Count").gameObject.SetActive(true);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Closes the objective popup by popping the top screen of the stack, which assumes the popup
    /// is still on top.
    /// </summary>
    void RemoveGameObjective()
    {
        StackManager.Instance.OnBackButtonPressed(true);
    }

    private void ShowPanel()
    {
        if (!GamePlay.instance.helpLevel)
        {
            ShowPowerPanel(0.5f,false);
        }
    }
    /// <summary>
    /// Restores scale 1 first, because HideObjectivePanel zeroes it after its tween. It then slides
    /// the score container, and outside quest mode the objective strip, to (0, 0). The pause button
    /// is shown except on level 1.
    /// </summary>
    private void ShowObjectivePanel(float Delay)
    {
        ScoreContainer.transform.localScale = Vector3.one;
        ObjectiveRoot.transform.parent.localScale = Vector3.one;
        ScoreContainer.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.5f, false).SetDelay(Delay);
        if (!LevelReader.instance.CheckQuestMode)
        {
            ObjectiveRoot.transform.parent.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.5f, false).SetDelay(Delay);
        }
        if (UserProfile.CurrentLevel != 1)
        {
            btnPause.GetComponent<PauseButton>().ShowPauseButton();
        }
    }
    /// <summary>
    /// Slides the score container up-left and the objective strip up-right, then zeroes their scale
    /// when the 0.3 s tween completes. ShowObjectivePanel restores the scale.
    /// </summary>
    private void HideObjectivePanel()
    {
        ScoreContainer.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-150, 150), 0.3f, false).OnComplete(() => ScoreContainer.transform.localScale = Vector3.zero);
        if (!LevelReader.instance.CheckQuestMode)
        {
            ObjectiveRoot.transform.parent.GetComponent<RectTransform>().DOAnchorPos(new Vector2(150, 150), 0.3f, false).OnComplete(() => ObjectiveRoot.transform.parent.localScale = Vector3.zero);
        }
        btnPause.GetComponent<PauseButton>().HidePauseButton();
    }
    /// <summary>
    /// In LandscapeLeft, unless ReachGoalEnabled and MultiGoalEnable are both true, the Board is
    /// placed at local (0, -1.2, 0). Portrait leaves the board where it is.
    /// </summary>
    void gameplaystartValue()
    {
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            if (!GamePlay.instance.ReachGoalEnabled || !GamePlay.instance.MultiGoalEnable)//Exception for island,goldrush spec levels.
            {
                var Gameplay = GamePlayRootPanel.transform.Find("Board").gameObject;
                if (Gameplay != null)
                {
                    Gameplay.transform.localPosition = new Vector3(0f, -1.2f, 0f);
                }
            }
        }
    }
    /// <summary>
    /// Shows the four power buttons or their lock icons. A power counts as locked while its
    /// Power_n_Status pref is 0 or missing.
    /// </summary>
    public void setPowerStatus()
    {
        for (int i = 1; i <= 4; i++)
        {
            bool isPowerLocked = PlayerPrefs.GetInt("Power_" + i + "_Status", 0) == 0;
            var power = PowerPanel.transform.Find("Power-" + i);
            power.Find("power-count-bg").gameObject.SetActive(!isPowerLocked);
            power.Find("power-count-plus").gameObject.SetActive(!isPowerLocked);
            power.Find("power-img").gameObject.SetActive(!isPowerLocked);
            power.Find("btn-power").gameObject.SetActive(!isPowerLocked);
            power.Find("power-lock").gameObject.SetActive(isPowerLocked);
        }
    }
    /// <summary>
    /// Only indices 1 to 4 do anything, and only while isGamePlay is true. Indices 5 to 10 fall
    /// through.
    /// </summary>
    public void SetPowerCounts()
    {
        for (int i = 1; i <= 10; i++)
        {
            if (instance != null)
            {
                if (isGamePlay && i < 5)
                {
                    setGamePowerTextCount(i);
                }
            }
        }
    }

    /// <summary>
    /// Updates one power button. Unlocked powers with a count of 0 show the plus badge on the gray
    /// background; others show the count badge on the normal background. Locked powers keep their
    /// look, but the count text is written in every case.
    /// </summary>
    public void setGamePowerTextCount(int powerId)
    {
        var powerCount = UserProfile.instance.GetPowerCount(powerId);
        var power = PowerPanel.transform.Find("Power-" + powerId);
        var textbg = power.Find("power-count-bg");
        var textplus = power.Find("power-count-plus");
        var PowerButton = power.Find("btn-power");
        bool isPowerLocked = PlayerPrefs.GetInt("Power_" + powerId + "_Status", 0) == 0;
        if (!isPowerLocked)
        {
            if (powerCount == 0)
            {
                textbg.gameObject.SetActive(false);
                textplus.gameObject.SetActive(true);
                PowerButton.GetComponent<Image>().sprite = powerBgGray;
            }
            else
            {
                textbg.gameObject.SetActive(true);
                textplus.gameObject.SetActive(false);
                PowerButton.GetComponent<Image>().sprite = powerBg;
            }
        }
        textbg.Find("count").GetComponent<Text>().text = powerCount.ToString();
    }
    #endregion

    #region RescubyPower
    /// <summary>
    /// Handles the rescue screen's answer once, guarded by isRescueDone. Accepting shows the power
    /// panel again and raises RescueUseCountInLevel, which stops rising at 6. Declining completes a
    /// cage level as failed, or schedules OnLevelFail after 0.6 s. In both cases orientation
    /// unlocks 2 s later.
    /// </summary>
    public void OnGameRescueFinished(bool rescueStatus)
    {
        if (!isRescueDone)
        {
            Invoke("UnlockOrietation", 2f);
            if (rescueStatus)
            {
                ShowPowerPanel(0.4f, false);
                if (GamePlay.instance.RescueUseCountInLevel < 6)
                {
                    GamePlay.instance.RescueUseCountInLevel++;
                }
            }
            else
            {
                if (IsCageMode)
                {
                    BlockManager stickBlock = GamePlay.instance.GetGhost.ghost;
                    CallCageModeLevelComplete(stickBlock);
                }
                else
                {
                    Invoke("OnLevelFail", 0.6f);
                }
            }
            isRescueDone = true;
        }
    }

    private void UnlockOrietation()
    {
        OrientationDetector.Instance.UnlockOrientation(true);
    }

    /// <summary>
    /// Slides the power panel in from off-screen: from (150, 0) in LandscapeLeft or (0, -200) in
    /// Portrait to (0, 0) over 0.3 s after Delay. It is skipped on level 1. It is also skipped on
    /// help levels other than 23, 36 and 70, unless HelpLevelcomplete is true. Other orientations
    /// leave the panel unchanged.
    /// </summary>
    public void InitPowerPanel(float Delay,bool HelpLevelcomplete=false)
    {
        PowerPanel.transform.localScale = new Vector3(0.95f, 0.95f,0.95f);

        // This outer if has no braces, so it governs the whole inner if statement that follows.
        if (UserProfile.CurrentLevel != 1)
            if (!HelpLevelNoList.Contains(UserProfile.CurrentLevel) || HelpLevelcomplete || UserProfile.CurrentLevel==70 || UserProfile.CurrentLevel==23 || UserProfile.CurrentLevel==36)
        {
            if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                {
                    PowerPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(150, 0f);
                    PowerPanel.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
                    PowerPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.3f, false).SetDelay(Delay);
                }
            else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
                {
                    PowerPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -200f);
                    PowerPanel.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
                    PowerPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.3f, false).SetDelay(Delay);
                }
            }
    }
    /// <summary>
    /// Resets the stick bar to empty, showing 0 %, with its indicator at the left, and places the
    /// container at (0, -150) in both orientations. The score container gets its own canvas sorting
    /// order of 8, which CallCageStarAnimation sets back to 0.
    /// </summary>
    public void InitStickBar(float Delay)
    {
        StickBarContainer.gameObject.SetActive(true);
        StickBarContainer.Find("Stick-Bar").Find("barfill").GetComponent<Image>().fillAmount = 0;
        StickBarContainer.Find("Stick-Bar").Find("Text").GetComponent<Text>().text = 0 + " %";
        StickBarContainer.Find("Stick-Bar").Find("StickIndicator").GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
        if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            StickBarContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-150);//outsideCanvas
            StickBarContainer.transform.localScale = Vector3.one;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            
            StickBarContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -150);//outsideCanvas
            StickBarContainer.transform.localScale = Vector3.one;
        }
        ScoreContainer.GetComponent<Canvas>().overrideSorting = true;
        ScoreContainer.GetComponent<Canvas>().sortingOrder = 8;
       
    }

    /// <summary>
    /// Same slide-in as InitPowerPanel for the on-fire button, from (-150, 0) in landscape or (0,
    /// -130) in portrait. Cage mode and level 1 skip it, and help levels need HelpLevelcomplete to
    /// be true.
    /// </summary>
    public void InitOnFireButton(float Delay, bool HelpLevelcomplete=false)
    {
        if (!IsCageMode && UserProfile.CurrentLevel!=1)
        {
            if (!HelpLevelNoList.Contains(UserProfile.CurrentLevel) || HelpLevelcomplete)
            {
                if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                {
                    onFireContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(-150, 0f);
                    onFireContainer.transform.localScale = Vector3.one;
                    onFireContainer.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.3f, false).SetDelay(Delay);
                }
                else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
                {
                    onFireContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -130f);
                    onFireContainer.transform.localScale = Vector3.one;
                    onFireContainer.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0f), 0.3f, false).SetDelay(Delay);
                }
            }
        }
    }
    /// <summary>
    /// Unlike InitPowerPanel, this does not reset the start position; it tweens from wherever
    /// HidePowerPanel left the panel. It also shows the on-fire button with the same delay.
    /// Orientations other than the two handled do nothing.
    /// </summary>
    public void ShowPowerPanel(float Delay = 0f, bool isResumedFromPause = false)
    {
        if(UserProfile.CurrentLevel!=1)
        {
            PowerPanel.transform.localScale = new Vector3(0.95f, 0.95f,0.95f);
            ShowOnFireButton(Delay);
            if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
            {
                PowerPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.3f, false).SetDelay(Delay);
            }
            else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
            {
                PowerPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.3f, false).SetDelay(Delay);
            }
        }
    }

    public void ShowOnFireButton(float Delay=0f)
    {
        if (!IsCageMode && UserProfile.CurrentLevel!=1)
        {
            onFireContainer.transform.localScale = Vector3.one;
                if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                {
                    onFireContainer.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.3f, false).SetDelay(Delay);
                }
                else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
                {
                onFireContainer.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.3f, false).SetDelay(Delay);
                }
        }
    }

    /// <summary>
    /// Slides the power panel off to (150, 0) in landscape or (0, -200) in portrait, then zeroes
    /// its scale. The panel keeps its scale while helpSwapPowerStage is 1, or while GamePlay is
    /// missing the check passes and the scale is zeroed.
    /// </summary>
    public void HidePowerPanel(bool isFromPause = false)
    {
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
                PowerPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(150, 0), 0.3f, false).OnComplete(() =>
                {
                    if (GamePlay.instance == null ||GamePlay.instance.helpSwapPowerStage!=1)
                    { 
                        PowerPanel.transform.localScale = Vector3.zero;
                    }
                });
            
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
                PowerPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, -200), 0.3f, false).OnComplete(() =>
                {
                    if (GamePlay.instance == null || GamePlay.instance.helpSwapPowerStage != 1)
                    {
                        PowerPanel.transform.localScale = Vector3.zero; ;
                    }
                });
        }
    }

    /// <summary>
    /// Mirror of HidePowerPanel for the on-fire button, moving to (-150, 0) or (0, -130). Its scale
    /// is zeroed when the tween completes, with no exception.
    /// </summary>
    public void HideOnFireButton(bool isFromPause = false)
    {
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
                onFireContainer.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-150, 0), 0.3f, false).OnComplete(() =>
                {
                    onFireContainer.transform.localScale = Vector3.zero;
                });
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
                onFireContainer.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, -130), 0.3f, false).OnComplete(() =>
                {
                    onFireContainer.transform.localScale = Vector3.zero;
                });
        }
    }

    /// <summary>
    /// Hides the power panel, the on-fire button and the pause button together while the pause
    /// screen is up.
    /// </summary>
    public void PauseGame()
    {
        HidePowerPanel(true);
        HideOnFireButton(true);
        HidePauseButton();
    }
    /// <summary>
    /// Blocks input for one second while the panels come back. Help levels use the Init calls with
    /// HelpLevelcomplete true, so the panels slide in from their off-screen start. Other levels use
    /// ShowPowerPanel and ShowOnFireButton. Nothing is shown when this object is inactive in the
    /// hierarchy.
    /// </summary>
    public void ResumeGame()
    {
        InputController.Instance.DisableInputForDelay(1f);
        if (gameObject.activeInHierarchy)
        {
            if (HelpLevelNoList.Contains(UserProfile.CurrentLevel))
            {
                EnableObjective();
                InitPowerPanel(0.3f, true);
                InitOnFireButton(0.3f, true);
                ShowObjectivePanel(0.2f);

            }
            else
            {
                ShowPowerPanel();
                ShowOnFireButton();
                ShowObjectivePanel(0.2f);
            }
        }
    }

    public void ShowPauseButton(float delay=0f)
    {
        if(UserProfile.CurrentLevel!=1)
        btnPause.GetComponent<PauseButton>().ShowPauseButton();
    }
    public void HidePauseButton()
    {
        btnPause.GetComponent<PauseButton>().HidePauseButton();

    }
    /// <summary>
    /// Runs a power when input is allowed or a power tutorial step is active (helpSwapPowerStage
    /// 1). The id is the last character of the button's name, so Power-3 gives 3. A name ending in
    /// a non-digit fails to parse, and only the input block and the press animation run. Ids 1 to 4
    /// trigger hammer, swap, bomb and horizontal stripe, each with a help variant during the
    /// tutorial step.
    /// </summary>
    public void OnPowerSelected(Transform powerParent)
    {
        if (InputController.canInput || GamePlay.instance.helpSwapPowerStage==1)
        {
            string powerName = powerParent.name;
            int powerID = 0;
            bool isSuccessfulParsing = int.TryParse(powerName.Substring(powerName.Length - 1, 1), out powerID);
            if (isSuccessfulParsing)
            {
                if (AudioManager.isSoundEnabled)
                {
                    // The UI click sound plays before the power starts, and only when sound is
                    // enabled.
                    Singleton<UIAudioController>.Instance.transform.audioSource().Play();
                }
                switch (powerID)
                {
                    case 1:
                        if (GamePlay.instance.helpSwapPowerStage == 1)
                        {
                            GameProcess.instance.TriggerHammerPowerHelp();
                        }
                        else
                        {
                            GameProcess.instance.TriggerHammerPower();
                        }
                        break;
                    case 2:
                        if (GamePlay.instance.helpSwapPowerStage == 1)
                        {
                            GameProcess.instance.TriggerSwapPowerForHelp();
                        }
                        else
                        {
                            GameProcess.instance.TriggerSwapPower();
                        }
                        break;
                    case 3:
                        if (GamePlay.instance.helpSwapPowerStage == 1)
                        {
                            GameProcess.instance.TriggerBombPowerForHelp();
                        }
                        else
                        {
                            GameProcess.instance.TriggerBombPower();
                        }
                        break;
                    case 4:
                        if (GamePlay.instance.helpSwapPowerStage == 1)
                        {
                            GameProcess.instance.TriggerHorizontalStripeForHelp();
                        }
                        else
                        {
                            GameProcess.instance.TriggerHorizontalStripe();
                        }
                        break;
                    default:
                        break;
                }
            }
            // Input is blocked for one second after every accepted press, even when the id was not
            // recognised.
            InputController.Instance.DisableInputForDelay(1f);
            if (powerParent.GetComponent<Animator>())
            {
                powerParent.GetComponent<Animator>().SetTrigger("Pressed");
            }
        }
    }
    #endregion
    #region QuitConfirmation
    /// <summary>
    /// Pops the current top screen first, then logs the quit screen and opens the quit
    /// confirmation.
    /// </summary>
    public void OnQuitButtonPressed()
    {
        StackManager.Instance.OnBackButtonPressed(true);
        FlurryController.Instance.LogFlurryScreen("Quit_Level", false, true);
        StackManager.Instance.SpawnUIScreen("QuitConfirm-Level",false,0.7f, true);
    }

    /// <summary>
    /// Quitting a cage level completes it at once as failed, with IsFairyUnlocked false. Other
    /// levels fail after delay seconds.
    /// </summary>
    public void OnLevelQuit(float delay)
    {
        if (IsCageMode)
        {
            BlockManager stickBlock = GamePlay.instance.GetGhost.ghost;
            CallCageModeLevelComplete(stickBlock);
        }
        else
        {
            Invoke("OnLevelFail", delay);
        }
    }

    #endregion

    /// <summary>
    /// Shows remaining moves as moveCount - 1 floored at 0, so moveCount 4 shows 3 and moveCount 0
    /// shows 0. From 3 down to 1 the fairy and the rabbit take an afraid pose (the rabbit only if
    /// not already in it), the cat only at exactly 3, and the counter animates. At 0 the poses are
    /// cleared and the power panel and pause button are hidden. Poses change only while the level
    /// is neither over nor complete.
    /// </summary>
    public void updateMovesCountText(bool doHighLight = false)
    {
        int movesCount = (moveCount - 1) >= 0 ? moveCount - 1 : 0;
        if (movesCount <= 3 && movesCount >0)
        {
            if (FairyAnimationController.instance != null && !GamePlay.instance.gameOver && !GamePlay.instance.gameComplete)
            {
                FairyAnimationController.instance.FairyAfraidPose();
            }

            if(RabbitAnimationController.instance != null && movesCount <= 3 && !GamePlay.instance.gameOver && !GamePlay.instance.gameComplete)
            {
                if(!RabbitAnimationController.instance.skeletonAnimation.state.ToString().Contains("Rabbit_Afraid"))
                    RabbitAnimationController.instance.RabbitAfraidPose(true);
            }

            if(CatAnimationController.instance != null && movesCount == 3 && !GamePlay.instance.gameOver && !GamePlay.instance.gameComplete)
            {
                CatAnimationController.instance.CatAfraidPose(true);
            }
            if (txtMoves.gameObject.activeInHierarchy)
            {
                txtMoves.gameObject.GetComponent<Animator>().SetBool("RemainingMove", true);
            }
        }
        else if(movesCount == 0)
        {
            if (RabbitAnimationController.instance != null && !GamePlay.instance.gameOver && !GamePlay.instance.gameComplete)
            {
                RabbitAnimationController.instance.RabbitAfraidPose(false);
            }

            if (CatAnimationController.instance != null && !GamePlay.instance.gameOver && !GamePlay.instance.gameComplete)
            {
                CatAnimationController.instance.CatAfraidPose(false);
            }
            if (txtMoves.gameObject.activeInHierarchy)
            {
                txtMoves.gameObject.GetComponent<Animator>().SetBool("RemainingMove", false);
            }
        }
        txtMoves.text = movesCount.ToString();
        // Parses back the text just written, which equals movesCount.
        if(int.Parse(txtMoves.text) == 0)
        {
            HidePowerPanel(false);
            HidePauseButton();
        }
    }

    /// <summary>
    /// Variant that takes the count directly and clamps negatives to 0. It shares the pose logic
    /// but does not hide the power panel or the pause button at 0.
    /// </summary>
    public void updateMovesCountText(int MovesCount, bool doHighLight = false)
    {
        int movesCount = (MovesCount) >= 0 ? MovesCount : 0;
        if (movesCount <= 3 && movesCount >0)
        {
            if (FairyAnimationController.instance != null && !GamePlay.instance.gameOver && !GamePlay.instance.gameComplete)
            {
                FairyAnimationController.instance.FairyAfraidPose();
            }

            if(RabbitAnimationController.instance != null && movesCount <= 3 && !GamePlay.instance.gameOver && !GamePlay.instance.gameComplete)
            {
                if(!RabbitAnimationController.instance.skeletonAnimation.state.ToString().Contains("Rabbit_Afraid"))
                    RabbitAnimationController.instance.RabbitAfraidPose(true);
            }

            if(CatAnimationController.instance != null && movesCount == 3 && !GamePlay.instance.gameOver && !GamePlay.instance.gameComplete)
            {
                CatAnimationController.instance.CatAfraidPose(true);
            }

            if (txtMoves.gameObject.activeInHierarchy)
            {
                txtMoves.gameObject.GetComponent<Animator>().SetBool("RemainingMove", true);
            }
        }
        else if(movesCount == 0)
        {
            if (RabbitAnimationController.instance != null && !GamePlay.instance.gameOver && !GamePlay.instance.gameComplete)
            {
                RabbitAnimationController.instance.RabbitAfraidPose(false);
            }

            if (CatAnimationController.instance != null && !GamePlay.instance.gameOver && !GamePlay.instance.gameComplete)
            {
                CatAnimationController.instance.CatAfraidPose(false);
            }

            if (txtMoves.gameObject.activeInHierarchy)
            {
                txtMoves.gameObject.GetComponent<Animator>().SetBool("RemainingMove", false);
            }
        }
        txtMoves.text = movesCount.ToString();
    }

    /// <summary>
    /// Tears down one level. It stops the low-moves animation and destroys every spawned character,
    /// the boss with its clouds and parrot, the cage in cage mode and any bossObj. It then clears
    /// the board data and resets the star bar and the move text. Last, it destroys the
    /// MatchIndicator, GamePlay and GameProcess components on the root panel; Unity runs these
    /// Destroy calls at the end of the frame, so code later in the same frame can still reach those
    /// components.
    /// </summary>
    public void ResetLevel()
    {
		if (txtMoves.gameObject.activeInHierarchy)
        {
            txtMoves.gameObject.GetComponent<Animator>().SetBool("RemainingMove", false);
        }
        instance.Power_Active_Sky.SetActive(false);
        if (FairyCharacter != null)
        {
            Destroy(FairyCharacter);
        }
        if (RabbitCharacter != null)
        {
            Destroy(RabbitCharacter);
        }
        if(CatCharacter != null)
        {
            Destroy(CatCharacter);
        }
        if (Rabbit_Cat_Character != null)
        {
            Destroy(Rabbit_Cat_Character);
        }
        if (FishCharacter.Count > 0)
        {
            foreach (var fish in FishCharacter)
            {
                if (fish != null)
                {
                    Destroy(fish);
                }
            }
        }

        // The clouds are hidden only when a boss was spawned, since the boss branches are what
        // turn them on.
        if (BossCharacter != null)
        {
            if (TopPanel.transform.Find("cloudBack") != null)
            {
                TopPanel.transform.Find("cloudBack").gameObject.SetActive(false);
                TopPanel.transform.Find("cloudFront").gameObject.SetActive(false);
            }
            Destroy(BossCharacter);
            if (ParrotCharacter != null)
                Destroy(ParrotCharacter);
        }
        // The cage object is removed only in cage mode.
        if (IsCageMode)
        {
            var cage = TopPanel.transform.Find("cage");
            if (cage != null)
            {
                Destroy(cage.gameObject);
            }
        }
        if (GameProcess.instance != null)
        {
            GameProcess.instance.RemoveBoardData();
        }
        TopPanel.SetActive(true);
        if (TopPanel.transform.Find("bossObj") != null)
        {
            Destroy(TopPanel.transform.Find("bossObj").gameObject);
        }
        //Reset Stars
        Transform starBarContainer = ScoreContainer.Find("Star-Bar");
        starBarContainer.Find("barfill").GetComponent<Image>().fillAmount = 0;
        starBarContainer.Find("barfill").GetComponent<Image>().fillAmount = 0;
        starBarContainer.Find("star-panel-1").gameObject.SetActive(true);
        starBarContainer.Find("star-panel-2").gameObject.SetActive(true);
        starBarContainer.Find("star-panel-3").gameObject.SetActive(true); 
        starBarContainer.Find("star-panel-1/star-enable").gameObject.SetActive(false);
        starBarContainer.Find("star-panel-2/star-enable").gameObject.SetActive(false);
        starBarContainer.Find("star-panel-3/star-enable").gameObject.SetActive(false);
        txtMoves.setText(string.Empty);
        Destroy(GamePlayRootPanel.GetComponent<MatchIndicator>());
        Destroy(GamePlayRootPanel.GetComponent<GamePlay>());
        Destroy(GamePlayRootPanel.GetComponent<GameProcess>());
    }
    #region Goalpath animation
    /// <summary>
    /// Reveal for goal-path levels. Help levels start SetGamePlay first, other levels at the end.
    /// The current board's first goal candy is shown, then a 1.5-unit pause follows unless the
    /// on-fire hint ran. The first goal list then flashes twice with a 0.4 s delay each time.
    /// Finally the bottom-left cell is shown without its Animator and CandyEffect, along with its
    /// candy when its type is not in BlockCandyNoDisplay.
    /// </summary>
    public IEnumerator DisplayHiddenContentsForGoalPath()
    {
        if (HelpLevelNoList.Contains(UserProfile.CurrentLevel))
        {
            StartCoroutine(GamePlay.instance.SetGamePlay());
        }
        if (GamePlay.instance.ReachGoalEnabled)
        {
            GamePlay.instance.NewGoalPathBlockList[CurrentBoard-1][0]._Candy.gameObject.SetActive(true);
        }
        if (!onFireHelpViewFlagCall)
        {
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1.5f);
        }
        if (GamePlay.instance.ReachGoalEnabled)
        {
            foreach (var goalBlock in GamePlay.instance.NewGoalPathBlockList[0])
            {
                Transform goalpath = goalBlock._Block.Find("goalpath");
                goalpath.Find("goalpatthFlash").GetComponent<OnBoxFlashEffect>().Delay = 0.4f;
                goalpath.Find("goalpatthFlash").GetComponent<OnBoxFlashEffect>().StartAnimation();
            }
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1f);
        }
        if (GamePlay.instance.ReachGoalEnabled)
        {
            foreach (var goalBlock in GamePlay.instance.NewGoalPathBlockList[0])
            {
                Transform goalpath = goalBlock._Block.Find("goalpath");
                goalpath.Find("goalpatthFlash").GetComponent<OnBoxFlashEffect>().Delay = 0.4f;
                goalpath.Find("goalpatthFlash").GetComponent<OnBoxFlashEffect>().StartAnimation();
            }
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
        }
        BlockManager CatbBlock = GamePlay.instance._BlockList[GamePlay.instance.TotalRowCount - 1][0];
        CatbBlock._Block.transform.Find("root").gameObject.SetActive(true);

        // Removing these components keeps the cell's root from playing its candy animation once it
        // is shown.
        Destroy(CatbBlock._Block.transform.Find("root").GetComponent<Animator>());
        Destroy(CatbBlock._Block.transform.Find("root").GetComponent<CandyEffect>());

        if (CatbBlock != null && CatbBlock._Candy != null && !GamePlay.instance.BlockCandyNoDisplay.Contains(CatbBlock._BlockType))
        {
            CatbBlock._Candy.gameObject.SetActive(true);
        }
        if (!HelpLevelNoList.Contains(UserProfile.CurrentLevel))
        {
            StartCoroutine(GamePlay.instance.SetGamePlay());
        }
    }
    #endregion
    public void SetObjectiveMode(ObjectiveMode type)
    {
        thisLevelObjective = type;
    }

    public void ClosePausedScreen()
    {
    }

    /// <summary>
    /// Stops the low-moves animation, marks the pause button inactive and starts the cage result
    /// sequence. IsFairyUnlocked selects the success or the failure path.
    /// </summary>
    public void CallCageModeLevelComplete(BlockManager stickBlock, bool IsFairyUnlocked = false)
    {
		if (txtMoves.gameObject.activeInHierarchy)
        {
            txtMoves.gameObject.GetComponent<Animator>().SetBool("RemainingMove", false);
        }
        btnPause.GetComponent<PauseButton>().isPauseButtonActivated = false;
        StartCoroutine(CallCageStarAnimation(stickBlock, IsFairyUnlocked));
    }

    /// <summary>
    /// Final cage mode sequence. Both paths pause the game, disable input, lock orientation and log
    /// completion or failure. On success the result is stored first. A star stick then flies from
    /// the given block to the centre and on to the cage lock, the cage bursts, the fairy appears,
    /// and a portal with the rewards popup is struck by a lightning shockwave. On failure the fairy
    /// flies near row Departure, strikes the lock and bursts the cage; the result is then stored
    /// and DailyRewardFailed opens.
    /// </summary>
    IEnumerator CallCageStarAnimation(BlockManager _block = null, bool FairyUnlocked = false)
    {
        // Undoes the sorting order 8 that InitStickBar gave the score container.
        ScoreContainer.GetComponent<Canvas>().overrideSorting = false;
        ScoreContainer.GetComponent<Canvas>().sortingOrder = 0;
        var stickContainer = transform.Find("Canvas/StickBar-Container");
        stickContainer.gameObject.SetActive(false);
        stickContainer.localScale = new Vector3(0, 0, 1);
        isGamePaused = true;
        InputController.Instance.DisableInput();
        OrientationDetector.Instance.LockOrientation(true);
        FlurryController.Instance.LogFlurryScreen(FairyUnlocked ? "Cage_Mode_Completed" : "Cage_Mode_Failed", false, true);
        if (FairyUnlocked) 
        {
            CageModeLevelResult(FairyUnlocked);
            var StarStick = (GameObject)Instantiate(Resources.Load("Prefabs/Gameplay/StarStick"));
            StarStick.name = "StarStick";
            GameObject BlackBgDynamic = Instantiate(PrefabBlackBg);
            BlackBgDynamic.transform.SetParent(this.transform);
            BlackBgDynamic.transform.localPosition = new Vector3(0, 0, -1.5f);
            if (!FairyUnlocked)
            {
                BlackBgDynamic.GetComponent<SpriteRenderer>().sortingOrder = 3;
            }
            Color temp = BlackBgDynamic.GetComponent<SpriteRenderer>().color;
            // Keeps the prefab's colour but sets alpha to 0.7. FadeFrom then animates from 0 up to
            // that alpha.
            temp = new Color(temp.r, temp.g, temp.b, 0.7f);
            BlackBgDynamic.GetComponent<SpriteRenderer>().color = temp;
            iTween.FadeFrom(BlackBgDynamic, iTween.Hash("alpha", 0, "time", GamePlay.TimeDecreaseFactor * 0.2f, "easeType", iTween.EaseType.linear));
            if (StarStick != null)
            {
                StarStick.transform.Find("stick/trail").GetComponent<TrailRenderer>().sortingOrder = 4;
                StarStick.transform.SetParent(TopPanel.transform);
                StarStick.transform.localScale = Vector3.one;
                Vector3 pos;
                // Without a block, the stick starts at row 0, last column.
                if (_block == null)
                    pos = GamePlay.instance._BlockList[0][GamePlay.instance.TotalColumnCount - 1]._Block.position;
                else
                    pos = _block._Block.transform.position;
                pos.z = StarStick.transform.position.z;
                StarStick.transform.position = pos;
                if (GamePlay.instance.Ghost != null)
                {
                    GamePlay.instance.Ghost.gameObject.SetActive(false);
                }
                //PosCorrection
                var anchoredpos = StarStick.GetComponent<RectTransform>().anchoredPosition;
                // Moves z to -650 while keeping the anchored x and y.
                StarStick.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(anchoredpos.x, anchoredpos.y, -650);
                StarStick.gameObject.SetActive(true);
                StarStick.gameObject.AddComponent<SlerpTest13>();
                StarStick.gameObject.GetComponent<SlerpTest13>().timeToTravel = 0.6f;
                StarStick.gameObject.GetComponent<SlerpTest13>().startAnimation(StarStick.transform.position,
                    new Vector3(0, 0, StarStick.transform.position.z));
                StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.CageStickGenerateSound, 0f));
                gameplayBG.Stop();
                iTween.ScaleTo(StarStick, iTween.Hash("x", 2.5f, "y", 2.5f, "time", GamePlay.TimeDecreaseFactor * 1.5f));
                yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.6f);
                StarStick.transform.Find("stick").Find("fairy_diamond_stick_collect").gameObject.SetActive(true);
                yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1.5f);
                Transform ShockWaveStartPoint = null;
                if (FairyUnlocked)
                {
                    StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.CageStickWhooshSound));

                    StarStick.gameObject.GetComponent<SlerpTest13>().timeToTravel = 0.6f;
                    var pos1 = TopPanel.transform.Find("cage/cageObj/lock").transform.position;
                    // The second flight ends 0.5 below the cage lock's position.
                    StarStick.gameObject.GetComponent<SlerpTest13>().startAnimation(StarStick.transform.position,
                        new Vector3(pos1.x, pos1.y-0.5f, StarStick.transform.position.z));
                    iTween.ScaleTo(StarStick, iTween.Hash("x", 1.5f, "y", 1.5f, "time", GamePlay.TimeDecreaseFactor * 0.5f));
                    iTween.ScaleTo(StarStick, iTween.Hash("delay", GamePlay.TimeDecreaseFactor * 0.5f, "x", 0, "y", 0, "time", GamePlay.TimeDecreaseFactor * 0.5f));
                    yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.6f);
                    var Cage = TopPanel.transform.Find("cage");
                    Cage.transform.Find("fairy_lock_blast").gameObject.SetActive(true);
                    yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
                    StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.CageBlast,0f));
                    Cage.transform.Find("cageObj").gameObject.SetActive(false);
                    Cage.transform.Find("fairy_cage_blast").gameObject.SetActive(true);
                    RabbitCat_Cage_AnimationController.instance.ClouBlast();
                    RabbitCat_Cage_AnimationController.instance.StartCoroutine("StartFlyAnimation");
                    yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
                    // A cage-variant fairy is spawned only when none exists. It is placed
                    // off-screen at (1000, -1000), with its UIPopup_Position removed.
                    if (FairyCharacter == null)
                    {
                        FairyCharacter = (GameObject)Instantiate(Resources.Load("Fairy_cage"));
                        FairyCharacter.GetComponent<FairyAnimationController>().StartFlyAnim = false;
                        FairyCharacter.name = "Fairy";
                        FairyCharacter.transform.SetParent(TopPanel.transform);
                        FairyCharacter.transform.localScale = Vector3.one * 14;
                        Destroy(FairyCharacter.GetComponent<UIPopup_Position>());
                        instance.FairyCharacter.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(1000, -1000, -600);
                    }
                    FairyAnimationController.instance.StartCoroutine("CallFairyForCageModeLevelComplete");
                    yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1.5f);
                    StarStick.transform.Find("fairy_diamond_set").gameObject.SetActive(true);
                    StarStick.transform.Find("stick").gameObject.SetActive(false);
                    Destroy(StarStick.gameObject, 1.2f);
                    // Setting this enables the portal and shockwave block below.
                    ShockWaveStartPoint = FairyCharacter.transform;
                }
                if (ShockWaveStartPoint != null)
                {
                    if (FairyUnlocked)
                    {
                        StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.Fairy4810HappySound));
                        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1f);
                    }
                    GameObject TreasureBox = StackManager.Instance.SpawnPrefabFromResources("GamePlay/PortalObject");
                    TreasureBox.transform.SetParent(TopPanel.transform);
                    TreasureBox.transform.localScale = Vector3.one;
                    // In portrait the portal sits at the panel centre; in other orientations it
                    // sits 266 higher.
                    if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
                        TreasureBox.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0f, -250);
                    else
                        TreasureBox.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 266, -250);
                    TreasureBox.gameObject.SetActive(true);
                    StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.PortalStart));
                    // The looping portal sound starts once the start clip's length has passed.
                    StartCoroutine(PortalSound(TreasureBox, GamePlaySounds.instance.PortalStart.length));
                    iTween.ScaleFrom(TreasureBox, iTween.Hash("x", 0, "y", 0, "time", GamePlay.TimeDecreaseFactor * 0.5f, "easeType", iTween.EaseType.easeOutBack));
                    yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.8f);
                    FairyAnimationController.instance.CallFaileyShockwaveAnimForCageMode();
                    yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
                    if (!FairyUnlocked)
                    {
                        StarStick.transform.Find("stick").GetComponent<Animator>().Play("StickPunchScale");
                    }
                    GameObject shockWave;
                    // Reuses a ShockWave already under the start point, otherwise loads a new one.
                    if (ShockWaveStartPoint.Find("ShockWave") == null)
                    {
                        shockWave = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/ShockWave"));
                        shockWave.transform.name = "ShockWave";
                    }
                    else
                    {
                        shockWave = ShockWaveStartPoint.transform.Find("ShockWave").gameObject;
                    }
                    if (FairyUnlocked)
                    {
                        shockWave.transform.SetParent(FairyAnimationController.instance.FairyStick.transform.parent);
                    }
                    else
                    {
                        shockWave.transform.SetParent(ShockWaveStartPoint.transform);
                    }
                    shockWave.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0f, 0);
                    shockWave.GetComponent<EllipsoidParticleEmitter>().maxSize = 1.2f;
                    StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.OnFireSparkFairy));
                    LightningBolt lb = shockWave.GetComponent<LightningBolt>();
                    lb.target = TreasureBox.transform;
                    shockWave.GetComponent<ParticleRenderer>().sortingOrder = 5;
                    // Aims the bolt 1.2 units above the portal's position.
                    lb.targetPosition = new Vector3(TreasureBox.transform.position.x, TreasureBox.transform.position.y + 1.2f, TreasureBox.transform.position.z);
                    lb.enabled = true;
                    // The rewards popup is enabled for pushing before it is activated, so it
                    // starts with that setting.
                    TreasureBox.transform.Find("CageModeRewardsPopup").GetComponent<EpisodeRewardsCollect>().EnablePush = true;
                    TreasureBox.transform.Find("CageModeRewardsPopup").gameObject.SetActive(true);
                    InputController.Instance.DisableInputForDelay(0.5f);
                    yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * (FairyUnlocked ? 0.6f : 0.6f));
                    if (FairyUnlocked)
                    {
                        FairyAnimationController.instance.FairyCageModeFlyUp(true);
                    }
                    else
                    {
                        StarStick.gameObject.AddComponent<SlerpTest6>();
                        StarStick.gameObject.GetComponent<SlerpTest6>().timeToTravel = 0.8f;
                        StarStick.gameObject.GetComponent<SlerpTest6>().startAnimation(StarStick.transform.position,
                            new Vector3(StarStick.transform.position.x, StarStick.transform.position.y + 6, StarStick.transform.position.z), 0);
                        iTween.ScaleTo(StarStick.gameObject, iTween.Hash("x", 1.5f, "y", 1.5f, "time", GamePlay.TimeDecreaseFactor * 0.8f));
                    }
                    yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1f);
                    Destroy(StarStick.gameObject);
                }
            }
        }
        else
        {
            GameObject BlackBgDynamic = Instantiate(PrefabBlackBg);
            BlackBgDynamic.transform.SetParent(this.transform);
            BlackBgDynamic.transform.localPosition = new Vector3(0, 0, -2.6f);
            BlackBgDynamic.GetComponent<SpriteRenderer>().sortingOrder = 0;
            Color temp = BlackBgDynamic.GetComponent<SpriteRenderer>().color;
            temp = new Color(temp.r, temp.g, temp.b, 0.7f);
            BlackBgDynamic.GetComponent<SpriteRenderer>().color = temp;
            iTween.FadeFrom(BlackBgDynamic, iTween.Hash("alpha", 0, "time", GamePlay.TimeDecreaseFactor * 0.2f, "easeType", iTween.EaseType.linear));
            if (FairyCharacter == null)
            {
                FairyCharacter = (GameObject)Instantiate(Resources.Load("Fairy_cage"));
                FairyCharacter.GetComponent<FairyAnimationController>().StartFlyAnim = false;
                FairyCharacter.name = "Fairy";
                FairyCharacter.transform.SetParent(TopPanel.transform);
                FairyCharacter.transform.localScale = Vector3.one * 14;
                Destroy(FairyCharacter.GetComponent<UIPopup_Position>());
                instance.FairyCharacter.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(1000, -1000f, -600);
            }
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.2f);
            // The fairy flies to 2 units below the last-column cell of row Departure.
            Vector3 position = GamePlay.instance._BlockList[GamePlay.instance.Departure][GamePlay.instance.TotalColumnCount - 1]._Block.position;
            FairyCharacter.gameObject.AddComponent<SlerpTest13>().startAnimation(FairyCharacter.transform.position,
                    new Vector3(position.x, position.y - 2, FairyCharacter.transform.position.z));
            StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.FairyLaughSound, 0.5f));
            FairyAnimationController.instance.CallFairyEntryToUnlockObjects();
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 2f);
            FairyAnimationController.instance.CallFairyShockWaveToUnlockObjects();
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.7f);
            GameObject shockWave = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/ShockWave"));
            shockWave.transform.name = "ShockWave";
            shockWave.transform.SetParent(FairyAnimationController.instance.FairyStick.transform.parent);
            shockWave.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.OnFireSparkFairy));
            LightningBolt lb = shockWave.GetComponent<LightningBolt>();
            lb.target = TopPanel.transform.Find("cage/cageObj/lock").transform;
            Vector3 pos = TopPanel.transform.Find("cage/cageObj/lock").transform.position;
            shockWave.GetComponent<ParticleRenderer>().sortingOrder = 5;
            lb.targetPosition = new Vector3(pos.x, pos.y, pos.z);
            lb.enabled = true;
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
            #region VisualizeActivation
            var Cage = TopPanel.transform.Find("cage");
            Cage.transform.Find("fairy_lock_blast").gameObject.SetActive(true);
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
            StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.CageBlast,0f));
            Cage.transform.Find("cageObj").gameObject.SetActive(false);
            Cage.transform.Find("fairy_cage_blast").gameObject.SetActive(true);
            RabbitCat_Cage_AnimationController.instance.ClouBlast();
            RabbitCat_Cage_AnimationController.instance.StartCoroutine("StartFlyAnimation");
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 2f);
            InputController.Instance.DisableInputForDelay(0.5f);
            #endregion
            // The failure result is stored only after the cage has burst, whereas the success path
            // stores it before any animation.
            CageModeLevelResult(FairyUnlocked);
            iTween.FadeTo(BlackBgDynamic, iTween.Hash("alpha", 0f, "time", GamePlay.TimeDecreaseFactor * 0.2f, "easeType", iTween.EaseType.linear));
            // The dark overlay fades out over 0.2 units and is destroyed after 0.3 s, before the
            // failure screen appears.
            Destroy(BlackBgDynamic, 0.3f);
            StackManager.Instance.SpawnUIScreen("DailyRewardFailed", false, true);
        }
    }

    /// <summary>
    /// Fills the cage record for today's server date (yyyy-MM-dd) with this attempt. It stores the
    /// rescue count, plus multi-rescue 1 when more than one rescue was used. Score and remaining
    /// moves are kept on success and set to 0 on failure. Remaining objectives are "0" on success
    /// or the ghost's row id on failure. Session, paying-user flag, coins, gems and times are
    /// filled in too. The rescue counter is then zeroed, the record saved and synced when AWS sync
    /// is on and the device is online, and the level mode is set back to Regular.
    /// </summary>
    void CageModeLevelResult(bool IsFairyUnlocked = false)
    {
        CageModeLevelData cageModeLeveldata = null;
        cageModeLeveldata = UserProfile.instance.GetCageModeLeveldata(Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"));
        if (cageModeLeveldata != null)
        {
            if (GameProcess.instance.isRescueUsedCount > 0)
            {
                // Assigns rather than adds, unlike OnLevelFail, which increments the stored
                // counts.
                cageModeLeveldata.TotalRescueCount = GameProcess.instance.isRescueUsedCount;
                if (GameProcess.instance.isRescueUsedCount > 1)
                {
                    cageModeLeveldata.TotalMultiRescueCount = 1;
                }
            }
            #region Failed CageModeLevel scores
            cageModeLeveldata.LevelScore = IsFairyUnlocked ? GamePlay.instance.levelScore : 0;
            #endregion
            #region AWS_Storage
            cageModeLeveldata.RemainingMoves = IsFairyUnlocked ? CageModeMoveCount : 0;
            cageModeLeveldata.RemainingObjectives = IsFairyUnlocked ? "0" : GamePlay.instance.GetGhost.ghost._RowID.ToString();
            cageModeLeveldata.EndSession = Singleton<SessionManager>.Instance.SessionCount;
            //Payingusers=1,NonpayingUsers=0
            cageModeLeveldata.PayingUser = UserProfile.GetTotalInAppCount() > 0 ? 1 : 0;
            // The quoted colons in the format are literal, so the separator stays a colon whatever
            // the device culture, giving for example 14:05:09.
            cageModeLeveldata.CompTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH\':\'mm\':\'ss");
            cageModeLeveldata.TotalCoins = UserProfile.CurrencyBalance;
            cageModeLeveldata.TotalGems = UserProfile.GemsBalance;
            cageModeLeveldata.UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
            cageModeLeveldata.UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH\':\'mm\':\'ss");
            #endregion

        }
        GameProcess.instance.isRescueUsedCount = 0;
        UserProfile.instance.UpdateCageModeLevelData(cageModeLeveldata, true);
        if (Constants.AWSSync && cageModeLeveldata != null && UserProfile.instance.isInternetAvailable())
        {
            Singleton<DataBaseManager>.Instance.InsertCageModeLevelData(cageModeLeveldata.StartingDate);
        }
        UserProfile.instance.levelmode = UserProfile.LevelMode.Regular;
    }

    /// <summary>
    /// Starts the portal's looping audio once Delay, scaled by the time factor, has passed, and
    /// only when sound is on.
    /// </summary>
    IEnumerator PortalSound(GameObject TreasureBox, float Delay)
    {
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * Delay);
        if (AudioManager.isSoundEnabled)
        {
            TreasureBox.GetComponent<AudioSource>().loop = true;
            TreasureBox.GetComponent<AudioSource>().Play();
        }
    }
    /// <summary>
    /// Stops the iTween named punchscaleAnim on obj one time unit later.
    /// </summary>
    IEnumerator removeItween(GameObject obj)
    {
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1f);
        iTween.StopByName(obj, "punchscaleAnim");
    }
    /// <summary>
    /// Returns the first row of the current board, scanning top to bottom, that has any block type
    /// above 1. Example: board 1 covers rows 0 to 8; if row 0 holds only types 0 and 1 while row 1
    /// has a 3, it returns 1. If no row qualifies, it returns the board's first row.
    /// </summary>
    private int getFirstRowID()
    {
        var firstRowID = CurrentBoard * 9 - 9;
        int Last = firstRowID + 9;
        for (int i = firstRowID; i < Last; i++)
        {
            bool doAddCount = true;
            for (int j = 0; j < GamePlay.instance.TotalColumnCount; j++)
            {
                if (GamePlay.instance._BlockList[i][j]._BlockType > 1)
                {
                    doAddCount = false;
                    break;
                }
            }
            if (!doAddCount)
            {
                return i;
            }
        }
        return firstRowID;
    }
    /// <summary>
    /// Butterfly loop entry. With setDelay it first waits 15 time units, then waits out a pause
    /// unless the level is complete. It lands a butterfly on a random cell of type above 1 in the
    /// first such row, but only while not paused, not complete, with no help showing and outside
    /// quest mode. StopButterFlyAnimation calls this again with false, so butterflies keep coming
    /// until one of those conditions fails.
    /// </summary>
    public IEnumerator SetButterFly(bool setDelay)
    {
        if (setDelay)
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 15f);
        if (!GamePlay.instance.gameComplete && isGamePaused)
        {
            yield return new WaitUntil(() => !isGamePaused);
        }
        if (!isGamePaused && !GamePlay.instance.gameComplete && !isHelpOnScreen && !LevelReader.instance.CheckQuestMode)
        {
            var firstRowID = getFirstRowID();
            // Guards the row index against the list size before reading the row.
            if (GamePlay.instance._BlockList.Count > firstRowID && GamePlay.instance._BlockList[firstRowID] != null)
            {
                var blocks = GamePlay.instance._BlockList[firstRowID].FindAll(o => o._BlockType > 1).ToList();
                BlockManager block;
                if (blocks.Count > 0)
                {
                    // Integer Random.Range excludes the upper bound, so each index from 0 to Count
                    // - 1 can be picked.
                    block = blocks[UnityEngine.Random.Range(0, blocks.Count)];
                    if (block != null)
                    {
                        StartbutterFlyAnimation(block);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Re-enables a character's UIRectPosition after two time units, if the character and the
    /// component still exist.
    /// </summary>
    IEnumerator EnableUIrectPosition(Transform CharacterToAnimate)
    {
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 2f);
        if (CharacterToAnimate != null && CharacterToAnimate.GetComponent<UIRectPosition>() != null)
        {
            CharacterToAnimate.GetComponent<UIRectPosition>().enabled = true;
        }
    }
    /// <summary>
    /// Removes the current butterfly and stops the named butterfly coroutines. Nothing happens when
    /// no butterfly is on screen.
    /// </summary>
    public void DestroyButterflies()
    {
        if (ButterFlyObject != null)
        {
            StopCoroutine("StopButterFlyAnimation");
            StopCoroutine("StartbutterFlyAnimation");
            StopCoroutine("SetButterFly");
            Destroy(ButterFlyObject.gameObject);
        }
    }
    /// <summary>
    /// Replaces any existing butterfly, gives it a random sprite and starts it at x -5 or 5, y 5.
    /// It flies to the block's first BorderLine or BorderAngle child, landing 0.11 above an angle
    /// or 0.03 below a line, at 1.5 times the speed factor. StopButterFlyAnimation runs when it
    /// arrives.
    /// </summary>
    public void StartbutterFlyAnimation(BlockManager block)
    {
        if (ButterFlyObject != null)
        {
            StopCoroutine("StopButterFlyAnimation");
            StopCoroutine("SetButterFly");
            Destroy(ButterFlyObject.gameObject);
        }
        ButterFlyObject = ((GameObject)Instantiate(Resources.Load("GamePlay/ButterFly_board"))).transform;
        ButterFlyObject.transform.Find("blue_butterfly_Board/blue_butter").GetComponent<SpriteRenderer>().sprite = butterFlySprites[UnityEngine.Random.Range(0, butterFlySprites.Count)];
        ButterFlyObject.transform.SetParent(transform);
        ButterFlyObject.transform.localScale = new Vector3(.7f,.7f,.7f);
        // Integer Random.Range(-1, 1) returns -1 or 0, so the butterfly starts on the left or
        // right with equal chance.
        ButterFlyObject.transform.localPosition = new Vector3(UnityEngine.Random.Range(-1, 1) == -1 ? -5f : 5f, 5f, -2f);
        ButterFlyObject.GetComponent<Gameplay_butterfly>().currentblock = block;
        Transform obj = null;
        float yoffset = 0.11f;
        for (int i = 0; i < block._Block.childCount; i++)
        {
            // Only the first matching child is used. A BorderLine changes the vertical offset, and
            // a BorderAngle keeps the default 0.11.
            if (block._Block.GetChild(i).name.Contains("BorderLine") || block._Block.GetChild(i).name.Contains("BorderAngle"))
            {
                obj = block._Block.GetChild(i);
                if (block._Block.GetChild(i).name.Contains("BorderLine"))
                {
                    yoffset = -0.03f;
                }
                break;
            }
        }
        // ValueTo only produces values. The onupdate callback writes each one to the butterfly's
        // position, ending at z -4.
        iTween.ValueTo(ButterFlyObject.gameObject, iTween.Hash("from", ButterFlyObject.transform.position, "to"
            , new Vector3(obj.position.x, obj.position.y + yoffset, -4)
            , "speed", GamePlay.SpeedIncreaseFactor * 1.5f
            , "easetype", iTween.EaseType.easeOutQuad, "onupdate"
            , (Action<object>)((newVal) =>
            {
                ButterFlyObject.transform.position = (Vector3)newVal;
            }), "oncomplete"
            , "StopButterFlyAnimation"
            , "oncompleteparams"
            , ButterFlyObject
            , "oncompletetarget"
            , gameObject
            ));
    }
    /// <summary>
    /// Lets the butterfly rest for 3, 4 or 5 time units (integer Random.Range(3, 6)). It then flies
    /// it to x = |x| + 3, y 3, destroys it and restarts SetButterFly without the long delay.
    /// Example: resting at x -1.2, it leaves toward x 4.2.
    /// </summary>
    public IEnumerator StopButterFlyAnimation()
    {
        StopCoroutine("StartbutterFlyAnimation");
        StopCoroutine("SetButterFly");
        if (ButterFlyObject != null)
        {
            ButterFlyObject.GetChild(0).GetComponent<Animator>().SetTrigger("TransitionCompete");
            ButterFlyObject.transform.Find("blue_butterfly_Board/fairy_butter").gameObject.SetActive(false);
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor* UnityEngine.Random.Range(3,6));
            ButterFlyObject.transform.Find("blue_butterfly_Board/fairy_butter").gameObject.SetActive(true);
            var xposition = Mathf.Abs(ButterFlyObject.position.x) + 3f;
            iTween.ValueTo(ButterFlyObject.gameObject, iTween.Hash("from", ButterFlyObject.transform.position, "to", new Vector3(xposition, 3, -4), "speed", GamePlay.SpeedIncreaseFactor * 1.5f, "easetype", iTween.EaseType.easeInQuad, "onupdate", (Action<object>)((newVal) => {
                ButterFlyObject.transform.position = (Vector3)newVal;
            }), "oncomplete", (Action<object>)((newVal) => {
                Destroy(ButterFlyObject.gameObject);
                StartCoroutine("SetButterFly", false);
            })));
        }
    }
    #region Help On Screen
    /// <summary>
    /// Starts the coroutine that clears isHelpOnScreen.
    /// </summary>
    public void disablehelpOnScreen()
    {
        StartCoroutine("dohelponScreeenFalse");
    }
    /// <summary>
    /// Levels 3 and 4 wait 0.5 s, then wait frame by frame until isDoneAfterMoveCalled is false.
    /// Other levels wait 1.5 s. These waits use plain seconds, not GamePlay.TimeDecreaseFactor.
    /// </summary>
    IEnumerator dohelponScreeenFalse()
    {
        if (UserProfile.CurrentLevel == 3 || UserProfile.CurrentLevel == 4)
        {
            yield return new WaitForSeconds(0.5f);
            while (GamePlay.instance.isDoneAfterMoveCalled)
            {
                yield return null;
            }
        }
        else
        {
            yield return new WaitForSeconds(1.5f);
        }
        // Clearing the flag re-allows pausing and butterflies, and then the match hint starts if a
        // MatchIndicator exists.
        instance.isHelpOnScreen = false;
        if(MatchIndicator.instance != null)
        {
            MatchIndicator.instance.StartHint();
        }
    }
    #endregion
}
