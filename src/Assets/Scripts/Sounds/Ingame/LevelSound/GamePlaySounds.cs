/// <summary>
/// Holds the gameplay audio clips as public fields that are filled in the Unity Inspector, and
/// exposes one live component through the static instance field so other scripts can reach the
/// clips without searching the scene. The class plays no sound itself. It only stores clips, which
/// section comments group into powers, fairy, coin, honeycomb, walnut, pop-up, win and background
/// sets. Awake keeps the first component that wakes as instance and destroys the GameObject of any
/// later copy, so only one is registered at a time.
/// </summary>
public class GamePlaySounds : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Set only in Awake, so it stays null until the first GamePlaySounds wakes. Another script
    /// that reads it in its own Awake may find null, depending on script execution order. Start
    /// methods of objects loaded with the scene run after all their Awakes, so reads from Start
    /// onward see it set. The field is static and outlives its object, but Unity's overloaded
    /// equality makes a destroyed instance compare equal to null.
    /// </summary>
    public static GamePlaySounds instance;
    /// <summary>
    /// Every public AudioClip field is serialized, so its value comes from the Inspector or prefab
    /// and not from this class. Any slot left unassigned holds null, and code that plays it gets no
    /// sound or must check for null first.
    /// </summary>
    public UnityEngine.AudioClip StripePowerGenerateClip;
    public UnityEngine.AudioClip StripePowerGenerateClipRainbow;
    public UnityEngine.AudioClip WrapperPowerGenerateClip;
    public UnityEngine.AudioClip ChocolatePowerGenerateClip;
    public UnityEngine.AudioClip RainbowMakePower;

    public UnityEngine.AudioClip RainbowTapSound;
    public UnityEngine.AudioClip RainbowPowerCombSound;
    public UnityEngine.AudioClip WrapBlastClip;
    public UnityEngine.AudioClip bombplusbomb3Clip;
    public UnityEngine.AudioClip bombplusbomb5Clip;
    public UnityEngine.AudioClip MatchClip;
    public UnityEngine.AudioClip TwoStarDrag;
    public UnityEngine.AudioClip StarNormalDrag;
    public UnityEngine.AudioClip WhooshTwoStarDrag;
    public UnityEngine.AudioClip DoubleBlast;
    public UnityEngine.AudioClip PopcornBlast;
    public UnityEngine.AudioClip PopcornChocolatedrops;
    public UnityEngine.AudioClip SurprisePowerBoxOpen;
    public UnityEngine.AudioClip MultiColorStickBreak;
    public UnityEngine.AudioClip RainbowTrailEffect;
    public UnityEngine.AudioClip CageBreak;
    public UnityEngine.AudioClip MatchClipFiveRemain;
    public UnityEngine.AudioClip StripeBlastClip5;
    public UnityEngine.AudioClip ShuffleClip;
    public UnityEngine.AudioClip collectPunch1;
    public UnityEngine.AudioClip collectableJellyObject;
    public UnityEngine.AudioClip CandyHintSound;
    /// <summary>
    /// A list rather than single fields, so the number of candy-count clips is chosen in the
    /// Inspector. It may be empty, so any caller that indexes it must keep the index below Count.
    /// </summary>
    public System.Collections.Generic.List<UnityEngine.AudioClip> CandyCountSounds;


    public UnityEngine.AudioClip BirdCollect;
    public UnityEngine.AudioClip BirdGoingUp;
    public UnityEngine.AudioClip BirdPlasticBoxBreak;
    public UnityEngine.AudioClip BirdHappyVoice1;
    public UnityEngine.AudioClip BirdHappyVoice2;
    public UnityEngine.AudioClip BirdHappyVoice3;

    public UnityEngine.AudioClip FruitSkewerDip;
    public UnityEngine.AudioClip NewChocolateStickTrailEffect;

	//fairy

	public UnityEngine.AudioClip FairyCollectMoves;
	public UnityEngine.AudioClip FairyThrowMoves;
	public UnityEngine.AudioClip FairyEntry;
	public UnityEngine.AudioClip FairyThrowButterFlySound;
	public UnityEngine.AudioClip Fairy4810HappySound;
	public UnityEngine.AudioClip FairyLevelFailed;
	public UnityEngine.AudioClip FairyFlyRound;
	public UnityEngine.AudioClip FairySweetSound;
	public UnityEngine.AudioClip FairyGoingToUp;
	public UnityEngine.AudioClip FairyLaughSound;
    //coin
    public UnityEngine.AudioClip CoinGoToGumMachine;
    public UnityEngine.AudioClip CoinJumpNRotation;
    public UnityEngine.AudioClip GumBallCollectUp;
    public UnityEngine.AudioClip GumBallMachinBlast;
	//honeycomb

	public UnityEngine.AudioClip honeyCombBlastSound;
	public UnityEngine.AudioClip LidOpenSound;
    /// <summary>
    /// The five honeycomb collect clips are separate fields, not a collection. Code that picks
    /// among them by number has to map each number to its field by name.
    /// </summary>
    public UnityEngine.AudioClip honeyCombCandyCollect1;
    public UnityEngine.AudioClip honeyCombCandyCollect2;
    public UnityEngine.AudioClip honeyCombCandyCollect3;
    public UnityEngine.AudioClip honeyCombCandyCollect4;
    public UnityEngine.AudioClip honeyCombCandyCollect5;


	//wallnut
	public UnityEngine.AudioClip wallnutBreakFull;
	public UnityEngine.AudioClip wallnutBreakHalf;

    
    //popUp
    public UnityEngine.AudioClip starApear;
    public UnityEngine.AudioClip checkedd;
    public UnityEngine.AudioClip wireCandyBreak;
    public UnityEngine.AudioClip congoPopUpIn;
    public UnityEngine.AudioClip congoPopUpOut;
    public UnityEngine.AudioClip CongoDisplayTime;
    public UnityEngine.AudioClip objPopUpGoDown;
    //power

    public UnityEngine.AudioClip swapPower;
    public UnityEngine.AudioClip scoopPower;

    //winSound
    public UnityEngine.AudioClip sweetSound;
    public UnityEngine.AudioClip yummySound;
    public UnityEngine.AudioClip deliciousSound;
    public UnityEngine.AudioClip textSplashSound;
    public UnityEngine.AudioClip crowdCheerSound;

    public UnityEngine.AudioClip waveOnLevelCompSound;

    //bg

    public UnityEngine.AudioClip GameplayBgSound;
    /// <summary>
    /// The two power background clips are separate fields, so switching between them means naming
    /// each field. No list is indexed here.
    /// </summary>
    public UnityEngine.AudioClip powerBgSound1;
    public UnityEngine.AudioClip powerBgSound2;
    public UnityEngine.AudioClip BossBgSound;
    public UnityEngine.AudioClip oneLayerSound;
    public UnityEngine.AudioClip TwoLayerSound;
    public UnityEngine.AudioClip threeLayerSound;
    public UnityEngine.AudioClip JellyLayerSound;
    public UnityEngine.AudioClip JellyLayer2Sound;
    public UnityEngine.AudioClip Cookieman1Sound;
    public UnityEngine.AudioClip Cookieman2Sound;
    /// <summary>
    /// Like CandyCountSounds, the array length is set in the Inspector. A zero-length array is a
    /// valid serialized state, so picking an element needs a length check.
    /// </summary>
    public UnityEngine.AudioClip[] CatSounds;
    public UnityEngine.AudioClip Boss1_2LevelFail;
    public UnityEngine.AudioClip Boss3LevelFail;
    public UnityEngine.AudioClip BossFallDown;
    public UnityEngine.AudioClip BossHandShaking;
    /// <summary>
    /// Six separate hit clips. Choosing one at random means mapping numbers 1 to 6 onto these
    /// fields by hand, because they cannot be indexed.
    /// </summary>
    public UnityEngine.AudioClip ObjectHitToObject1;
    public UnityEngine.AudioClip ObjectHitToObject2;
    public UnityEngine.AudioClip ObjectHitToObject3;
    public UnityEngine.AudioClip ObjectHitToObject4;
    public UnityEngine.AudioClip ObjectHitToObject5;
    public UnityEngine.AudioClip ObjectHitToObject6;
    public UnityEngine.AudioClip CrystalBallBlast;
    public UnityEngine.AudioClip BossMakePower;
    public UnityEngine.AudioClip ThrowDownSide;
    public UnityEngine.AudioClip ThrowUpSide;
    public UnityEngine.AudioClip OderPerrot;
    public UnityEngine.AudioClip PerrotEntry;
    public UnityEngine.AudioClip PerrotVoice;
    public UnityEngine.AudioClip PerrotWingsVoice;
    public UnityEngine.AudioClip BossEyeMovement;
    public UnityEngine.AudioClip ShipEntry;
    public UnityEngine.AudioClip ShipFanVoice;
    public UnityEngine.AudioClip ShipVoiceLoop;
    public UnityEngine.AudioClip BossJumpOnCloud;
    public UnityEngine.AudioClip Boss1_2Laugh;
    public UnityEngine.AudioClip Boss3Laugh;
    public UnityEngine.AudioClip BossDizzinessPose;
    public UnityEngine.AudioClip Boss1_2AfterThrowLaugh;
    public UnityEngine.AudioClip BossMouth;
    public UnityEngine.AudioClip LicoriceFallDown;
    public UnityEngine.AudioClip WoodenTop;
    public UnityEngine.AudioClip WoodenBreak;
    public UnityEngine.AudioClip LicoriceGrothSound;
    /// <summary>
    /// Three rock candy break clips kept as separate fields, in the same numbered pattern as the
    /// hit and honeycomb clips.
    /// </summary>
    public UnityEngine.AudioClip RockCandyBreak1;
    public UnityEngine.AudioClip RockCandyBreak2;
    public UnityEngine.AudioClip RockCandyBreak3;
    public UnityEngine.AudioClip ThreeMoveIncreaseSound;
    public UnityEngine.AudioClip RabbitEntry;
    public UnityEngine.AudioClip Rabbit4810Sound;
    public UnityEngine.AudioClip RabbitAfraid5moveLeft;
    public UnityEngine.AudioClip BlowingWhistle;
    public UnityEngine.AudioClip Exitedjump;
    public UnityEngine.AudioClip HappyJumpLegsClapping;
    public UnityEngine.AudioClip JellyTimeLegClaping;
    public UnityEngine.AudioClip JellyTimeHappyJump;
    public UnityEngine.AudioClip RabbitSad;
    public UnityEngine.AudioClip PointingMouth;
    public UnityEngine.AudioClip RabbitSwellowSound;
    public UnityEngine.AudioClip RabbitEatingSound;
    public UnityEngine.AudioClip RabbitMouthOpen;
    public UnityEngine.AudioClip RabbitSay;
    public UnityEngine.AudioClip RabbitScareSound;
    public UnityEngine.AudioClip CatScareSound;
    public UnityEngine.AudioClip ChewingGumBall;
    public UnityEngine.AudioClip RabbitEarFanSound;
    public UnityEngine.AudioClip BlowingAirUp;
    public UnityEngine.AudioClip CatEatingSound;
    public UnityEngine.AudioClip CatHappyVoice;
    public UnityEngine.AudioClip FishThrowUpSide;
    public UnityEngine.AudioClip FishUp;
    public UnityEngine.AudioClip CatMouthOpenBeforeEat;
    public UnityEngine.AudioClip CatSwellowSound;
    public UnityEngine.AudioClip CatWalkOnPath;
    public UnityEngine.AudioClip CatWalkOnPathFull;
    public UnityEngine.AudioClip JellyTimeEyeBlink;
    public UnityEngine.AudioClip CatLevelFailSound;
    public UnityEngine.AudioClip CatPointingMouthForFeed;
    public UnityEngine.AudioClip CatYawing;
     public UnityEngine.AudioClip FishJumpOnPlate;
     public UnityEngine.AudioClip CatHintSound;
    //NewBoardActivity

    public UnityEngine.AudioClip OnFireSparkBoss;
    public UnityEngine.AudioClip BossShockedSound;
    public UnityEngine.AudioClip BarButtonFullVoice;
    public UnityEngine.AudioClip ProgressBarShortTime;
    public UnityEngine.AudioClip OnBoardMakePower;
    public UnityEngine.AudioClip OnFirePower;
    public UnityEngine.AudioClip OnFireSparkFairy;
    public UnityEngine.AudioClip SparkLoop;
    public UnityEngine.AudioClip LevelstartCandyAnimation;
    public UnityEngine.AudioClip CageFallOnFairy;
    public UnityEngine.AudioClip FairyAfraidInCage;
    public UnityEngine.AudioClip CageBlast;
    public UnityEngine.AudioClip CageStickWhooshSound;
    public UnityEngine.AudioClip PortalStart;
    public UnityEngine.AudioClip PortalLoop;
    public UnityEngine.AudioClip PortalEnd;
    public UnityEngine.AudioClip BossEntryTada;
    public UnityEngine.AudioClip CageStickGenerateSound;
    public UnityEngine.AudioClip BossShocking;

    public UnityEngine.AudioClip MoldjellyGoingToupside;
    public UnityEngine.AudioClip MoldJellyRelease;
    public UnityEngine.AudioClip MoldLastJellyCollect;
 	public UnityEngine.AudioClip PowerPlacingSound_Boost;

    /// <summary>
    /// Runs once per component when its object becomes active. This makes the first one to wake the
    /// shared instance, before any Start method of objects loaded with it.
    /// </summary>
    void Awake()
    {
        // Unity's overloaded equality applies because instance is a UnityEngine.Object type. If
        // the earlier holder was destroyed, for example with its scene, this test passes and the
        // new component takes over.
        if (instance == null)
        {
            // Registers this component. It stays registered until its object is destroyed, and
            // nothing here clears the field.
            instance = this;
        }
        else
        {
            // Destroys the duplicate's entire GameObject, not just this component, so any other
            // components on that object go with it. Unity finishes the destruction after the
            // current frame's update, and instance keeps pointing at the first component
            // throughout.
            Destroy(gameObject);
        }
    }
}
