using System.Collections.Generic;
using DG.Tweening;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;
using Facebook.Unity;
using System;

/// <summary>
/// This is the main class where all the core gameplay mechanics
/// </summary>
public partial class GamePlay : MonoBehaviour
{
    #region Section of variable declaration .........

    #region Public variable .........

    /// <summary>
    /// If TopGenerateCandy is true then on next board generation all the blocks except colunm top blocks will containt 
    /// random candy, saucer blocks will get one rows from the board above it and rest of the column top blocks will contain 
    /// random candy from top skymanner. If false then all the blocks will containt random candy except column top blocks.
    /// </summary>
    public bool TopGenerateCandy = true;

    public string MultiBoardMatchProbForEdgeBlocks = string.Empty;

    /// <summary>
    /// List of Probablities for candies match to generate from Edge blocks of 2nd board.
    /// </summary>
    List<string> MatchProbForEdgeBlocks = new List<string>();

    List<string> PreEdgeBlockList = new List<string>();

    /// <summary>
    /// if true then Edge Blocks MATCHED in Diffrent Pattern
    /// </summary>
    public bool MatchProbForEdgeBlocksRandom = true;

    /// <summary>
    /// This variable determines the energy values for various candies with in their probablity to generate any candy from the board
    /// Eg:horizontal stripe or the wrapped candy , and if a candy has higher value thatn this then candy will generate more prevalently.
    /// </summary>
    private int stripeHEnergy = 5,
        stripeVEnergy = 5,
        stripeLEnergy = 5,
        stripeREnergy = 5,
        bombEnergy = 10,
        rainbowEnergy = 20,
        combEnergy = 5;
    /// <summary>
    /// This list contains list of all power candies including the rainbow candy
    /// </summary>
    private List<int> PowerCandyWithRainbowList = new List<int> { 1, 2, 37, 38, 3, 4 };

    /// <summary>
    /// This list contains list of all power candies without the rainbow candy
    /// </summary>
    private List<int> PowerCandyWithoutRainbowList = new List<int> { 1, 2, 37, 38, 3 };

    public string stripeHEnergystring = string.Empty,
        stripeVEnergystring = string.Empty,
        stripeLEnergystring = string.Empty,
        stripeREnergystring = string.Empty,
        bombEnergystring = string.Empty,
        rainbowEnergystring = string.Empty,
        combEnergystring = string.Empty;

    /// <summary>
    /// Song side the rainbow and stripe blast some blocks get eaten from a direction other than their normal orientation.
    /// here we keep track of those block for making sure they fell at the end of the chain all mathing candies are blastedx'
    /// </summary>
    public List<BlockManager> LastCandyBlocks = new List<BlockManager>();

    #endregion

    #region Attributes Declaration : PRIVATE

    private bool checkColumns = true;

    /// <summary>
    /// If it is true then random candy infected edgeblock will get cleared ,this cannot be used more than once..
    /// showed in editor during runtime in greater detail.
    /// </summary>
    private bool infect = true;

    private bool boardGenerateMove = true; //used in bottom blast type

    [HideInInspector]
    /// <summary>
    /// This contains list of all the no of  main ingredients we want to collect from game play.
    /// the max is five at a time so that we can use five row or column by tapping from player.
    /// this is provided in array for unity inspector graphic user interface tha designer can set the main ingredients from there.
    /// </summary>
    public bool[] objectives = new bool[5];

    bool helpMatchPowerCombFlag = true;

    int colorblastSoundCounter = 1;
    int fishCollectCombo = 1;
    List<BlockManager> checkedForAdding = new List<BlockManager>();

    [HideInInspector]
    public int PowerMultiplier = 1,
               targetScore = -1;

    [HideInInspector]
    public float barFillValue = 200.0f;

    /// <summary>
    /// This variable contain the list of all available star before winning the level.
    /// Index name are star1 as [0] pos,star2 as [1] pos etc
    /// </summary>
    [HideInInspector]
    public int[] starTarget = new int[3];

    /// <summary>
    /// All Corresponding time of visulatisation for different animation.
    /// </summary>
    float speedCount = 0.6f;

    private float movepos = 0.15f;
    private float animTime = 0.5f;

    private float scaleTime = 1.0f;

    [HideInInspector]
    /// <summary>
    /// This variabe is for diciding how fast the block will move.
    /// </summary>
    public float BlockMoveTime = 0.4f;

    /// <summary>
    /// Here the aspectDiff variable is for checking that the device mode mode i.e. whether the game is being played
    /// on a diffrent device like  iPhone 4 or iPad . The aspect diff will determinr what will be the aspect of the 
    /// chache ratio so that the camera is healthy and hide some unwanted portions.
    /// </summary>
    [HideInInspector]
    public float aspectDiff = 1;

    /// <summary>
    /// When the board is spread for the display purpose then i have calculated the ration of display area with 
    /// the base area according to the iphone 5
    /// </summary>
    [HideInInspector]
    public float ObjectBaseScale = 0.7017f;
    /// <summary>
    /// Varible against ease type oBack
    /// </summary>
    string easeString1 = string.Empty + iTween.EaseType.easeInBack;
    /// <summary>
    /// Varible against ease type linear
    /// </summary>
    string easeString2 = string.Empty + iTween.EaseType.linear;
    #endregion

    #region Mode Variable's

    [HideInInspector]
    public string mode = "Moves";

    #endregion

    #region Variables for various purposes

    #region Private variables for various purpose 

    List<int> completedPrincess = new List<int>();
    List<int> colsWithRays = new List<int>();
    List<int> rowsWithRays = new List<int>();

    List<BlockManager> LeftWithRays = new List<BlockManager>();
    List<BlockManager> RightWithRays = new List<BlockManager>();
    List<int> columnWithUpdate = new List<int>();
    List<int> doneFromTopForMove = new List<int>();

    public List<int> FromTopSameCandy = new List<int>() { 1, 2, 3 };
    #endregion

    #region Public variable 
    [HideInInspector]
    public List<int> orderNo = new List<int>();
    [HideInInspector]
    public List<int> orderCounts = new List<int>();
    [HideInInspector]
    public List<int> topNo = new List<int>();
    [HideInInspector]
    public List<int> topCounts = new List<int>();
    [HideInInspector]
    public List<string> topInterval = new List<string>();
    [HideInInspector]
    public List<int> topCounterId = new List<int>();
    [HideInInspector]
    public List<int> affectedColumns = new List<int>();
    [HideInInspector]
    public List<int> surprisePowerCountList = new List<int>();
    [HideInInspector]
    public List<int> ColorBlastCountList = new List<int>();
    [HideInInspector]
    public List<int> surprisePowersList = new List<int>();
    [HideInInspector]
    public List<int> ingEntryColumns = new List<int>();
    [HideInInspector]
    public List<int> ColorToDisplayForBoss = new List<int>();
    [HideInInspector]
    public List<int> ColorToDisplayProbForBoss = new List<int>();
    [HideInInspector]
    public List<float> surprisePowersProb = new List<float>();
    [HideInInspector]
    public List<float> powerblockPowersProb = new List<float>();
    [HideInInspector]
    public List<int> bossAttacksList = new List<int>();
    [HideInInspector]
    public List<float> bossAttacksListProb = new List<float>();
    [HideInInspector]
    public List<string> topCounter = new List<string>();
    [HideInInspector]
    public List<string> JamBlocks = new List<string>();

    [HideInInspector]
    public List<BlockManager> TotalEdgeBlocks = new List<BlockManager>();

    [HideInInspector]
    public List<BlockManager> EdgeBlocks = new List<BlockManager>();

    List<BlockManager> EdgeMatchBlocks = new List<BlockManager>();
    List<GameObject> colorBlastContainer = new List<GameObject>();
    List<GameObject> surprisePowerCandyContainer = new List<GameObject>();
    List<GameObject> rainbowList = new List<GameObject>();
    List<GameObject> generateColorBlast = new List<GameObject>();
    List<GameObject> spreadPlusDestroy = new List<GameObject>();
    List<GameObject> generateSurprisePower = new List<GameObject>();
    List<GameObject> destroyedObject = new List<GameObject>();
    List<GameObject> ingList = new List<GameObject>();
    List<GameObject> ingReadyToGet = new List<GameObject>();
    List<BlockManager> gumBallReadyToBlast = new List<BlockManager>();

    List<GameObject> bombContainer = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> _GarbageList = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> _GarbageList2 = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> _GarbageList3 = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> _GarbageList4 = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> _GarbageList5 = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> _GarbageList6 = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> _GarbageList7 = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> _GarbageList8 = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> _GarbageList9 = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> _StaticList = new List<GameObject>();
    List<BlockManager> downgradedBlocks = new List<BlockManager>();
    List<BlockManager> downgradedBlocksList = new List<BlockManager>();
    List<BlockManager> EmptyBlockTopStack = new List<BlockManager>();
    List<BlockManager> EmptyBlockTopStackTemp = new List<BlockManager>();

    public List<BlockManager> totalBlockList = new List<BlockManager>();
    public List<BlockManager> totalUsebleBlockList = new List<BlockManager>();
    public List<BlockManager> affectedBlockTemp = new List<BlockManager>();
    public List<BlockManager> matchedBlock = new List<BlockManager>();
    public List<BlockManager> affectedBlock = new List<BlockManager>();
    public List<BlockManager> InfectedBlocks = new List<BlockManager>();
    public List<List<BlockManager>> princessBlocks = new List<List<BlockManager>>();
    public List<List<BlockManager>> princessBlocksList = new List<List<BlockManager>>();
    /// <summary>
    /// Indexed [row][column]; rows of board n start at (n - 1) * 9, which is how checkEmtyBlock and
    /// the ghost code read it.
    /// </summary>
    public List<List<BlockManager>> _BlockList = new List<List<BlockManager>>();
    public List<BlockManager> ingExit = new List<BlockManager>();
    public List<int> BlockCandyNoDisplay = new List<int>() {
            9,10,11,12,13,14,55,56,57,15,16,17,33
            /*Note: Bomb has been removed for making him as stack mover candy*/};
    List<StickManager> downgradedSticks = new List<StickManager>();
    [HideInInspector]
    public List<StickManager> groupOfStick = new List<StickManager>();
    [HideInInspector]
    public List<int> MultiIngredientColList = new List<int>();
    [HideInInspector]
    public List<string> GoalPathList = new List<string>();
    [HideInInspector]
    public List<List<string>> NewGoalPathList = new List<List<string>>();
    [HideInInspector]
    public List<List<BlockManager>> NewGoalPathBlockList = new List<List<BlockManager>>();
    [HideInInspector]
    public List<int> topMovingObjId = new List<int>();
    [HideInInspector]
    public List<int> topMovingObjCount = new List<int>();
    [HideInInspector]
    public List<string> topMovingObjInterval = new List<string>();
    [HideInInspector]
    public List<int> topMovingObjAddMove = new List<int>();
    [HideInInspector]
    public List<int> topMovingObjAddCounter = new List<int>();
    [HideInInspector]
    public List<string> topMovingObjEntryColumn = new List<string>();
    [HideInInspector]
    public List<int> bottomMovingObjId = new List<int>();
    [HideInInspector]
    public List<int> bottomMovingObjCount = new List<int>();
    [HideInInspector]
    public List<string> bottomMovingObjInterval = new List<string>();
    [HideInInspector]
    public List<int> bottomMovingObjAddMove = new List<int>();
    [HideInInspector]
    public List<int> bottomMovingObjAddCounter = new List<int>();
    [HideInInspector]
    public List<string> bottomMovingObjEntryColumn = new List<string>();
    [HideInInspector]
    public List<int> movingObjectOnBoardReverse = new List<int>();
    [HideInInspector]
    public List<BlockManager> blocksWithSaucerTop = new List<BlockManager>();
    [HideInInspector]
    public List<BlockManager> blocksWithSaucerBottom = new List<BlockManager>();

    [HideInInspector]
    public List<BirdGestureAnimation> birdGestureDetails = new List<BirdGestureAnimation>();
    List<int> fromTopIdToFall = new List<int>();
    iTween.EaseType easeType = iTween.EaseType.easeOutBalloon;
    #endregion

    #endregion

    #region Variable for SelectTool components

    private List<int> EdgeMatchBlockPutted = new List<int>();
    private List<BlockManager> emtyEdgeBlock = new List<BlockManager>();

    private bool CallPlacePowerFlag = true;
    private bool CheckStick = true;

    List<BlockManager> HardSoftSpaceBlock = new List<BlockManager>();

    List<BlockManager> MaxList = new List<BlockManager>();

    /// <summary>
    /// Bounds the rows walked by the popcorn scans, HigherBoundry inclusive and LowerBoundry
    /// exclusive. When HigherBoundry is 0, removeBlockAnim locks the board and hides the top
    /// arrows.
    /// </summary>
    public GetHighrLowerBoundry TakeBoundry = new GetHighrLowerBoundry();
    /// <summary>
    /// This attackBlockType is about collecting ahe bosses attck type cnadies at runtime.
    /// </summary>
    private List<int> bossAttackBlockType = new List<int>() { 55, 56 };

    #endregion

    #region Variable for per procedure

    /// <summary>
    /// Cleared to empty in OnEnable together with SugerCrushRunning, so a re-enabled board does not
    /// keep the previous state.
    /// </summary>
    private string SugerCrushState = string.Empty;
    /// <summary>
    /// In destroy candy 
    /// </summary>
    bool isFairySpawned = true;
    /// <summary>
    /// If Tap Hint has been given in 1st move it will help to destroy the bomb
    /// otherwise the bomb will be destroyed randomly.
    /// </summary>
    bool bombTapHintHelp = true;
    /// <summary>
    /// If Tap Hint has been given in 1st move help for all boss reaches 2nd stage.
    /// Other wise boss destroied and stroy goes to normal mode.
    /// </summary>
    bool BossOnfireHelpflag = true;
    /// <summary>
    /// This variable will holds the list of all edge blocks which are suitable for getting unnecessary matches
    /// NOTE: A block has a perticular limit based on which the calculation are done here.
    /// </summary>
    private List<BlockManager> finalEdgeBlockList = new List<BlockManager>();

    /// <summary>
    /// This variable will recive and holds a particular data passed to it to perform a perticular operation. 
    /// like if the value passed to this function is edge then it will calculate all the available edge point on the board as per gamplay
    /// instruction.
    /// </summary>
    private List<string> candyStripesBlocks = new List<string>();

    /// <summary>
    /// This list contains all the selected blocks to perform certain actions on it as per game rule
    /// </summary>
    private List<BlockManager> selectedBlocks = new List<BlockManager>();

    /// <summary>
    /// This list will carry the blocks that the level has assigned to it to complete the target or matching.
    /// </summary>
    private List<BlockManager> DragMatchBlocksList = new List<BlockManager>();

    /// <summary>
    /// Gets check that whether the current gameplay has a mandatory wrap blast  to saisfy.
    /// </summary>
    private bool WrapBlastSoundCheck = true;

    /// <summary>
    /// in current mage is any cat command for animation in current game.
    /// </summary>
    private bool catMoveAnim = true;

    int StrawberrycountFlag = 1;
    List<GameObject> completedHoneyComb = new List<GameObject>();
    #endregion

    #endregion

    #region Field for Section of varibale : PRIVATE

    [HideInInspector]
    public List<BlockManager> validBlockList = new List<BlockManager>();
    List<BlockManager> downgradedSticksList = new List<BlockManager>();
    List<StickManager> afterRemoveGroupOfStick = new List<StickManager>();
    int popsicleLayersBroken = 1;
    List<BlockManager> sixLayerDowngraded = new List<BlockManager>();
    int countflag = 1;
    float boss_hit_splash_z = -7.5f;
    [HideInInspector]
    public List<BlockManager> isCandyPowerCaseBlock = new List<BlockManager>();
    List<BlockManager> SpreadJamBlockList = new List<BlockManager>();
    List<int> SpreadJamBlockTypeList = new List<int>();
    List<int> SpreadJamCandyTagList = new List<int>();
    bool MoldJellySoundFlag = true;
    List<BlockManager> GetEntireLineBlockList = new List<BlockManager>();
    List<BlockManager> chkforbirdBlock = new List<BlockManager>();

    List<BlockManager> AllElementList = new List<BlockManager>();
    List<BlockManager> StoneJamAllElementList = new List<BlockManager>();

    List<BlockManager> preDowngradedBlocks = new List<BlockManager>();
    List<int> noSpreadJamBlockType = new List<int>()
   {
            9,10,11,12,14,
            27,28,29,30,31,32,
            39,40,41,42,43,44,45,
            15,16,17,33,34,35,
            52,53,54,55,56,57
        };

    /// <summary>
    /// Tags are strings, so candy 8 is matched as the text "8". The ghost code treats the same tag
    /// on block types 42 to 51 as popcorn.
    /// </summary>
    List<string> noSpreadJamCandyTag = new List<string>()
   {
            "8"
        };

    List<int> candyFillPriority = new List<int>()
   {
            8,12,13,16,35
        };

    List<BlockManager> FruitTrapList = new List<BlockManager>();

    List<int> generateBunchCandyNo = new List<int>();

    /// <summary>
    /// Created with the component so GetGhost.ghost can be read and reassigned directly. The ghost
    /// code replaces .ghost with the end block after each cage move.
    /// </summary>
    [HideInInspector]
    public GhostBlock GetGhost = new GhostBlock();

    List<GameObject> movingUpObjectList = new List<GameObject>();
    List<GameObject> movingDownObjectList = new List<GameObject>();

    #endregion


    #region Initiallization Functions on first Game Sesion

    /// <summary>
    /// Keeps one GamePlay through the static instance, and a second copy destroys its own
    /// GameObject. Destroy is deferred to the end of the frame, so the StopCoroutine below still
    /// runs on the copy being removed.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
            instance = this;
        else
            Destroy(gameObject);
        // A string-named StopCoroutine halts only coroutines started with that same name string on
        // InputController. The name here must stay identical to the one used to start it.
        Singleton<InputController>.Instance.StopCoroutine("EnableInputAfterDelay");
    }

    #region On Enable Functions... Destroying all the preexisting message content

    /// <summary>
    /// Runs on every enable, not only the first, so each level start resets the per-level flags and
    /// counters below.
    /// </summary>
    private void OnEnable()
    {
        AudioManager.OnMusicStatusChangedEvent += OnMusicChangeEvent;
        GamePlayUI.instance.isGamePlay = true;
        Singleton<UIAudioController>.Instance.DisableBGSoundForUI();
        // Name-based Invoke, so renaming SetEnableData silently stops the boss setup. The delay
        // scales with TimeDecreaseFactor: a factor of 1 gives 4.5 seconds, 0.5 gives 2.25.
        Invoke("SetEnableData", 4.5f * TimeDecreaseFactor);
       
        RescueUseCountInLevel = 0;
        Singleton<InputController>.Instance.StopCoroutine("EnableInputAfterDelay");
        SugerCrushRunning = false;
        SugerCrushState = string.Empty;
        isFairySpawned = true;

        LevelCompleteCalled = false;
        OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;

        // Both prefabs are hidden and moved back under the PrefabControllers child. Transform.Find
        // returns null when that child is missing, and SetParent(null) would then leave them at
        // the scene root.
        GamePlayUI.instance.PrefabJellyTime.gameObject.SetActive(false);
        GamePlayUI.instance.PrefabJellyTime.transform.SetParent(GamePlayUI.instance.transform.Find("PrefabControllers"));
        GamePlayUI.instance.Prefablevel_complete.SetActive(false);
        GamePlayUI.instance.Prefablevel_complete.transform.SetParent(GamePlayUI.instance.transform.Find("PrefabControllers"));

        TournamentBlastCounter = 0;
    }

    /// <summary>
    /// Stops a running cat path tween when the screen rotates. This happens only if the cat
    /// character is on, the current board's path holds more than two blocks, input is enabled and
    /// catPathAnimation is still queued by Invoke. Boards count from 1, so board n reads
    /// NewGoalPathBlockList[n - 1], and the list must hold an entry for the current board.
    /// </summary>
    private void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
    {
        if (GamePlayUI.instance.CatCharacter && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Count > 2)
        {
            if (InputController.canInput)
            {
                if (IsInvoking("catPathAnimation"))
                {
                    if (cat_path != null)
                    {
                        if (DOTween.IsTweening(cat_path.GetComponent<Transform>()))
                        {
                            // Kill by target reaches only tweens whose target is this Transform,
                            // as with DOTween's transform shortcut methods. Since CatCharacter was
                            // already required above, the path object is then hidden rather than
                            // destroyed.
                            DOTween.Kill(cat_path.GetComponent<Transform>());
                            if (GamePlayUI.instance.CatCharacter)
                            {
                                if (cat_path != null)
                                {
                                    cat_path.SetActive(false);
                                }                                
                            }
                            else
                            {
                                if (cat_path != null)
                                    Destroy(cat_path);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the boss panel object only for levels with at least one boss. Reached through the
    /// delayed Invoke in OnEnable, so it runs after the opening delay, not at enable time.
    /// </summary>
    public void SetEnableData()
    {
        if (totalBoss > 0)
        {
            GameObject bossObj = Instantiate(GamePlayUI.instance.PrefabBossObj);
            // SetParent keeps the world transform by default, so under a scaled canvas the local
            // scale changes, and it is reset to one below. Only z of the anchored position
            // changes, to -650, with x and y kept.
            bossObj.transform.SetParent(GamePlayUI.instance.TopPanel.transform);
            GamePlayUI.instance.TopPanel.SetActive(true);
            bossObj.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(bossObj.transform.GetComponent<RectTransform>().anchoredPosition3D.x,
                bossObj.transform.GetComponent<RectTransform>().anchoredPosition3D.y, -650f);
            bossObj.transform.localScale = Vector3.one;
            bossObj.name = "bossObj";
            // Needs a child named HealthBar, because Find returns null otherwise and reading
            // .gameObject then throws. The boss object is left inactive here.
            healthBar = bossObj.transform.Find("HealthBar").gameObject;
            bossObj.SetActive(false);

            // Zero or negative health is raised to 1, so this method leaves bossHealthCount at 1
            // or more.
            if (bossHealthCount <= 0)
            {
                bossHealthCount = 1;
            }
        }
    }

    #endregion
    #endregion
    
    #region duplicate variables **********

    #region Finding the updated moving element position and assigning position accordingly

    /// <summary>
    /// Depth-first search from b through adjacent blocks of type 0 or 1. It returns the first one
    /// on an edge of the current board: its top row, column 0, its last row or its last column.
    /// preferenceBlock is the visited set and keeps its entries after the call, so blocks already
    /// in a list passed in are skipped. Returns null when no such block can be reached. b itself is
    /// never tested as an edge, only its neighbours.
    /// </summary>
    private BlockManager checkEmtyBlock(BlockManager b, ref List<BlockManager> preferenceBlock)
    {
        BlockManager block=null;
        if (!preferenceBlock.Contains(b))
        {
            preferenceBlock.Add(b);
        }
        foreach (var ab in b._AdjacentBlocks)
        {
            if (ab._BlockType == 1 || ab._BlockType == 0)
            {
                // Each board takes 9 rows, offset by (CurrentBoard - 1) * 9, and added space rows
                // or columns trim the far edges. Example: board 2 with TotalRowCount 9 and no
                // added rows gives rows 9 to 17. TotalColumnCount 9 with 1 added column gives
                // columns 0 to 7.
                if (ab._RowID == (GamePlayUI.instance.CurrentBoard - 1) * 9 ||
                    ab._ColumnID == 0 || ab._RowID == TotalRowCount - 1 +
                    (GamePlayUI.instance.CurrentBoard - 1) * 9 - CurrentAddedSpaceRow || ab._ColumnID == TotalColumnCount - 1
                    - CurrentAddedSpaceColumn)
                {
                    block = ab;
                    break;
                }
                // The edge test runs before the visited test, so a neighbour already visited is
                // still returned if it lies on an edge.
                if (!preferenceBlock.Contains(ab))
                {
                    // Recursion goes one call deeper per visited block, so its depth grows with
                    // the size of the connected area.
                    block = checkEmtyBlock(ab, ref preferenceBlock);
                    if (block != null)
                        break;
                }
            }
        }

        return block;
    }
    #endregion

    #endregion

}

/// <summary>
/// This class is about getting the available highrr and lowest boundry of the grid blocks that are currently visible in the game
/// </summary>
public partial class GetHighrLowerBoundry
{
    /// <summary>
    /// This Vector3 variable helps in the purpose of calculating the boundiry of teh all visible blocks for the reason of 
    /// avoiding the overlapping effect of  the camera as it view by default
    /// </summary>
    public Vector3[] BoundryOfBoard = new Vector3[2];
}
