using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DigitalRuby.ThunderAndLightning;

public partial class GamePlay : MonoBehaviour
{
	/// <summary>
	/// Static, so one reference is shared by every GamePlay object and outlives the scene that set
	/// it. Unity's overloaded null check reports a destroyed referent as null, so callers after a
	/// scene change should test it before use.
	/// </summary>
	public static GamePlay instance;
	/// <summary>
	/// Public and not hidden, so Unity serializes it and shows it in the Inspector. A value set
	/// there replaces the default zero when the component loads.
	/// </summary>
	public int Departure;	//starting point of level
	/// <summary>
	/// Private and not marked SerializeField, so Unity never saves it and it always starts at zero.
	/// </summary>
	int Boarding;	//ending point of level
	public bool BottomGenerateCandy;
	int onFireCounter;	//onFire and Bomb
	int starSet;
	public int starsInLevel;
	bool finishMoveCalled;
	bool checkAgainAfterMove;
	bool keepOn;
	bool ping;
	bool shownBlackBg;
	bool splashDone;
	bool shuffling;
	bool powerGenerated;
	bool webBlastLowDone;
	bool webBlastHighDone;
	bool wallnutBreakFullDone;
	bool wallnutBreakHalfDone;
	bool haveMatch;
	public bool helpLevel;
	/// <summary>
	/// HideInInspector only hides the field in the Inspector. Unity still serializes public fields,
	/// so a value saved in a scene or prefab can override the default false here and on every other
	/// hidden public field.
	/// </summary>
	[HideInInspector]
	public bool fillPrincess;
	[HideInInspector]
	public bool gameComplete;	//flag to chevk game is complete or not
	[HideInInspector]
	public bool noMatchCase;
	[HideInInspector]
	public bool gameOver;	//flag set to true when level lose
	[HideInInspector]
	public bool sugerCrushComplete;//flag true when SC cmomplete it's work
	[HideInInspector]
	public bool askedOnce;
	[HideInInspector]
	public bool swapPowerUsedInLevel;


	/// <summary>
	/// Every counter in this block is private and not serialized, so it starts at zero on a new
	/// component. A component reused for another level keeps whatever the last level left unless
	/// something resets it.
	/// </summary>
	int candy1Counter,candy2Counter, candy3Counter,candy4Counter,candy5Counter,candy6Counter,candy7Counter;	//counters for types of candy
	int stripeStripe, stripeWrap, stripeChoc, wrapWrap, wrapChoc, chocChoc;	//counters for combination of type of candy to break
	int stripeCounter, wrapCounter, chocolateCounter;	//counters for powerup candies to break
	int surprisePowerCandyCounter;	//counter for surprise power to break
	int ObjectBreakCounter,colorBlastCounter,colorDiamondCounter, objBCounter,objACounter;	//counters for wooden pieces to break
	int coneCounter;	//cone breaking counter
	int sixLayerCounter, collectibleCounter;	//mice and balloon breaking counter
	int jamCounter;	//Jam destroy counter
	int boss1Counter,boss2Counter,boss3Counter,boss4Counter,boss5Counter,boss6Counter, boss7Counter;	//counters to break boss
	int goalCounter, strawberryCounter, parachuteCounter, moldCounter,movingObjectCounter, bossBoxCounter;	//counters
	/// <summary>
	/// These display values are separate ints from the counters above. A displayed count and its
	/// counter can differ, and each must be updated on its own.
	/// </summary>
	int candy1Display, candy2Display, candy3Display, candy4Display, candy5Display, candy6Display, candy7Display;	//variables to display count to break type of candy
	int boss1Display, boss2Display, boss3Display, boss4Display, boss5Display, boss6Display, boss7Display;	//variables to display count to break type of boss
	int newCandyCounter;	//variable to check totoal count of breaking candy to generate new candies
	[HideInInspector]
	public int helpMatch3Stage;	//variable to check, at which match to tell or not to tell help for 3 match
	[HideInInspector]
	public int helpMatchJellyStage;	//variable to check, at which match to tell or not to tell help for Jelly matching
	[HideInInspector]
	public int helpMatchPowerCombStage;	//variable to check, at which match to tell or not to tell help for power comb matching
	[HideInInspector]
	public int helpMatchCatPathStage;	//variable to check, at which match to tell or not to tell help for Cat Path matching
	[HideInInspector]
	public int helpMatchRokCandyStage;	//variable to check, at which match to tell or not to tell help for Rock Candy matching
	[HideInInspector]
	public int helpMatchTwoRokCandyStage;	//variable to check, at which match to tell or not to tell help for Two Rock Candy matching
	[HideInInspector]
	public int helpMatchBoxCoinStage;	//variable to check, at which match to tell or not to tell help for Box Cointy
	[HideInInspector]
	public int helpMatchHonyCombStage;	//variable to check, at which match to tell or not to tell help for Honey comb second layer game play

	int matches;	//matches to show
	int wrapBlast;
	int hitCount;
	[HideInInspector]
	public int totalJelly; 	//for jelly
	[HideInInspector]
	public int totalJam; 	//for jam
	[HideInInspector]
	public int totalStone; 	//for stone
	[HideInInspector]
	public int totalPrincess; 	//for princess
	[HideInInspector]
	public int totalIng;	//for ing
	[HideInInspector]
	public int jellyCounter;	//jelly breaking counter
	[HideInInspector]
	public int stoneCounter;	//stone breaking counter
	[HideInInspector]
	public int princessCounter;	//princess breaking counter
	[HideInInspector]
	public int ingCounter;	//ing breaking counter

	[HideInInspector]
	public int TotalColumnCount;	//no. of columns in board
	[HideInInspector]
	public int TotalRowCount;	//no. of row in board
	[HideInInspector]
	public int levelScore;	//contains total score during level
	[HideInInspector]
	public int helpSurprisePowerStage;	//variable to check, at which match to tell or not to tell help for surprise power matching
	[HideInInspector]
	public int helpMatchRabbitStage;	//variable to check, at which match to tell or not to tell help for rabbit matching
	[HideInInspector]
	public int helpMatchNewGiftStage;	//variable to check, at which match to tell or not to tell help for new gift matching
	[HideInInspector]
	public int helpMatchOnfireStage;	//variable to check, at which match to tell or not to tell help for onf ire matching
	[HideInInspector]
	public int helpMatchBossStage; //variable to check, at which match to tell or not to tell help for boss matching
	[HideInInspector]
	public int helpMatchBoss2Stage; //variable to check, at which match to tell or not to tell help for boss2 matching
	[HideInInspector]
	public int helpMatchBoss3Stage; //variable to check, at which match to tell or not to tell help for boss3 matching
	[HideInInspector]
	public int helpMatchBoss3_2Stage; //variable to check, at which match to tell or not to tell help for boss3 matching
	[HideInInspector]
	public int helpMatchBirdStage;	//variable to check, at which match to tell or not to tell help for  bird matching
	[HideInInspector]
	public int RescueUseCountInLevel; //keeps the account for the counter obtained from boss level
	[HideInInspector]
	public int helpMatchWrapperStage;	//variable to check, at which match to tell or not to tell help for wrapper matching
	[HideInInspector]
	public int helpMatch8Stage;	//variable to check, at which match to tell or not to tell help for 8 color mode matching
	[HideInInspector]
	public int helpMatchFairyModeStage;	//variable to check, at which match to tell or not to tell help for fairy mode matching
	[HideInInspector]
	public int helpMatchJamStage;	//variable to check, at which match to tell or not to tell help for jam matching
	[HideInInspector]
	public int helpMatchMoldStage;	//variable to check, at which match to tell or not to tell help for mold matching
	[HideInInspector]
	public int helpGummyRabbitStage;	//variable to check, at which match to tell or not to tell help for gummy rabbit matching
	[HideInInspector]
	public int helpMatch5Stage;	//variable to check, at which match to tell or not to tell help for 5 candy matching
	[HideInInspector]
	public int totalBoss;	//variable to check total boss count
	[HideInInspector]
	public int bossAttackInterval;	//interval after which boss attack
	[HideInInspector]
	public int bossHealthCount;	//boss health count
	[HideInInspector]
	public int bossNo;	//variable to check current boss 
	[HideInInspector]
	public int helpSwapPowerStage; //variable to check, at which match to tell or not to tell help for swap power in  mold level

	/// <summary>
	/// This and the float delays below start at 0, so a delay that is never set means no wait at
	/// all.
	/// </summary>
	float delayForMixer;	//used to add  delay in animation
	Transform ObjectiveRootContainer;	//take refernce of objective root container
	[HideInInspector]
	public bool ReachGoalEnabled;	//boolean flag need to be true for reach goal mode
	[HideInInspector]
	public bool MultiGoalEnable;	//boolean flag need to be true for multi goal mode
	[HideInInspector]
	public bool MultiIngredientEnable;	//boolean flag need to be true for Multi Ingredient mode
	/// <summary>
	/// Public, not hidden and with no initializer, so it stays null unless it is wired in the
	/// Inspector or set from code.
	/// </summary>
	public GameObject healthBar;	//take refrenace for the Boss health bar and it's reffered as yummy health bar
	[HideInInspector]
	public bool ShowTournamentParticle;
	[HideInInspector]
	public int TournamentBlastCounter;

	//this are used to display different type of objectives in level
	[HideInInspector]
	public Text LevelScoreTxt;
	Text ingTxt;
	Text princessTxt;
	Text jellyTxt;
	Text stoneTxt;
	Text candy1Txt;
	Text candy2Txt;
	Text candy3Txt;
	Text candy4Txt;
	Text candy5Txt;
	Text candy6Txt;
	Text candy7Txt;
	Text objBreakTxt;
	Text colBlastTxt;
	Text sixLayerTxt;
	Text collectibleTxt;
	Text jamTxt;
	Text boss1Txt;
	Text boss2Txt;
	Text boss3Txt;
	Text boss4Txt;
	Text boss5Txt;
	Text boss6Txt;
	Text boss7Txt;
	Text goalTxt;
	Text strawberryTxt;
	Text parachuteTxt;
	Text moldTxt;
	Text movingObjectTxt;
	Text bossBoxTxt;

	/// <summary>
	/// These four fields are serialized and visible in the Inspector, so values saved with the
	/// scene load in place of zero.
	/// </summary>
	public int CurrentAddedSpaceRow;	// keeps the value of the current space newly added
	public int CurrentAddedSpaceColumn;// keeps the value of the current space newly added
	public int CurrentAddedMaximumSpaceRow;// keeps the value of the maximum space we can add(generally acc to odd number)
	public int CurrentAddedMaximumSpaceColumn;// keeps the value of the maximum space we can add(generally acc to odd number)
	public bool CatPathLeftRight;
	bool changeBoardFlagCall;
	GameObject cat_path;
	public bool onfirechangesboardFlag;// variable used for some dealy in the normal mathces and new match to move
	bool shouldCallBoostPowers;
	bool BoostPowersCallFirstTime;
	bool bossShakePositionFlag;
	bool reduceMoleHealthBoolFlag;
	int BirdCount;
	int ActualBoardRow;
	int LastStatus;
	int LastRowView;
	BlockManager StartBlockGhost;
	/// <summary>
	/// Like healthBar, this remains null without an Inspector reference or an assignment from code.
	/// </summary>
	public GameObject Ghost;
	int StickBarFill;
	int StickBarFillTemp;
	int c1;
	int c2;
	int a1;
	int a2;
	int a3;
	int big;
	bool fairymodeStartAnimComp;
	bool Popcorndelay;
	bool ObjHighFlag;
	bool bossAttackAvailableMoreThenHalf;
	public int BossDizzinessFlag;
	public int BossStuntsFlag;
	int totalbossAttackBlock;
	int rowmoveValue;
	bool BoardNotMove;
	bool powercombinationFlagGameComplete;
	public bool SugerCrushRunning;
	bool LevelCompleteCalled;
	int remMovesCnt;
	int toatalRemainingMoves;
	bool gengerateByDragPower;
	GameObject onfireElectricB,onfireElectricB1;
	GameObject onfirePowerBlue,onfirePowerBlue1;
	BlockManager PreEdgeBlock;
	bool onfireStartForScore;
	public bool BossThrowCrystlePowerFlag;
	bool bossAttacked;
	public bool bossThrowCrystlePowerTimeSet;
	bool onFireBoostScreenFlag;
	Transform onfirecombined;
	Transform onfirecombined1;
	bool onFireClickFlag;
	/// <summary>
	/// This type comes from the ThunderAndLightning library. Like the other private object
	/// references here, it starts null.
	/// </summary>
	LightningSplineScript lstScriptForLightning;
	bool StrawberryFlag;
	int Bombcount;
	int WireCandyBreak;
	int CageBreakSound;
	public bool isDoneAfterMoveCalled;
	int ParachuteCollectSound;
	int ParachuteCollect1Sound;
	int ParachuteCollect2Sound;
	int catmovesideFlag;
	int OneLayer,TwoLayer,ThreeLayer,WallNutFull,WallNutHalf, WoodenTopCount, WoodenBreakCount;
	public float hitbyuserhealthToDeduct;
	float TotalReducedMoleHealth;
	bool calledDizzines;
	int BombcountAnim;
	int PopCornCount;
	int CollectCandySoundCount;
	int HitCandySoundCount;
	int PopCornChocolateCount;
	bool MoldCollectFlag;
	bool adddealy;
	bool CoinTrailAnim;
	int MultiColorStickBreak;
	int IsRabbitLevel;
	float delay;
	float HoneyCombDelay;
	float CandyCollectDelay;
	/// <summary>
	/// GamePlay is partial, so every other part of the class reads and writes these same fields.
	/// Renaming or retyping one affects all parts.
	/// </summary>
	int currColumnId;
}
