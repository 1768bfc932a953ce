/*
 * Holds the state of the level editor's GameEditor component. This covers scene references, which
 * editor screen is open, board size and multiboard paging, and the objective, spawn, boss,
 * moving-object, mold, person, stick and goal-path settings the editor windows read and write.
 * Most numeric settings are kept as strings because the windows bind them straight to
 * GUI.TextField and parse them where they are used. Many per-item settings are fixed-size lists
 * built from bool arrays or Repeat, so windows can index a slot without growing the list. While
 * enabled, the component listens to IT_Gesture touch and drag events. At Start it restores the
 * remembered unlock text.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class GameEditor : MonoBehaviour
{
	// Scene objects (set in the "GameEditor" scene).
	public GUISkin skn;
	public GUISkin guiSkin;
	public GameObject BlockContainer;
	public GameObject CandyContainer;
	public GameObject ExtraContainer;
	public GameObject InnerGridContainer;
	public GameObject InnerGridID;
	public GameObject idsTxt;
	public GameObject blockScroll;
	public GameObject candyScroll;
	public GameObject objectRoot;
	public GameObject objectRoot1;
	public TextMesh SelectedObjectText;
	public TextMesh SelectedObjectText1;
	public int defLayer;
	/// <summary>
	/// Toggled between 256 on the block screen and 512 on the candy screen by the buttons in
	/// BlockWindow and CandyWindow.
	/// </summary>
	public int layer = 256;

	// Unlock gate: no code is kept here, so nothing entered or remembered can match it.
	private string UnlockCode;
	private string EntertedunlockCode = string.Empty;
	private bool doSavePassword;
	private bool isCreatorUpdated;
	private bool saveDialog;

	/// <summary>
	/// The block screen is the starting screen; each navigation button clears this flag and sets
	/// its own screen flag.
	/// </summary>
	private bool blockScreen = true;
	private bool candyScreen;
	private bool objectiveScreen;
	private bool stickScreen;
	private bool personScreen;
	private bool princessScreen;
	private bool attackScreen;
	private bool boss1Screen;
	private bool boss2Screen;
	private bool boss3Screen;
	private bool Goalpathwindow;
	private bool extraScreen;
	private bool moldScreen;
	private bool movingObjectScreen;
	/// <summary>
	/// scrollPosition keeps the scroll offset of CandyWindow's From Top list between frames,
	/// because GUI.BeginScrollView returns the new offset.
	/// </summary>
	private Vector2 scrollPosition;
	private Vector2 scrollPosition2;
	private Vector2 scrollPosition3;
	private Vector2 scrollPosition5;

	private GameObject Block;
	private GameObject Candy;
	private tk2dSpriteCollectionData baseCollection;
	private float BlockPosition_X = -7f;
	private float BlockPosition_Y = 1.2f;
	private float InnerBlockPosition_X = 1.5f;
	private float InnerBlockPosition_Y = 4.5f;
	/// <summary>
	/// Shown as labels in BlockWindow. IsEmptyLine passes NoOfColumns to int.Parse, so it must
	/// always hold a valid integer.
	/// </summary>
	private string NoOfRows = "9";
	private string NoOfColumns = "9";
	/// <summary>
	/// Rewritten as nine rows per board when the board count changes, e.g. 3 boards give "27".
	/// </summary>
	private string NoOfRowsForMultiBoard = "9";
	/// <summary>
	/// BlockWindow only allows Row + while this is below 9 and Row - while it is above 1; the
	/// column counter follows the same bounds.
	/// </summary>
	private int CurrentAddedRow;
	private int CurrentAddedColumn;
	/// <summary>
	/// Trailing empty rows and columns of the displayed board, kept within 0 to 8 by the Space
	/// buttons. They are recounted whenever the displayed board changes.
	/// </summary>
	private int CurrentAddedSpaceRow;
	private int CurrentAddedSpaceColumn;
	private bool MultiboardEnabled;
	/// <summary>
	/// Kept within 1 to 9 by a clamp in BlockWindow. LastBoardValue is compared with it to detect a
	/// change, and CurrentDisplayBoard is the 1-based page being shown.
	/// </summary>
	private int MultiBoardValue = 1;
	private int LastBoardValue = 1;
	private int CurrentDisplayBoard = 1;
	private List<string> JamBlocks = new List<string> ();
	private List<string> EdgeBlocks = new List<string> ();

	private Ray ray;
	private RaycastHit hit;
	private string selectedObjectTag;
	private int selectedObjectSpriteID = -1;

	private string Colors = string.Empty;
	private string author = string.Empty;
	/// <summary>
	/// Label drawn beside the moveORtime field in BlockWindow.
	/// </summary>
	private string modeText = "No of Moves : ";
	private string moveORtime = string.Empty;
	private string IdealRemainingMoves = string.Empty;
	private string star1 = string.Empty;
	private string star2 = string.Empty;
	private string star3 = string.Empty;
	private bool QuestModeEnable;

	private bool score;
	private string targetScore = "1000";
	private bool jelly;
	private bool stone;
	private bool flower;
	private bool bears;
	private bool specialObject;
	private string spObjCount = string.Empty;
	private bool order;
	/// <summary>
	/// Sizes both Orders and OrdersCount, so indices 0 to 55 refer to the same order in each list.
	/// </summary>
	private const int OrdersNo = 56;
	/// <summary>
	/// All orders start off, with a count of "0".
	/// </summary>
	private List<bool> Orders = new List<bool> (new bool[OrdersNo]);
	private List<string> OrdersCount = Repeat ("0", OrdersNo);
	private List<string> OrdersProb = Repeat ("-1", 7);
	private bool ingredient;
	private string targetIngredient = string.Empty;
	private string ingredientExitCol = string.Empty;
	private string ingredientEntryCol = string.Empty;
	private bool MultiIngredientEnable;

	private bool specifyColorToDisplay;
	/// <summary>
	/// Eight colour slots, each paired with a probability string in ColorToDisplayProb that starts
	/// at "-1".
	/// </summary>
	private List<bool> ColorToDisplay = new List<bool> (new bool[8]);
	private List<string> ColorToDisplayProb = Repeat ("-1", 8);
	private List<List<bool>> ColorToDisplay_new = new List<List<bool>> ();
	private List<List<string>> ColorToDisplayProb_new = new List<List<string>> ();
	private int currentDisplayBoard_probability = 1;

	private bool boss1;
	private bool boss2;
	private bool boss3;
	private string boss1HealthCount = string.Empty;
	private string boss2HealthCount = string.Empty;
	private string boss3HealthCount = string.Empty;
	private string bossAttackInterval = string.Empty;
	private bool BossAttackProb;
	/// <summary>
	/// Each boss has 34 attack toggles and 34 matching probability strings; an index means the same
	/// attack in both lists.
	/// </summary>
	private List<bool> boss1AttacksList = new List<bool> (new bool[34]);
	private List<string> boss1AttacksListProb = Repeat ("-1", 34);
	private List<bool> boss2AttacksList = new List<bool> (new bool[34]);
	private List<string> boss2AttacksListProb = Repeat ("-1", 34);
	private List<bool> boss3AttacksList = new List<bool> (new bool[34]);
	private List<string> boss3AttacksListProb = Repeat ("-1", 34);
	private bool BossAttackIceCreamHealth;
	private List<bool> ColorToDisplayForBoss = new List<bool> (new bool[8]);
	private List<string> ColorToDisplayProbForBoss = Repeat ("-1", 8);
	private bool bossOnFire;
	private string stripeHEnergy = string.Empty;
	private string stripeVEnergy = string.Empty;
	private string stripeLEnergy = string.Empty;
	private string stripeREnergy = string.Empty;
	private string bombEnergy = string.Empty;
	private string rainbowEnergy = string.Empty;
	private string combEnergy = string.Empty;
	private string MatchProbForEdgeBlocks = string.Empty;
	private bool MatchProbForEdgeBlocksRandom;
	private bool onFireOne;
	private bool onFireTwo;
	private string totalMatchForOnFire = "0";

	private bool fromTop;
	/// <summary>
	/// 65 spawn slots. CandyWindow starts at index 1, so slot 0 is never drawn. The counter field
	/// appears only for 1, 12 to 25, 52 and 54 to 64.
	/// </summary>
	private List<bool> top = new List<bool> (new bool[65]);
	private List<string> topCount = Repeat (string.Empty, 65);
	private List<string> topInterval = Repeat (string.Empty, 65);
	private List<string> topCounter = Repeat (string.Empty, 65);
	private string surprisePowerCount = string.Empty;
	private string colorBlastCount = string.Empty;
	/// <summary>
	/// Six power toggles paired with powerProb; CandyWindow labels them from a six-entry name
	/// array, so all three lengths must match.
	/// </summary>
	private List<bool> powerList = new List<bool> (new bool[6]);
	private List<string> powerProb = Repeat (string.Empty, 6);

	private bool MovingObjFromTop;
	private bool MovingObjFromBottom;
	/// <summary>
	/// Top and bottom moving-object settings mirror each other: seven slots each for toggle, count,
	/// interval and added moves.
	/// </summary>
	private List<bool> topMovingObj = new List<bool> (new bool[7]);
	private List<string> topMovingObjCount = Repeat (string.Empty, 7);
	private List<string> topMovingObjInterval = Repeat (string.Empty, 7);
	private List<string> topMovingObjAddMove = Repeat (string.Empty, 7);
	private List<bool> bottomMovingObj = new List<bool> (new bool[7]);
	private List<string> bottomMovingObjCount = Repeat (string.Empty, 7);
	private List<string> bottomMovingObjInterval = Repeat (string.Empty, 7);
	private List<string> bottomMovingObjAddMove = Repeat (string.Empty, 7);
	private string movingObjTopExitCol = string.Empty;
	private string movingObjBottomExitCol = string.Empty;
	private string movingObjTopEntryCol = string.Empty;
	private string movingObjBottomEntryCol = string.Empty;
	private bool onBoardReverse;
	private string onBoardReverseIds = string.Empty;

	/// <summary>
	/// Seven candy id slots for each mold size.
	/// </summary>
	private List<string> mold3CandyId = Repeat (string.Empty, 7);
	private List<string> mold4CandyId = Repeat (string.Empty, 7);
	private List<string> mold5CandyId = Repeat (string.Empty, 7);
	private List<string> mold6CandyId = Repeat (string.Empty, 7);

	private bool princess;
	/// <summary>
	/// Matches the 15 slots of the person coordinate, shape and flip lists below, whose coordinates
	/// start at "-1".
	/// </summary>
	private int totalAvailablePrincess = 15;
	private List<string> princessX = Repeat ("-1", 15);
	private List<string> princessY = Repeat ("-1", 15);
	private List<string> princessRow = Repeat ("-1", 15);
	private List<string> princessCol = Repeat ("-1", 15);
	private List<bool> customDesign = new List<bool> (new bool[15]);
	private List<bool> flipShape = new List<bool> (new bool[15]);
	private bool fillPrincess;
	private bool isPrincessObj = true;
	private bool doubleLayerPrincess;
	private List<List<int>> princessBlockRowList = new List<List<int>> ();
	private List<List<int>> princessBlockColList = new List<List<int>> ();
	private int currentDisplayBirdWindow = 1;
	private int birdLastWindow = 1;
	private Vector2 birdSCrollPosition;
	private Vector2 BirdSelectionWindow;
	private bool gridGenerated;
	private int y = 40;
	private int xPos;

	/// <summary>
	/// Stick settings start empty, unlike the fixed-slot lists above, so any index must be checked
	/// against the current count.
	/// </summary>
	private List<string> stickBlock1RowId = new List<string> ();
	private List<string> stickBlock1ColId = new List<string> ();
	private List<string> stickBlock2RowId = new List<string> ();
	private List<string> stickBlock2ColId = new List<string> ();
	private List<bool> isStickBreakable = new List<bool> ();
	private List<string> stickBreakCount = new List<string> ();
	private bool breakH;
	private bool breakV;
	private bool NonbreakH;
	private bool NonbreakV;
	private int breakCountForStick = 1;
	private int currentDisplayBoardStick = 1;
	private int stickLastWindow = 1;
	private bool stickWindowGenerated;

	private List<List<string>> Goalpath = new List<List<string>> ();
	private bool MultiGoalEnable;
	private int CurrentDisplayBoardGoalPath = 1;
	private int GoalPathlastWinbdow = 1;
	private bool goalpathgridGenerated;

	private bool ks;
	private bool ds;
	private bool dorrotec;
	private bool res;
	private bool obtavan;
	private bool brirator;
	private bool lormedor;
	private bool hr;
	private bool pr;
	private bool o;

	/// <summary>
	/// Returns a new list of count copies of value; a count of 0 gives an empty list. It is static
	/// because C# field initializers cannot call instance members.
	/// </summary>
	private static List<string> Repeat (string value, int count)
	{
		List<string> list = new List<string> ();
		for (int i = 0; i < count; i++) {
			list.Add (value);
		}
		return list;
	}

	/// <summary>
	/// Both a touch-down and a secondary mouse press go to the same OnTouchDownEvent handler.
	/// </summary>
	void OnEnable ()
	{
		IT_Gesture.onTouchDownE += OnTouchDownEvent;
		IT_Gesture.onMouse1DownE += OnTouchDownEvent;
		IT_Gesture.onDraggingE += OnDraggingEvent;
	}

	/// <summary>
	/// Removes exactly the handlers added in OnEnable, so a disabled or destroyed editor is no
	/// longer called and re-enabling does not add duplicates.
	/// </summary>
	void OnDisable ()
	{
		IT_Gesture.onTouchDownE -= OnTouchDownEvent;
		IT_Gesture.onMouse1DownE -= OnTouchDownEvent;
		IT_Gesture.onDraggingE -= OnDraggingEvent;
	}

	/// <summary>
	/// PlayerPrefs.GetString returns the given empty default when the key was never saved.
	/// </summary>
	void Start ()
	{
		// the code remembered by "Remember Me!" fills the unlock field
		EntertedunlockCode = PlayerPrefs.GetString ("Password", string.Empty);
	}
}
