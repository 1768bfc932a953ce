/*
 * Runs the board side of a match-three level. A single shared instance loads the level, links
 * every cell to its neighbours, draws the goal-path arrows and handles the four numbered in-game
 * powers: hammer 1, swap 2, bomb 3 and horizontal stripe 4. The Trigger methods only arm or disarm
 * a power and move its stock up or down. The matching public coroutines read the pointer, raycast
 * the block under it and hand the effect to GamePlay's match, column and afterMove routines.
 * Update watches GamePlay's end flags and runs levelResult once, which saves progress and
 * statistics or opens the fail/rescue flow. The other helpers pool candies, lay out princess
 * footprints, place sticks, compute the board origin, store remaining-objective statistics and
 * tear the board down when it is left.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;


/// <summary>
/// A MonoBehaviour singleton. Awake keeps the first instance and destroys the GameObject of any
/// later copy, so static access through instance always reaches the first board in the scene. All
/// other scripts reach this class through that field.
/// </summary>
public class GameProcess : MonoBehaviour {
	
	
	public static GameProcess instance;

	/// <summary>
	/// Raised at the end of LoadLevel, after GetAdjacentJellys has filled the neighbour links, so
	/// subscribers can rely on those links. The null check covers the case with no subscribers,
	/// where invoking the event would throw.
	/// </summary>
	public static event System.Action	UpdateGoalPath;

	[HideInInspector]
	public bool hammerPower, isPrincessObjective = true, BombPowerOn = false, HorizontalStripeOn=false, swapOnce = false, plusOnePower = false, levelResultCalled = false, isHighScore = false, isRescueUsed = false;
	[HideInInspector]
	public List<int> princessX = new List<int>();
	[HideInInspector]
	public List<int> princessY = new List<int>();
	[HideInInspector]
	public int TotalLevelScore;
	
    [HideInInspector]
    public int isRescueUsedCount = 0;

	[HideInInspector]
	public float boardCamYPos, ObjectMovePosition_X, ObjectMovePosition_Y;

	[HideInInspector]
	public Transform _BlockRoot, _Temp, _CandyRoot, _GarbaseRoot;
	
	[HideInInspector]
	public GameObject gameBoard;

	[HideInInspector]
	public List<int> ColorComb = new List<int>();

    [HideInInspector]
    public List<List<int>> ColorCombButterfly = new List<List<int>>();

    [HideInInspector]
    public List<float>  ColorCombProb = new List<float>();

	[HideInInspector]
	public List<BlockManager>  swapList = new List<BlockManager>();

    [HideInInspector]
    public List<BlockManager>  helpBlockMatchList = new List<BlockManager>();

	[HideInInspector]
	public List<PowerDetails> powerDetails = new List<PowerDetails>();

	
	[HideInInspector]
	public Camera boardCam;

	/// <summary>
	/// The looping selection particles attached to the first swap block. swappingProcess destroys
	/// them when the second block is picked.
	/// </summary>
	GameObject swap_select_loop;
    /// <summary>
    /// The board number that decides which garbage root and list a pooled candy joins. Values of 1
    /// or less use this board's _GarbaseRoot. Higher values use "Board_N/_GarbaseRoot". Setting
    /// boardNo in GenerateGarbaseCandy changes it for all later calls.
    /// </summary>
    public int GarbaseRootNo = 0;

	/// <summary>
	/// True after a paid swap is armed, so a second press refunds it. It becomes false when the
	/// first block is picked, and it is false when the swap is armed from help, which closes the
	/// refund branch in both cases.
	/// </summary>
	bool canRevertSwapPower = true;
	
	/// <summary>
	/// Runs before Start. The early return after Destroy keeps a duplicate from doing anything more
	/// in this call.
	/// </summary>
	void Awake(){
		if(instance == null){
			instance = this;
		}
		else{
			Destroy(gameObject);
			return;
		}
	} 

	// Use this for initialization
	IEnumerator Start () {
		GamePlayUI.instance.ScoreContainer.Find("Star-Bar").gameObject.SetActive(false);
		GamePlayUI.instance.ScoreContainer.Find("Moves-Panel").gameObject.SetActive(false);
		PlayerPrefs.SetInt("Power_1_Status", 0);
		PlayerPrefs.SetInt("Power_2_Status", 0);
		PlayerPrefs.SetInt("Power_3_Status", 0);
		PlayerPrefs.SetInt("Power_4_Status", 0);
		if(UserProfile.CurrentLevel >= 18)
		{
            PlayerPrefs.SetInt("Power_1_Status", 1);
		}
		if(UserProfile.CurrentLevel >= 36)
		{
			PlayerPrefs.SetInt("Power_4_Status", 1);
		}
		if(UserProfile.CurrentLevel >= 29)
		{
			PlayerPrefs.SetInt("Power_3_Status", 1);
		}
		if(UserProfile.CurrentLevel >= 23)
		{
			PlayerPrefs.SetInt("Power_2_Status", 1);
		}
		// The UI is refreshed only after all four status keys are written, so it reads the final
		// values.
		GamePlayUI.instance.setPowerStatus();
		GamePlayUI.instance.setGamePowerTextCount(1);
		GamePlayUI.instance.setGamePowerTextCount(2);
		GamePlayUI.instance.setGamePowerTextCount(3);
		GamePlayUI.instance.setGamePowerTextCount(4);
        boardCam = Camera.main;
        // A short wait scaled by TimeDecreaseFactor. The board lookup below runs only after it.
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.01f);
        Input.multiTouchEnabled = false;
        GamePlay.instance.ObjectBaseScale = 0.72f;
        // The board is found and then hidden. Transform.Find also finds inactive children, so the
        // root lookups below still work while the board is inactive.
        gameBoard = this.transform.Find("Board").gameObject;
        gameBoard.SetActive(false);
        _BlockRoot = gameBoard.transform.Find("_BlockRoot").transform;
        _Temp = gameBoard.transform.Find("_Temp").transform;
        _CandyRoot = gameBoard.transform.Find("_CandyRoot").transform;
        _GarbaseRoot = gameBoard.transform.Find("_GarbaseRoot").transform;
        // Leftover path children are cleared. Destroy takes effect at the end of the frame, so
        // childCount stays fixed during the loop and every child is visited.
        Transform candyPathContainer = gameBoard.transform.Find("candyPathContainer");
        if (candyPathContainer != null) {
            for (int i = 0; i < candyPathContainer.childCount; i++) {
                Destroy(candyPathContainer.GetChild(i).gameObject);
            }
        }
       
		// Started and not awaited, so Start ends here while the level keeps loading.
		StartCoroutine(SetGameProcess());
    }

	/// <summary>
	/// Pauses the game, waits for LoadLevel, then chooses an arrow sprite for each cell of every
	/// goal path on reach-goal levels. goalPathDirection records the step into the current cell: 1
	/// means the next cell was below, 2 right, 3 above, 4 left. A step in the same direction gives
	/// a straight piece ("v" or "h"). A change gives a corner ("u" or "d"), with FlipX for the
	/// mirrored corners. For example, for the path A, B below A, C right of B: A gets "v_start"
	/// with direction 1, B gets "u" with direction 2, and C, the last cell, gets a flipped
	/// "h_start".
	/// </summary>
	IEnumerator SetGameProcess(){
		GamePlayUI.instance.isGamePaused = true;
		yield return StartCoroutine(LoadLevel());

        if (GamePlay.instance.ReachGoalEnabled) {
            int goalPathDirection = 1;

            if (GamePlay.instance.NewGoalPathBlockList != null && GamePlay.instance.NewGoalPathBlockList.Count > 0) {
                foreach (List<BlockManager> path in GamePlay.instance.NewGoalPathBlockList) {
                    for (int i = 0; i < path.Count; i++) {
                        BlockManager thisBlock = path[i];
                        // Each path cell is expected to have a child named "goalpath" with a
                        // tk2dSprite on it. Otherwise GetComponent is called on null.
                        var arrowIndicatorSprite = thisBlock._Block.transform.Find("goalpath");
                        // Cells with a successor choose their sprite from the direction of the
                        // next step. Only the last cell of a path falls to the else branch below.
                        if (path.Count > (i + 1)) {
                            if (thisBlock._DownAdjacentBlock == path[i + 1]) {
                                // On the first cell there is no earlier direction, so it starts
                                // one and uses the start sprite.
                                if (i == 0) {
                                    goalPathDirection = 1;
                                    arrowIndicatorSprite.GetComponent<tk2dSprite>().SetSprite("v_start");
                                } else if (goalPathDirection == 1) {
                                    arrowIndicatorSprite.GetComponent<tk2dSprite>().SetSprite("v");
                                } else if (goalPathDirection == 2) {
                                    goalPathDirection = 1;
                                    arrowIndicatorSprite.GetComponent<tk2dSprite>().SetSprite("d");

                                } else if (goalPathDirection == 4) {
                                    goalPathDirection = 1;
                                    arrowIndicatorSprite.GetComponent<tk2dSprite>().SetSprite("d");
                                    arrowIndicatorSprite.GetComponent<tk2dSprite>().FlipX = true;

                                }

                            } else if (thisBlock._UpAdjacentBlock == path[i + 1]) {
                                if (i == 0) {
                                    goalPathDirection = 3;
                                    arrowIndicatorSprite.GetComponent<tk2dSprite>().SetSprite("v_end");
                                } else if (goalPathDirection == 3) {
                                    arrowIndicatorSprite.GetComponent<tk2dSprite>().SetSprite("v");
                                } else if (goalPathDirection == 1) {
                                    arrowIndicatorSprite.GetComponent<tk2dSprite>().SetSprite("v");
                                } else if (goalPathDirection == 2) {
                                    goalPathDirection = 3;
                                    arrowIndicatorSprite.GetComponent<tk2dSprite>().SetSprite("u");
                                    arrowIndicatorSprite.GetComponent<tk2dSprite>().FlipX = true;
                                } else if (goalPathDirection == 4) {
                                    goalPathDirection = 3;
                                    arrowIndicatorSprite.GetComponent<tk2dSprite>().SetSprite("u");
                                }

                            } else if (thisBlock._LeftAdjacentBlock == path[i + 1]) {
                                if (i == 0) {
                                    goalPathDirection = 4;
                                    arrowIndicatorSprite.GetComponent<tk2dSprite>().SetSprite("h_start");
                                    arrowIndicatorSprite.GetComponent<tk2dSprite>().FlipX = true;
                                } else if (goalPathDirection == 4) {
                                    arrowIndicatorSprite.GetComponent<tk2dSprite>().SetSprite("h");
                                } else if (goalPathDirection == 1) {
                                    goalPathDirection = 4;
                                    arrowIndicatorSprite.GetComponent<tk2dSprite>().SetSprite("u");
                                    arrowIndicatorSprite.GetComponent<tk2dSprite>().FlipX = true;

                                } else if (goalPathDirection == 3) {
                                    goalPathDirection = 4;
                                    arrowIndicatorSprite.GetComponent<tk2dSprite>().SetSprite("d");
                                }

                            } else if (thisBlock._RightAdjacentBlock == path[i + 1]) {
                                if (i == 0) {
                                    goalPathDirection = 2;
                                    arrowIndicatorSprite.GetComponent<tk2dSprite>().SetSprite("h_start");
                                } else if (goalPathDirection == 2) {
                                    arrowIndicatorSprite.GetComponent<tk2dSprite>().SetSprite("h");
                                } else if (goalPathDirection == 1) {
                                    goalPathDirection = 2;
                                    arrowIndicatorSprite.GetComponent<tk2dSprite>().SetSprite("u");
                                } else if (goalPathDirection == 3) {
                                    goalPathDirection = 2;
                                    arrowIndicatorSprite.GetComponent<tk2dSprite>().SetSprite("d");
                                    arrowIndicatorSprite.GetComponent<tk2dSprite>().FlipX = true;
                                }
                            }
                        } else {
                            // The last cell has no next step. Its end sprite comes from the
                            // direction of the step that reached it. Direction 4, and any other
                            // value, ends in the unflipped "h_start".
                            if (goalPathDirection == 1) {
                                arrowIndicatorSprite.GetComponent<tk2dSprite>().SetSprite("v_end");
                            } else if (goalPathDirection == 3) {
                                arrowIndicatorSprite.GetComponent<tk2dSprite>().SetSprite("v_start");
                            } else if (goalPathDirection == 2) {
                                arrowIndicatorSprite.GetComponent<tk2dSprite>().SetSprite("h_start");
                                arrowIndicatorSprite.GetComponent<tk2dSprite>().FlipX = true;
                            } else {
                                arrowIndicatorSprite.GetComponent<tk2dSprite>().SetSprite("h_start");
                            }
                        }
                    }
                }
            }
        }
	}
	

	/// <summary>
	/// Has three outcomes. With stock above zero and no power in use, it arms the hammer and spends
	/// one unit, but only when the game is not paused and no help is on screen; otherwise it does
	/// nothing. With a power in use, it cancels and refunds only when the hammer is the armed power
	/// and input is enabled. With no power in use and no stock, it opens the purchase popup for
	/// power 1. This method reads isPowerInUse but never sets it to true.
	/// </summary>
	public void TriggerHammerPower(){
		if(!GamePlayUI.instance.isPowerInUse && UserProfile.instance.GetPowerCount(1) > 0){
			if(!GamePlayUI.instance.isGamePaused && !GamePlayUI.instance.isHelpOnScreen){
				// Input is blocked for half a second so the tap that pressed the button does not
				// also land on the board.
				Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
				hammerPower = true;
				// The stock is spent when the power is armed, not when it is used. The cancel
				// branch below gives the unit back.
				UserProfile.instance.SetPowerCount(1, UserProfile.instance.GetPowerCount(1) - 1, true);
                GamePlayUI.instance.setGamePowerTextCount(1);
				GamePlay.instance.startTapToGeneratePowerAnim(1);
			}
		}
		else{
			if(GamePlayUI.instance.isPowerInUse){
				if(hammerPower && LannoLin.Controllers.InputController.canInput)
                {
                    // The refund mirrors the spend above: one unit goes back and the counter text
                    // is refreshed.
                    UserProfile.instance.SetPowerCount(1, UserProfile.instance.GetPowerCount(1) + 1, false);
                    GamePlayUI.instance.setGamePowerTextCount(1);
					GamePlay.instance.endTapToGeneratePowerAnim();
					MatchIndicator.instance.StartHint();
					GamePlayUI.instance.isPowerInUse = false;
					hammerPower = false;
					// The power coroutines set PowerMultiplier to 5 when a power is used.
					// Cancelling puts it back to 1.
					GamePlay.instance.PowerMultiplier = 1;

					Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
				}
			}
			else{

				// Reached only when no power is in use and the stock is 0. It marks the free-use
				// flag, logs a purchase event whose name depends on cage mode, and sets the
				// popup's Power_Id so the popup offers this power.
				PlayerPrefs.SetInt("hammerPowerFreeUsed", 1);
				PlayerPrefs.Save();
				if (GamePlayUI.instance != null && GamePlayUI.instance.IsCageMode) {
					Singleton<FlurryController>.Instance.LogFlurryScreen("Cage_Power_Purchase_Hammer", false, true, "Flurry;GoogleAnalytics;Firebase");
				} else {
					Singleton<FlurryController>.Instance.LogFlurryScreen("GamePlay_Power_Purchase_Hammer", false, true, "Flurry;GoogleAnalytics;Firebase");
				}
				// SpawnUIScreen may return null, so the Power_Id assignment is guarded.
				GameObject purchasePopup = Singleton<LannoLin.Controllers.StackManager>.Instance.SpawnUIScreen("PowerPurchase_Gameplay",false, 0.5f, true);
				if(purchasePopup != null)
				{
					purchasePopup.GetComponent<PowerPurchase_Gameplay>().Power_Id = 1;
				}
			}
		}
	}

	/// <summary>
	/// The tutorial version of the hammer. It has no stock check, no spend and no refund. Arming it
	/// moves the help sequence from stage 1 to stage 2.
	/// </summary>
	public void TriggerHammerPowerHelp(){
		if(!GamePlayUI.instance.isPowerInUse){
			if(!GamePlayUI.instance.isGamePaused){
				Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
				hammerPower = true;
				GamePlay.instance.startTapToGeneratePowerAnim(1);
				// Only stage 1 advances. At any other stage the hammer is armed without touching
				// the help sequence.
				if(GamePlay.instance.helpSwapPowerStage==1){
					GamePlay.instance.helpSwapPowerStage = 2;
					GamePlay.instance.transform.GetComponent<HelpSwapPower>().finish1Start2();
				}
			}
		}
		else{
			if(hammerPower && LannoLin.Controllers.InputController.canInput){
				GamePlay.instance.endTapToGeneratePowerAnim();
				MatchIndicator.instance.StartHint();
				GamePlayUI.instance.isPowerInUse = false;
				hammerPower = false;
				GamePlay.instance.PowerMultiplier = 1;

				Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
			}
		}
	}

	/// <summary>
	/// Same three outcomes as TriggerHammerPower, for power 2. The cancel branch also requires
	/// canRevertSwapPower, which swappingProcess clears once the first block is picked, so a
	/// half-done swap cannot be refunded.
	/// </summary>
	public void TriggerSwapPower(){
        if (!GamePlayUI.instance.isPowerInUse && UserProfile.instance.GetPowerCount(2) > 0){
			if(!GamePlayUI.instance.isGamePaused && !GamePlayUI.instance.isHelpOnScreen){
				Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
				swapOnce = true;
				// Allows the refund branch until the first swap block is chosen.
				canRevertSwapPower = true;
				UserProfile.instance.SetPowerCount(2, UserProfile.instance.GetPowerCount(2) - 1, true);
                GamePlayUI.instance.setGamePowerTextCount(2);
				GamePlay.instance.startTapToGeneratePowerAnim(2);
			}
		}else{
			if(GamePlayUI.instance.isPowerInUse){
				if(swapOnce && canRevertSwapPower && LannoLin.Controllers.InputController.canInput){
                    UserProfile.instance.SetPowerCount(2, UserProfile.instance.GetPowerCount(2) + 1, false);
                    GamePlayUI.instance.setGamePowerTextCount(2);
					GamePlay.instance.endTapToGeneratePowerAnim();
					MatchIndicator.instance.StartHint();
					GamePlayUI.instance.isPowerInUse = false;
					swapOnce = false;
					canRevertSwapPower = false;
					GamePlay.instance.PowerMultiplier = 1;

					Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
				}
			}else{
				// Reached only with no power in use and no swap stock, and opens the purchase
				// popup for power 2.
				PlayerPrefs.SetInt("swapPowerFreeUsed", 1);
				PlayerPrefs.Save();
				if (GamePlayUI.instance != null && GamePlayUI.instance.IsCageMode) {
					Singleton<FlurryController>.Instance.LogFlurryScreen("Cage_Power_Purchase_Swap", false, true, "Flurry;GoogleAnalytics;Firebase");
				} else {
					Singleton<FlurryController>.Instance.LogFlurryScreen("GamePlay_Power_Purchase_Swap", false, true, "Flurry;GoogleAnalytics;Firebase");
				}
				GameObject purchasePopup = Singleton<LannoLin.Controllers.StackManager>.Instance.SpawnUIScreen("PowerPurchase_Gameplay",false, 0.5f, true);
				if(purchasePopup != null)
				{
					purchasePopup.GetComponent<PowerPurchase_Gameplay>().Power_Id = 2;
				}
			}
		}
	}

	/// <summary>
	/// The tutorial version of the swap. It spends nothing and sets canRevertSwapPower to false, so
	/// its own cancel branch, which needs that flag true, does not run for a swap armed here.
	/// Unlike the other help triggers, it moves the help stage to 2 whatever the current stage is.
	/// </summary>
	public void TriggerSwapPowerForHelp(){
		if(!GamePlayUI.instance.isPowerInUse){
			if(!GamePlayUI.instance.isGamePaused){
				Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
				swapOnce = true;
				canRevertSwapPower = false;
				GamePlay.instance.startTapToGeneratePowerAnim(2);
				GamePlay.instance.helpSwapPowerStage = 2;
				GamePlay.instance.transform.GetComponent<HelpSwapPower>().finish1Start2();
			}
		}
		else{
			if(swapOnce && canRevertSwapPower && LannoLin.Controllers.InputController.canInput){
				GamePlay.instance.endTapToGeneratePowerAnim();
				MatchIndicator.instance.StartHint();
				GamePlayUI.instance.isPowerInUse = false;
				swapOnce = false;
				canRevertSwapPower = false;
				GamePlay.instance.PowerMultiplier = 1;

				Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
			}
		}
	}

	/// <summary>
	/// Arms the bomb for the tutorial only if some cell holds a candy tagged "0", the same tag
	/// BombBlastPower accepts. The break leaves only the current row's loop; later rows are still
	/// scanned but cannot set canUse back to false.
	/// </summary>
	public void TriggerBombPowerForHelp(){
		bool canUse = false;
		foreach(List<BlockManager> BlockMList in GamePlay.instance._BlockList) {
			foreach(BlockManager Block in BlockMList){
				if(Block._Block != null && Block._Candy != null && Block._Candy.tag == "0"){
					canUse = true;
					break;
				}
			}
		}
		if(canUse && !GamePlayUI.instance.isPowerInUse){
			if(!GamePlayUI.instance.isGamePaused){
				Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
				BombPowerOn = true;
				GamePlay.instance.startTapToGeneratePowerAnim(3);
				// The help stage moves from 1 to 2 only when it is at 1.
				if(GamePlay.instance.helpSwapPowerStage==1){
					GamePlay.instance.helpSwapPowerStage = 2;
					GamePlay.instance.transform.GetComponent<HelpSwapPower>().finish1Start2();
				}
			}
		}
	}
	
	/// <summary>
	/// Same three outcomes as TriggerHammerPower, for power 3. Its analytics events use
	/// vertical-stripe names.
	/// </summary>
	public void TriggerBombPower(){
        if (!GamePlayUI.instance.isPowerInUse && UserProfile.instance.GetPowerCount(3) > 0){
			if(!GamePlayUI.instance.isGamePaused && !GamePlayUI.instance.isHelpOnScreen){
				Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
				BombPowerOn = true;
                UserProfile.instance.SetPowerCount(3, UserProfile.instance.GetPowerCount(3) - 1, true);
                GamePlayUI.instance.setGamePowerTextCount(3);
				GamePlay.instance.startTapToGeneratePowerAnim(3);
			}
		}
		else{
			if(GamePlayUI.instance.isPowerInUse){
				if(BombPowerOn && LannoLin.Controllers.InputController.canInput){
                    UserProfile.instance.SetPowerCount(3, UserProfile.instance.GetPowerCount(3) + 1, false);
                    GamePlayUI.instance.setGamePowerTextCount(3);
					GamePlay.instance.endTapToGeneratePowerAnim();
					MatchIndicator.instance.StartHint();
					GamePlayUI.instance.isPowerInUse = false;
					BombPowerOn = false;
					GamePlay.instance.PowerMultiplier = 1;

					Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
				}
			}else{
				// Reached only with no power in use and no stock for power 3. It opens the
				// purchase popup with Power_Id 3.
				PlayerPrefs.SetInt("BombPowerFreeUsed", 1);
				PlayerPrefs.Save();
				if (GamePlayUI.instance != null && GamePlayUI.instance.IsCageMode) {
					Singleton<FlurryController>.Instance.LogFlurryScreen("Cage_Power_Purchase_Vertical_Stripe", false, true, "Flurry;GoogleAnalytics;Firebase");
				} else {
					Singleton<FlurryController>.Instance.LogFlurryScreen("GamePlay_Power_Purchase_Vertical_Stripe", false, true, "Flurry;GoogleAnalytics;Firebase");
				}
				GameObject purchasePopup = Singleton<LannoLin.Controllers.StackManager>.Instance.SpawnUIScreen("PowerPurchase_Gameplay",false, 0.5f, true);
				if(purchasePopup != null)
				{
					purchasePopup.GetComponent<PowerPurchase_Gameplay>().Power_Id = 3;
				}
			}
		}
	}

	/// <summary>
	/// The tutorial version of power 4. It uses the same board scan for a candy tagged "0" and the
	/// same stage 1 to stage 2 advance as TriggerBombPowerForHelp.
	/// </summary>
	public void TriggerHorizontalStripeForHelp(){
		bool canUse = false;
		foreach(List<BlockManager> BlockMList in GamePlay.instance._BlockList) {
			foreach(BlockManager Block in BlockMList){
				if(Block._Block != null && Block._Candy != null && Block._Candy.tag == "0"){
					canUse = true;
					break;
				}
			}
		}
		if(canUse && !GamePlayUI.instance.isPowerInUse){
			if(!GamePlayUI.instance.isGamePaused){
				Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
				HorizontalStripeOn = true;
				GamePlay.instance.startTapToGeneratePowerAnim(4);
				if(GamePlay.instance.helpSwapPowerStage==1){
					GamePlay.instance.helpSwapPowerStage = 2;
					GamePlay.instance.transform.GetComponent<HelpSwapPower>().finish1Start2();
				}
			}
		}
	}
	
	/// <summary>
	/// Same three outcomes as TriggerHorizontalStripe's siblings, for power 4. The refund and
	/// purchase branches use id 4 and horizontal-stripe event names.
	/// </summary>
	public void TriggerHorizontalStripe(){
        if (!GamePlayUI.instance.isPowerInUse && UserProfile.instance.GetPowerCount(4) > 0){
			if(!GamePlayUI.instance.isGamePaused && !GamePlayUI.instance.isHelpOnScreen){
				Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
				HorizontalStripeOn = true;
                UserProfile.instance.SetPowerCount(4, UserProfile.instance.GetPowerCount(4) - 1, true);
                GamePlayUI.instance.setGamePowerTextCount(4);
				GamePlay.instance.startTapToGeneratePowerAnim(4);
			}
		}
		else{
			if(GamePlayUI.instance.isPowerInUse){
				if(HorizontalStripeOn && LannoLin.Controllers.InputController.canInput){
                    UserProfile.instance.SetPowerCount(4, UserProfile.instance.GetPowerCount(4) + 1, false);
                    GamePlayUI.instance.setGamePowerTextCount(4);
					GamePlay.instance.endTapToGeneratePowerAnim();
					MatchIndicator.instance.StartHint();
					GamePlayUI.instance.isPowerInUse = false;
					HorizontalStripeOn = false;
					GamePlay.instance.PowerMultiplier = 1;

					Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
				}
			}else{
				// Reached only with no power in use and no stock for power 4.
				PlayerPrefs.SetInt("HorizontalStripeFreeUsed", 1);
				PlayerPrefs.Save();
				if (GamePlayUI.instance != null && GamePlayUI.instance.IsCageMode) {
					Singleton<FlurryController>.Instance.LogFlurryScreen("Cage_Power_Purchase_Horizontal_Stripe", false, true, "Flurry;GoogleAnalytics;Firebase");
				} else {
					Singleton<FlurryController>.Instance.LogFlurryScreen("GamePlay_Power_Purchase_Horizontal_Stripe", false, true, "Flurry;GoogleAnalytics;Firebase");
				}
				GameObject purchasePopup = Singleton<LannoLin.Controllers.StackManager>.Instance.SpawnUIScreen("PowerPurchase_Gameplay",false, 0.5f, true);
				if(purchasePopup != null)
				{
					purchasePopup.GetComponent<PowerPurchase_Gameplay>().Power_Id = 4;
				}
			}
		}
	}

	/// <summary>
	/// Reads the current level into GamePlay's board. A zero-length WaitForSeconds still suspends
	/// the coroutine once. Neighbours are then linked, and UpdateGoalPath is raised last, so its
	/// listeners see a complete grid.
	/// </summary>
	IEnumerator LoadLevel(){
		LevelReader.instance.ReadLevel(UserProfile.CurrentLevel);
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0f);
        GetAdjacentJellys();
		if (UpdateGoalPath != null) {
            UpdateGoalPath();
        }
	}
	 
	
	/// <summary>
	/// Handles one tap while the swap power is armed. The ray only hits colliders on layer 8 (mask
	/// 1 &lt;&lt; 8) within 10 units. The first valid tap records the pick, charges the usage
	/// statistics, adds 5000 points and lifts the candy. The second valid tap completes the pair.
	/// Once two blocks are held, GamePlay swaps them and isPowerInUse is cleared two scaled seconds
	/// later. A tap that fails any check leaves the list unchanged.
	/// </summary>
	public IEnumerator swappingProcess(){		
		Ray ray = boardCam.ScreenPointToRay (Input.mousePosition);
		RaycastHit2D rayhit = Physics2D.Raycast (ray.origin, ray.direction, 10f, 1 << 8);
		GameObject BlockObject = rayhit.collider!= null? rayhit.transform.gameObject : null;
		Transform hand1 = null;
		Transform hand2 = null;
		if(BlockObject != null){
			BlockManager Block = GetBlockByIndex (BlockObject);
			// Candy tags that may take part in a swap. The block type must also lie between 42 and
			// 51 inclusive, and a block already in swapList is refused.
			List<int> swapable = new List<int>() {0,1,2,3,4,5,6,7,8,9, 12, 13, 14, 16, 17, 19, 20, 22, 24, 25, 27, 28, 29, 30, 31, 34, 35, 37, 38, 39 };
			// int.Parse throws if the candy's tag is not a number, so every candy reaching here
			// must carry a numeric tag.
			if (Block != null && Block._Candy != null && Block._BlockType > 41 && Block._BlockType < 52 && swapable.Contains(int.Parse(Block._Candy.tag)) &&!swapList.Contains(Block)){
				Vector3 pos = Block._Candy.transform.position;
				pos = Block._Candy.transform.position;
				if(swapList.Count == 0){
					// The first pick closes the refund path and records usage, so from here on the
					// spent unit is kept.
					swapList.Add(Block);
					canRevertSwapPower = false;
					GamePlay.instance.AddScore(5000, default(Vector3), "-1");
					GamePlay.instance.PowerMultiplier = 5;
                    if (UserProfile.instance.levelmode != UserProfile.LevelMode.Cage)
                    {
                        LevelData data = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel);
                        data.InGamePowerUsed += 1;
                        // SwapPower is stored as "stock_used". The part after the first underscore
                        // is read with a fallback of 0, then the field is rewritten with the
                        // current stock and the incremented use count. For example, "3_2" with a
                        // stock now at 2 becomes "2_3".
                        int powerUsed = ExtentionMenthods.TryParseInt(data.SwapPower.Split('_')[1], 0);
                        powerUsed += 1;
                        data.SwapPower = UserProfile.instance.GetPowerCount(2).ToString() + "_" + powerUsed.ToString();
                        UserProfile.instance.UpdateLevelData(data, true, EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);
                    }
                    else
                    {
                        // Cage-mode statistics are keyed by the server date in yyyy-MM-dd form. If
                        // no record exists for that date, nothing is written.
                        CageModeLevelData data = UserProfile.instance.GetCageModeLeveldata(Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"));
                        if (data != null)
                        {
                            data.InGamePowerUsed += 1;
                            int powerUsed = ExtentionMenthods.TryParseInt(data.SwapPower.Split('_')[1], 0);
                            powerUsed += 1;
                            data.SwapPower = UserProfile.instance.GetPowerCount(2).ToString() + "_" + powerUsed.ToString();
                            UserProfile.instance.UpdateCageModeLevelData(data, true);
                        }
                    }
					// GenerateCandy names candies "Candy_" plus their type, so character 6 is the
					// first character of the type. "Candy_3" loads "GamePlay/swapPower_3".
					hand1 = Singleton<LannoLin.Controllers.StackManager>.Instance.SpawnPrefabFromResources ("GamePlay/swapPower_" + Block._Candy.name.Substring (6, 1),true).transform;
					hand1.transform.SetParent(swapList[0]._Block);
					hand1.name = "hand1";
					hand1.transform.position = new Vector3(pos.x, pos.y, -4.5f);
					// The world position is set first and the local z after it. The hand's depth
					// under the block is therefore fixed at -2, whatever the block's own z.
					hand1.transform.localPosition = new Vector3(hand1.transform.localPosition.x, hand1.transform.localPosition.y, -2f);
					swap_select_loop = Singleton<LannoLin.Controllers.StackManager>.Instance.SpawnPrefabFromResources("swap_select_loop_particles", true);
					swap_select_loop.transform.SetParent(swapList[0]._Block);
					swap_select_loop.transform.localPosition = new Vector3(0f, 0f, -2f);
					Transform swap_select = ParticleSpawner.ParticlePool.Spawn("swap_select_particles");
					swap_select.localPosition = new Vector3(Block._Block.position.x, Block._Block.position.y, Block._Block.position.z - 3f);
					// Input is blocked for the length of the lift animation. The wait below is
					// slightly shorter, so the block is still in force when the candy moves.
					Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f * GamePlay.TimeDecreaseFactor);
					yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.4f);
					hand1.transform.position = new Vector3(pos.x, pos.y, -4.5f);
					hand1.transform.localPosition = new Vector3(hand1.transform.localPosition.x, hand1.transform.localPosition.y, -2f);
					Block._Candy.transform.position = new Vector3(pos.x, pos.y, -5.6f);
					Block._Candy.transform.localPosition = new Vector3(Block._Candy.transform.localPosition.x, Block._Candy.transform.localPosition.y, -2.1f);
					// The first block's collider is switched off, so the ray for the second tap
					// cannot hit it again.
					Block._Block.GetComponent<PolygonCollider2D>().enabled = false;
					// At help stage 2 the tutorial is told to show its second hand, pointing at
					// the partner block.
					if(GamePlay.instance.helpSwapPowerStage== 2 ){
						this.transform.GetComponent<HelpSwapPower>().secondHandCall();

					}
					// iTween calls onupdate with the tweened Vector3, which is written to the
					// tk2dSprite scale. The candy grows from 1 to 1.4 over 0.15 scaled seconds.
					iTween.ValueTo(gameObject, iTween.Hash (new object[]{ "from", new Vector3 (1f, 1f, 1f), "to", new Vector3 (1.4f, 1.4f, 1f), "time", 0.15f * GamePlay.TimeDecreaseFactor, "easetype", "linear", "onupdate", (System.Action<object>)((newVal) => {
							Block._Candy.transform.GetComponent<tk2dSprite> ().scale = (Vector3) newVal;
						})}));
					Block._Candy.GetComponent<CandyEffect>().SwapAnimation(true);
					iTween.MoveTo(hand1.gameObject, iTween.Hash(new object[]{"x", pos.x - 0.1f, "y", pos.y - 0.1f, "time", 0.2f*GamePlay.TimeDecreaseFactor}));
				}else if(swapList.Count == 1){
					// The second pick disarms the swap and blocks input until something re-enables
					// it. The pair is launched further down in this call.
					swapList.Add(Block);
					swapOnce = false;
					Singleton<LannoLin.Controllers.InputController>.Instance.DisableInput();
					Transform swap_select = ParticleSpawner.ParticlePool.Spawn("swap_select_particles");
					swap_select.localPosition = new Vector3(Block._Block.position.x, Block._Block.position.y, Block._Block.position.z - 3f);
					yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.4f);
					// The first block's loop particles exist only between the two picks, and are
					// removed here.
					if (swap_select_loop != null) {
						Destroy(swap_select_loop);
					}
					hand2 = Singleton<LannoLin.Controllers.StackManager>.Instance.SpawnPrefabFromResources ("GamePlay/swapPower_" + Block._Candy.name.Substring (6, 1),true).transform;
					hand2.transform.SetParent(swapList[1]._Block);
					hand2.name = "hand2";
					// pos here is the second candy's position, read at the top of this tap, so
					// hand2 sits on the second block.
					hand2.transform.position = new Vector3(pos.x, pos.y, -4.5f);
					hand2.transform.localPosition = new Vector3(hand2.transform.localPosition.x, hand2.transform.localPosition.y, -2f);
					Block._Candy.transform.position = new Vector3(pos.x, pos.y, -5.6f);
					Block._Candy.transform.localPosition = new Vector3(Block._Candy.transform.localPosition.x, Block._Candy.transform.localPosition.y, -2.1f);
					// Finishes help step 1 when the tutorial is at stage 2 and help is showing.
					if(GamePlay.instance.helpSwapPowerStage==2 && Constants.showHelp){
						GamePlay.instance.helpSwapPowerStage = 3;
						this.transform.GetComponent<HelpSwapPower>().finishHelp1();
					}

					iTween.ValueTo(gameObject, iTween.Hash (new object[]{ "from", new Vector3 (1f, 1f, 1f), "to", new Vector3 (1.4f, 1.4f, 1f), "time", 0.15f * GamePlay.TimeDecreaseFactor, "easetype", "linear", "onupdate", (System.Action<object>)((newVal) => {
							Block._Candy.transform.GetComponent<tk2dSprite> ().scale = (Vector3) newVal;
						})}));
					Block._Candy.GetComponent<CandyEffect>().SwapAnimation(true);
					yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.2f);
				}
				// The swap sound plays only once the pair is complete.
				if(swapList.Count == 2){
					GamePlay.instance.StartCoroutine(PlayClip(GamePlaySounds.instance.swapPower, 0f));
				}

			}
		}

		// The two block references are passed to the GamePlay coroutine as arguments before the
		// list is cleared, so clearing swapList does not affect the running swap.
		if(swapList.Count == 2){
			StartCoroutine(GamePlay.instance.ReplaceTheseCandiesBySwapPower(swapList[0], swapList[1]));
			swapList.Clear();
			yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 2f);
			GamePlayUI.instance.isPowerInUse = false;			
		}
	}

	/// <summary>
	/// Handles a tap while the hammer is armed. A block of type 46 with a candy is hit only when
	/// the candy's tag is in destroyInHammer. Any other block qualifies when its type is above 2
	/// and is neither 46 nor 47, so a type 46 block without a candy is refused. On a valid hit it
	/// records usage, plays the animation and sound, clears the target, then runs the match, column
	/// and after-move steps in order. On a miss the hammer stays armed.
	/// </summary>
	public IEnumerator HammerPower(bool withCandy=false){

		Ray ray = boardCam.ScreenPointToRay (Input.mousePosition);
		RaycastHit2D rayhit = Physics2D.Raycast (ray.origin, ray.direction, 10f, 1 << 8);
		GameObject BlockObject = rayhit.collider!= null? rayhit.transform.gameObject : null;

		if(BlockObject != null){
			BlockManager Block = GetBlockByIndex (BlockObject);
			List<int> destroyInHammer = new List<int>() { 0, 1, 2, 3, 4, 8, 20, 37, 38 };
			bool canDestroy = false;

			if (Block != null) {
			if(Block._Candy != null && Block._BlockType == 46){
				if (destroyInHammer.Contains(int.Parse(Block._Candy.tag))) {
					canDestroy = true;
				}
			} else if (Block._BlockType > 2 && Block._BlockType != 46 && Block._BlockType != 47) {
					canDestroy = true;
				}
			}

			if(Block != null && canDestroy){

				// The flag is cleared before the first yield, so a second tap during the animation
				// cannot start another hammer.
				hammerPower = false;
				GamePlay.instance.AddScore(3000, default(Vector3), "-1");
				GamePlay.instance.PowerMultiplier = 5;
                if (UserProfile.instance.levelmode != UserProfile.LevelMode.Cage)
                {
                    LevelData data = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel);
                    data.InGamePowerUsed += 1;
                    // The same "stock_used" update as the swap power, applied to the HammerPower
                    // field and stock 1.
                    int powerUsed = ExtentionMenthods.TryParseInt(data.HammerPower.Split('_')[1], 0);
                    powerUsed += 1;
                    data.HammerPower = UserProfile.instance.GetPowerCount(1).ToString() + "_" + powerUsed.ToString();
                    UserProfile.instance.UpdateLevelData(data, true, EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);
                }
                else
                {
                    CageModeLevelData data = UserProfile.instance.GetCageModeLeveldata(Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"));
                    if (data != null)
                    {
                        data.InGamePowerUsed += 1;
                        int powerUsed = ExtentionMenthods.TryParseInt(data.HammerPower.Split('_')[1], 0);
                        powerUsed += 1;
                        data.HammerPower = UserProfile.instance.GetPowerCount(1).ToString() + "_" + powerUsed.ToString();
                        UserProfile.instance.UpdateCageModeLevelData(data, true);
                    }
                }
				// The animation is placed at the block's x and y with z -5, in front of the board.
				GameObject scoopAnimation = (GameObject) Instantiate(Resources.Load("hammer_animation"));
				scoopAnimation.transform.position = new Vector3(BlockObject.transform.position.x, BlockObject.transform.position.y, -5f);
				if(GamePlay.instance.helpSwapPowerStage==2 && Constants.showHelp){
					GamePlay.instance.helpSwapPowerStage = 3;
					this.transform.GetComponent<HelpSwapPower>().finishHelp1();
				}
				yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
				StartCoroutine(PlayClip(GamePlaySounds.instance.scoopPower, 0f));
				// A hit block stops counting as infected.
				if (Block._BlockType != 2 && GamePlay.instance.InfectedBlocks.Contains (Block)) {
					GamePlay.instance.InfectedBlocks.Remove(Block);
				}
				// A candy cell of type 46 is cleared as a one-block match. Every other type loses
				// one energy level through DowngradeBlockEnergy.
				if (Block._BlockType == 46 && Block._Candy != null) {
                    GamePlay.instance.addToMatchedBlock(new List<BlockManager>() { Block }, false, 0, false);
				} else {
					GamePlay.instance.DowngradeBlockEnergy(Block, false, false, false);
				}

				// Registering the block and its column, each at most once, lets
				// CheckAllAffectedColumns refill that column after the hit.
				if (!GamePlay.instance.affectedBlockTemp.Contains(Block)) {
					GamePlay.instance.affectedBlockTemp.Add(Block);
				}

				if (!GamePlay.instance.affectedColumns.Contains (Block._ColumnID)) {
					GamePlay.instance.affectedColumns.Add (Block._ColumnID);
				}

				// withCandy also queues the block's candy as matched, on top of the hit above.
				if (withCandy) {
					GamePlay.instance.addToMatchedBlock (new List<BlockManager> () { Block }, false);
				}

				GamePlay.instance.endTapToGeneratePowerAnim();
				// The steps are awaited in order: matches are resolved before columns drop, and
				// afterMove runs on the settled board.
				yield return StartCoroutine(GamePlay.instance.UpdateMatchBlocks(0));
				yield return StartCoroutine(GamePlay.instance.CheckAllAffectedColumns(true));
				yield return StartCoroutine(GamePlay.instance.afterMove());
				yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1f);
				// Cleared one scaled second after afterMove, so no new power can start while the
				// board settles.
				GamePlayUI.instance.isPowerInUse = false;
			}
		}
	}

	/// <summary>
	/// Handles a tap while power 3 is armed. It accepts a block of type 42 to 51 holding a candy
	/// tagged "0", scores 7500, and lets GamePlay.OnBombBlastPower apply the effect before the
	/// usual match, column and after-move chain. Unlike the hammer and swap, it writes no usage
	/// statistics here. A tap on any other block leaves the power armed.
	/// </summary>
	public IEnumerator BombBlastPower(){

		Ray ray = boardCam.ScreenPointToRay (Input.mousePosition);
		RaycastHit2D rayhit = Physics2D.Raycast (ray.origin, ray.direction, 10f, 1 << 8);
		GameObject BlockObject = rayhit.collider!= null? rayhit.transform.gameObject : null;
		if(BlockObject != null){
			BlockManager Block = GetBlockByIndex (BlockObject);
			if (Block != null && Block._BlockType > 41 && Block._BlockType < 52 && Block._Candy != null && Block._Candy.tag == "0") {
				// The flag is cleared before the first yield so a second tap cannot trigger the
				// power again.
				BombPowerOn = false;
				GamePlay.instance.AddScore(7500, default(Vector3), "-1");
				GamePlay.instance.endTapToGeneratePowerAnim();
				if(GamePlay.instance.helpSwapPowerStage==2 && Constants.showHelp){
					GamePlay.instance.helpSwapPowerStage = 3;
					this.transform.GetComponent<HelpSwapPower>().finishHelp1();
				}
				yield return StartCoroutine(GamePlay.instance.OnBombBlastPower(Block));
				yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.2f);
				yield return StartCoroutine(GamePlay.instance.UpdateMatchBlocks(0));
				yield return StartCoroutine(GamePlay.instance.CheckAllAffectedColumns(true));
				yield return StartCoroutine(GamePlay.instance.afterMove());
				yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1f);
				GamePlayUI.instance.isPowerInUse = false;
			}
		}
	}

	/// <summary>
	/// Same flow as BombBlastPower, with the same target rule and score, but the effect comes from
	/// GamePlay.OnHorizontalStripePower.
	/// </summary>
	public IEnumerator HorizontalStripePower(){
		Ray ray = boardCam.ScreenPointToRay (Input.mousePosition);
		RaycastHit2D rayhit = Physics2D.Raycast (ray.origin, ray.direction, 10f, 1 << 8);
		GameObject BlockObject = rayhit.collider!= null? rayhit.transform.gameObject : null;
		if(BlockObject != null){
			BlockManager Block = GetBlockByIndex (BlockObject);
			if (Block != null && Block._BlockType > 41 && Block._BlockType < 52 && Block._Candy != null && Block._Candy.tag == "0") {
				// Cleared before the first yield, as in BombBlastPower.
				HorizontalStripeOn = false; 
				GamePlay.instance.AddScore(7500, default(Vector3), "-1");
				GamePlay.instance.endTapToGeneratePowerAnim();
				if(GamePlay.instance.helpSwapPowerStage==2 && Constants.showHelp){
					GamePlay.instance.helpSwapPowerStage = 3;
					this.transform.GetComponent<HelpSwapPower>().finishHelp1();
				}
				yield return StartCoroutine(GamePlay.instance.OnHorizontalStripePower(Block));
				yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.2f);
				yield return StartCoroutine(GamePlay.instance.UpdateMatchBlocks(0));
				yield return StartCoroutine(GamePlay.instance.CheckAllAffectedColumns(true));
				yield return StartCoroutine(GamePlay.instance.afterMove());
				yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1f);
				GamePlayUI.instance.isPowerInUse = false;
			}
		}
	}

	// Update is called once per frame
	void Update () {
		if(GamePlay.instance!=null){
			if(LannoLin.Controllers.InputController.canInput && !this.levelResultCalled){
				if(GamePlay.instance.gameOver && !GamePlay.instance.askedOnce){
					GamePlayUI.instance.isGamePaused = true;
					levelResultCalled = true;
					StartCoroutine(levelResult(0, "update"));
				}
				else if(GamePlay.instance.sugerCrushComplete){
					GamePlayUI.instance.isGamePaused = true;
					levelResultCalled = true;
					StartCoroutine(levelResult(1, "update"));
				}
			}
		}
	}

    /// <summary>
    /// Logs tutorial completion events for levels 2, 5 and 11, plus the per-level completion event
    /// for every level passed in.
    /// </summary>
    void FlurryEntry(int currentLevel) {
        if (currentLevel == 2) {
            Singleton<FlurryController>.Instance.LogFlurryScreen("Complete_Tutorial_1", false, true, "Flurry;GoogleAnalytics;Firebase");
        }else if (currentLevel == 5) {
			Singleton<FlurryController>.Instance.LogFlurryScreen("Complete_Tutorial_2", false, true, "Flurry;GoogleAnalytics;Firebase");
		} else if (currentLevel == 11) {
			Singleton<FlurryController>.Instance.LogFlurryScreen("Complete_Tutorial_3", false, true, "Flurry;GoogleAnalytics;Firebase");
		}
		Singleton<FlurryController>.Instance.LogFlurryScreen("Level_" + currentLevel + "_Complete", true, true, "Flurry;GoogleAnalytics;Firebase");
    }

	/// <summary>
	/// The level-end coroutine. Result 1 outside cage mode is a win: it stores the completion
	/// record, high score, statistics and friend score, then starts the completion animation. Any
	/// other case, including a win in cage mode, takes the else path: input is disabled, and the
	/// game either ends (no moves case) or offers a rescue.
	/// </summary>
	IEnumerator levelResult(int result, string place){
		
        GamePlayUI.instance.DestroyButterflies();
        if (result == 1 && UserProfile.instance.levelmode != UserProfile.LevelMode.Cage)
        {
            GamePlayUI.instance.ClosePausedScreen();
            Singleton<SessionManager>.Instance.UpdateCompletedLevels();

            // A win always records at least one star; 0 becomes 1 and other values stay.
            GamePlay.instance.starsInLevel = GamePlay.instance.starsInLevel == 0 ? 1 : GamePlay.instance.starsInLevel;

            LevelData data = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode));
            // "0" is the fallback when no record exists; otherwise the stored remaining-objective
            // string is copied into the new record.
            string currentRemainingObjID = data != null ? data.RemainingObjectives : "0";
            LevelData newData = new LevelData();
            if (data != null)
            {
                newData = data;
                GamePlayUI.instance.InitialLevelStar = newData.LevelStar;
                // A stored score of 0 means the first completion. Only then are analytics, gift
                // and tournament hooks called and the full record rebuilt from this play.
                if (data.LevelScore == 0)
                {
                    FlurryEntry(UserProfile.CurrentLevel);
                    Singleton<LevelGiftEventController>.Instance.CheckIfGiftLevelCompleted(UserProfile.CurrentLevel);
                    if (Constants.isAgeAbove13)
                    {
                        Singleton<GameAnalyticsController>.Instance.UserProgressDetails(GameAnalyticsSDK.GAProgressionStatus.Complete, UserProfile.CurrentLevel, newData.LevelScore);
                    }
                    if (Singleton<TournamentController>.Instance.isTournamentStarted)
                    {
                        Singleton<TournamentController>.Instance.IncreamentTournamentScore(GamePlay.instance.TournamentBlastCounter);
                    }
                    newData.EpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.CurrentLevel, EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);
                    newData.Unique_Id = UserProfile.uniqueId;
                    newData.FB_Id = Singleton<FacebookManager>.Instance.MeId;
                    newData.LevelNo = UserProfile.CurrentLevel;
                    newData.LevelType = GamePlayUI.instance.levelType;
                    newData.RemainingMoves = GamePlayUI.instance.moveCount;
                    newData.RemainingObjectives = currentRemainingObjID;
                    newData.E_AverageRemainingObj = newData.E_AverageRemainingObj;
                    newData.EM_AverageRemainingObj = newData.EM_AverageRemainingObj;
                    newData.M_AverageRemainingObj = newData.M_AverageRemainingObj;
                    newData.MP_AverageRemainingObj = newData.MP_AverageRemainingObj;
                    newData.H_AverageRemainingObj = newData.H_AverageRemainingObj;
                    newData.DiagonalStripesCreated = GamePlayUI.instance.DiagonalStripesCreated;
                    newData.PowersCreated = GamePlayUI.instance.PowersCreated;
                    newData.TapBlasts = GamePlayUI.instance.TapBlasts;
                    newData.RainbowTapCounts = GamePlayUI.instance.RainbowTapCounts;
                    newData.PowerCombinationsWithRainbow = GamePlayUI.instance.PowerCombinationsWithRainbow;
                    newData.PowerCombinationsWithoutRainbow = GamePlayUI.instance.PowerCombinationsWithoutRainbow;
                    newData.TwoRainbowCombined = GamePlayUI.instance.TwoRainbowCombined;
                    newData.ObjectiveType = GamePlayUI.instance.thisLevelObjective.ToString();
                    newData.TotalCoins = UserProfile.CurrencyBalance;
                    newData.TotalGems = UserProfile.GemsBalance;
                    newData.CompTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
                    newData.PowersCreated = (newData.PowersCreated > GamePlayUI.instance.PowersCreated) ? newData.PowersCreated : GamePlayUI.instance.PowersCreated;
                    newData.TapBlasts = newData.TapBlasts > GamePlayUI.instance.TapBlasts ? newData.TapBlasts : GamePlayUI.instance.TapBlasts;
                    newData.RainbowTapCounts = newData.RainbowTapCounts > GamePlayUI.instance.RainbowTapCounts ? newData.RainbowTapCounts : GamePlayUI.instance.RainbowTapCounts;
                    newData.PowerCombinationsWithRainbow = newData.PowerCombinationsWithRainbow > GamePlayUI.instance.PowerCombinationsWithRainbow ? newData.PowerCombinationsWithRainbow : GamePlayUI.instance.PowerCombinationsWithRainbow;
                    newData.PowerCombinationsWithoutRainbow = newData.PowerCombinationsWithoutRainbow > GamePlayUI.instance.PowerCombinationsWithoutRainbow ? newData.PowerCombinationsWithoutRainbow : GamePlayUI.instance.PowerCombinationsWithoutRainbow;
                    newData.DiagonalStripesCreated = newData.DiagonalStripesCreated > GamePlayUI.instance.DiagonalStripesCreated ? newData.DiagonalStripesCreated : GamePlayUI.instance.DiagonalStripesCreated;
                    newData.TwoRainbowCombined = newData.TwoRainbowCombined > GamePlayUI.instance.TwoRainbowCombined ? newData.TwoRainbowCombined : GamePlayUI.instance.TwoRainbowCombined;
                    newData.UserType = UserProfile.instance.currentUserType.ToString();
                    newData.EndSession = Singleton<SessionManager>.Instance.SessionCount;

                    // Records how many moves were left beyond the threshold. For example, 7 moves
                    // left against a threshold of 5 stores 2; 4 against 5 stores 0.
                    if (GamePlayUI.instance.moveCount > GamePlayUI.instance.MovesLessThanIdeal)
                        newData.MovesLessThanIdeal = GamePlayUI.instance.moveCount - GamePlayUI.instance.MovesLessThanIdeal;
                    else
                        newData.MovesLessThanIdeal = 0;

                    // Example: a stored max of 1 with 2 rescues this play gives a max of 2, adds 2
                    // to the total, and adds 1 to the multi-rescue count because more than one
                    // rescue was used.
                    if(isRescueUsedCount > 0)
                    {
                         newData.MaxRescueCount = newData.MaxRescueCount > isRescueUsedCount ? newData.MaxRescueCount : isRescueUsedCount;
                         newData.TotalRescueCount += isRescueUsedCount;
                        if(isRescueUsedCount > 1)
                        {
                            newData.TotalMultiRescueCount += 1;
                        }
                    }

                    newData.LevelStar = GamePlay.instance.starsInLevel;
                    // After this line the stored score equals this play's score. On a first
                    // completion the high-score comparison below therefore compares equal values
                    // and does not set isHighScore.
                    newData.LevelScore = GamePlay.instance.levelScore;
                    if (newData.DifficultyBy == 4)
                    {
                        Singleton<DataBaseManager>.Instance.UpdateAssignedLevelData(newData.LevelNo);
                    }
                    // The record is saved here, before the optional server sync and before the
                    // local friend score list is updated.
                    UserProfile.instance.UpdateLevelData(newData, true, EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);

                    if (Constants.AWSSync)
                    {
                        Singleton<DataBaseManager>.Instance.UpdateUserLevelData(newData);
                        Singleton<DataBaseManager>.Instance.UpdateUserProfileData();
                    }
                    // Looks for the player's own entry for this level in the friend score list.
                    // The entry is added when none is found, and its score is overwritten
                    // otherwise.
                    int friendIndex = Singleton<FacebookManager>.Instance.lstFriendsLevelData.FindIndex(f => (f.FB_Id == Singleton<FacebookManager>.Instance.MeId && f.LevelNo == UserProfile.CurrentLevel));
                    if (friendIndex == -1)
                        Singleton<FacebookManager>.Instance.lstFriendsLevelData.Add(new FriendsLevelData(Singleton<FacebookManager>.Instance.MeId, (UserProfile.CurrentLevel + 1), newData.LevelScore, UserProfile.uniqueId));
                    else
                        Singleton<FacebookManager>.Instance.lstFriendsLevelData[friendIndex].LevelScore = newData.LevelScore;
                }

                if (isRescueUsed)
                {
                    isRescueUsed = false;
                }

                // On a replay the stored score is the earlier best, so a higher score this time
                // replaces score and stars and is synced. A lower score leaves the stored record
                // as it was.
                TotalLevelScore = GamePlay.instance.levelScore;
                if (TotalLevelScore > newData.LevelScore)
                {
                    isHighScore = true;
                    newData.LevelScore = TotalLevelScore;
                    newData.LevelStar = GamePlay.instance.starsInLevel;
                    if (Constants.AWSSync)
                    {
                        Singleton<DataBaseManager>.Instance.UpdateUserLevelData(newData);
                        Singleton<DataBaseManager>.Instance.UpdateUserProfileData();
                    }
                    int friendIndex = Singleton<FacebookManager>.Instance.lstFriendsLevelData.FindIndex(f => (f.FB_Id == Singleton<FacebookManager>.Instance.MeId && f.LevelNo == UserProfile.CurrentLevel));
                    if (friendIndex == -1)
                        Singleton<FacebookManager>.Instance.lstFriendsLevelData.Add(new FriendsLevelData(Singleton<FacebookManager>.Instance.MeId, (UserProfile.CurrentLevel + 1), newData.LevelScore, UserProfile.uniqueId));
                    else
                        Singleton<FacebookManager>.Instance.lstFriendsLevelData[friendIndex].LevelScore = newData.LevelScore;
                }
            }
            else if (Constants.AWSSync)
            {
                newData.EpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.CurrentLevel, EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);
                newData.Unique_Id = UserProfile.uniqueId;
                newData.FB_Id = Singleton<FacebookManager>.Instance.MeId;
                newData.LevelNo = UserProfile.CurrentLevel;
                newData.LevelStar = GamePlay.instance.starsInLevel;
                newData.LevelScore = GamePlay.instance.levelScore;
                newData.LevelType = GamePlayUI.instance.levelType;
                newData.RemainingMoves = GamePlayUI.instance.moveCount;
                newData.RemainingObjectives = currentRemainingObjID;
                newData.E_AverageRemainingObj = newData.E_AverageRemainingObj;
                newData.EM_AverageRemainingObj = newData.EM_AverageRemainingObj;
                newData.M_AverageRemainingObj = newData.M_AverageRemainingObj;
                newData.MP_AverageRemainingObj = newData.MP_AverageRemainingObj;
                newData.H_AverageRemainingObj = newData.H_AverageRemainingObj;
                newData.DiagonalStripesCreated = GamePlayUI.instance.DiagonalStripesCreated;
                newData.PowersCreated = GamePlayUI.instance.PowersCreated;
                newData.TapBlasts = GamePlayUI.instance.TapBlasts;
                newData.RainbowTapCounts = GamePlayUI.instance.RainbowTapCounts;
                newData.PowerCombinationsWithRainbow = GamePlayUI.instance.PowerCombinationsWithRainbow;
                newData.PowerCombinationsWithoutRainbow = GamePlayUI.instance.PowerCombinationsWithoutRainbow;
                newData.TwoRainbowCombined = GamePlayUI.instance.TwoRainbowCombined;
                newData.ObjectiveType = GamePlayUI.instance.thisLevelObjective.ToString();
                newData.TotalCoins = UserProfile.CurrencyBalance;
                newData.TotalGems = UserProfile.GemsBalance;
                newData.CompTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
                newData.PowersCreated = (newData.PowersCreated > GamePlayUI.instance.PowersCreated) ? newData.PowersCreated : GamePlayUI.instance.PowersCreated;
                newData.TapBlasts = newData.TapBlasts > GamePlayUI.instance.TapBlasts ? newData.TapBlasts : GamePlayUI.instance.TapBlasts;
                newData.RainbowTapCounts = newData.RainbowTapCounts > GamePlayUI.instance.RainbowTapCounts ? newData.RainbowTapCounts : GamePlayUI.instance.RainbowTapCounts;
                newData.PowerCombinationsWithRainbow = newData.PowerCombinationsWithRainbow > GamePlayUI.instance.PowerCombinationsWithRainbow ? newData.PowerCombinationsWithRainbow : GamePlayUI.instance.PowerCombinationsWithRainbow;
                newData.PowerCombinationsWithoutRainbow = newData.PowerCombinationsWithoutRainbow > GamePlayUI.instance.PowerCombinationsWithoutRainbow ? newData.PowerCombinationsWithoutRainbow : GamePlayUI.instance.PowerCombinationsWithoutRainbow;
                newData.DiagonalStripesCreated = newData.DiagonalStripesCreated > GamePlayUI.instance.DiagonalStripesCreated ? newData.DiagonalStripesCreated : GamePlayUI.instance.DiagonalStripesCreated;
                newData.TwoRainbowCombined = newData.TwoRainbowCombined > GamePlayUI.instance.TwoRainbowCombined ? newData.TwoRainbowCombined : GamePlayUI.instance.TwoRainbowCombined;
                newData.UserType = UserProfile.instance.currentUserType.ToString();
                newData.EndSession = Singleton<SessionManager>.Instance.SessionCount;
                UserProfile.instance.UpdateLevelData(newData, true, EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);
                Singleton<DataBaseManager>.Instance.UpdateUserLevelData(newData);
                Singleton<DataBaseManager>.Instance.UpdateUserProfileData();
            }

            // The rescue count is reset on every win, after the statistics above have used it.
            isRescueUsedCount = 0;
			
			// Saved in all win cases. The completion animation is started by method name, so it
			// receives the same record that was just saved.
			UserProfile.instance.UpdateLevelData(newData, true, EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);
			GamePlayUI.instance.StartCoroutine("LevelCompleteAnimation", newData);
			
			GamePlay.instance.endLevelCompleteLoop();			

			// A per-level flag in PlayerPrefs, set to 1 the first time the level reaches this
			// point.
			if(PlayerPrefs.GetInt ("loggedEndSP" + UserProfile.CurrentLevel, 0) == 0){
				PlayerPrefs.SetInt ("loggedEndSP" + UserProfile.CurrentLevel, 1);
			}
		
		}
		else {
			// Yielding a bool only waits one frame. Input is then disabled while the fail or
			// rescue flow starts.
			yield return LannoLin.Controllers.InputController.canInput;
			Singleton<LannoLin.Controllers.InputController>.Instance.DisableInput();

			// Maps the global level to its position within the episode, then to 1–10. For example,
			// with 30 levels per episode, level 47 gives 17 and then 7; level 60 gives 0, then 30,
			// then 0, which becomes 10.
			int episodeWiseLevelId = UserProfile.CurrentLevel % UserProfile.EpisodeTotalLevels;
			if (episodeWiseLevelId == 0)
			{
				episodeWiseLevelId = UserProfile.EpisodeTotalLevels;
			}
			episodeWiseLevelId %= 10;
			if (episodeWiseLevelId == 0)
			{
				episodeWiseLevelId = 10;
			}
		
			// When no match is left on the board, cage mode hands the ghost's block to the cage
			// result. Any other mode fails the level directly.
			if (GamePlay.instance.noMatchCase)
            {
                if (GamePlayUI.instance.IsCageMode)
                    {
                        BlockManager sWirecurrWireBlock = GamePlay.instance.GetGhost.ghost;
                    GamePlayUI.instance.CallCageModeLevelComplete(sWirecurrWireBlock);
                    } else {
                    GamePlayUI.instance.OnLevelFail();
                    }
            }
            else {
				// Otherwise the rescue screen opens after half a second. A rescue analytics event
				// is logged only while the level has never been scored.
				GamePlayUI.instance.Invoke("OpenRescueScreen", 0.5f);

				LevelData data = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode));
				if(data != null && data.LevelScore <= 0){
					Singleton<FlurryController>.Instance.LogFlurryScreen("Level_"+UserProfile.CurrentLevel+"_Rescue",true, true,"Flurry;GoogleAnalytics;Firebase");
			
				}
			}
		}
		
		
	}

	
	 /// <summary>
	 /// Handles a direct tap on a candy of a block of type 42 to 51. Tags 1 to 3 (the Clamp test
	 /// holds only when 1 &lt;= tag &lt;= 3), and tags 20, 27, 37 and 38, blast the candy as a
	 /// one-block match and use a move. Tag 22 changes colour instead and uses no move. Every other
	 /// tag does nothing.
	 /// </summary>
	 public IEnumerator triggerThis(GameObject go){
			if (go != null) {		
				BlockManager Block = GetBlockByIndex (go);
				if (Block != null && Block._BlockType > 41 && Block._BlockType < 52 && Block._Candy != null) {
					int candyTag = int.Parse(Block._Candy.tag);
					if (candyTag == Mathf.Clamp(candyTag, 1, 3) || candyTag == 20 || candyTag == 27 || candyTag == 37 || candyTag == 38) {
						GamePlayUI.instance.TapBlasts++;

					// Per-move state is reset and input blocked before the blast, so the column
					// refill starts from a clean state.
					GamePlay.instance.hitbyuserhealthToDeduct = 0;
					GamePlay.instance.isCandyPowerCaseBlock.Clear();
					GamePlayUI.instance.updateMovesCountText(true);

					Singleton<LannoLin.Controllers.InputController>.Instance.DisableInput();

					GamePlay.instance.setVarBeforeMove();

					yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0f);
					PlayerPrefs.SetInt("stripeTapHint", 1);
						if (!GamePlay.instance.affectedColumns.Contains(Block._ColumnID)) {
							GamePlay.instance.affectedColumns.Add(Block._ColumnID);
						}
						// Tag 3 passes true as the extra last argument to addToMatchedBlock. The
						// other blast tags use the two-argument form.
						if (candyTag == 3) {
                            GamePlay.instance.addToMatchedBlock(new List<BlockManager>() { Block }, false, 0, true);
						} else {
                            GamePlay.instance.addToMatchedBlock(new List<BlockManager>() { Block }, false);
						}
						// Set before the match coroutines run; this method itself does not start
						// afterMove.
						GamePlay.instance.isDoneAfterMoveCalled = true;
                        yield return StartCoroutine(GamePlay.instance.UpdateMatchBlocks(0));

						yield return StartCoroutine(GamePlay.instance.CheckAllAffectedColumns(true));

					} else if (candyTag == 22) {
						GamePlay.instance.hitbyuserhealthToDeduct = 0;
						tk2dSprite tk = Block._Candy.GetComponent<tk2dSprite>();
						// The colour number is the character after "Candy_". ColorComb gives the
						// next colour, wrapping at the end. For example, with ColorComb [1,3,5],
						// colour 5 sits at the last index, so the next colour is 1. A colour
						// missing from the list has index -1, which also leads to ColorComb[0].
						int currentColor = int.Parse(Block._Candy.name.Substring(6, 1));
						int changeColor = currentColor;
						int index = ColorComb.IndexOf(currentColor);
						if (index < ColorComb.Count - 1) {
							changeColor = ColorComb[index + 1];

							tk.spriteId = tk.GetSpriteIdByName (tk.name.Substring (0, 6) +
								changeColor.ToString () + "_ObjA");
						} else {
							changeColor = ColorComb[0];
							tk.spriteId = tk.GetSpriteIdByName (tk.name.Substring (0, 6) +
								changeColor.ToString () + "_ObjA");
					}


						// The old seven-character name is kept before renaming. The pooled object
						// that carried the new colour's name then takes the old name and sprite,
						// so the two objects trade colours and the pool stays consistent with the
						// board.
						string str = Block._Candy.name.Substring(0, 7);
						Block._Candy.name = Block._Candy.name.Substring(0, 6) + changeColor.ToString();
						foreach (GameObject go1 in GamePlay.instance._GarbageList) {
							if (go1.name.Equals(Block._Candy.name.Substring(0, 7))) {
								go1.name = str;
								tk2dSprite tk1 = go1.GetComponent<tk2dSprite>();
								tk1.spriteId = tk1.GetSpriteIdByName (tk1.name.Substring (0, 7));
								break;
							}
						}
					}
				}
			}
	}
	
	/// <summary>
	/// Block GameObjects are named "row_col". For example, "3_5" gives _BlockList[3][5]. Null or
	/// untagged objects give null. A name whose parts are not numbers makes int.Parse throw, and
	/// indices outside the grid make the list indexer throw.
	/// </summary>
	public BlockManager GetBlockByIndex(GameObject block){
		if (block == null || block.tag.Equals("Untagged")) {
			return null;
		}
		string blockName = (block.name);
		string[] arr = new string[2];
		arr = blockName.Split('_');
		return GamePlay.instance._BlockList[int.Parse(arr[0])][int.Parse(arr[1])];
	}


	/// <summary>
	/// Boards are stacked in 9-row bands, and a row is valid within its band if it is below
	/// TotalRowCount rows from the band's start. For example, with TotalRowCount 8, row 10 gives
	/// ceil(11/9) = 2 and a limit of 17, so it is accepted; row 8 gives a limit of 8 and is
	/// rejected. Cells that fail the test are not added, so a footprint next to an edge loses those
	/// cells.
	/// </summary>
	void checkAndAdd(int row, int col, int i, List<List<int>> blockRowList, List<List<int>> blockColList) {
		if (row < (GamePlay.instance.TotalRowCount + (Mathf.CeilToInt((row + 1) / 9f) - 1) * 9) && col < (GamePlay.instance.TotalColumnCount)) {
			blockRowList[i].Add(row);
			blockColList[i].Add(col);
		}
	}

	/// <summary>
	/// Appends the grid cells of princess i's footprint to the two output lists at index i. Offsets
	/// below are (row, column) from the anchor (princessX[i], princessY[i]). Both lists must
	/// already contain an entry at i. An unknown shapeId adds nothing.
	/// </summary>
	public void CustomPrincess(int shapeId, int i, List<List<int>> princessBlockRowList, List<List<int>> princessBlockColList) {
		if (shapeId == 1) {
			// Shape 1: a 2×2 square, four cells.
			for (int j = 0; j < 2; j++) {
				for (int k = 0; k < 2; k++) {
					checkAndAdd(princessX[i] + j, princessY[i] + k, i, princessBlockRowList, princessBlockColList);
				}
			}
		} else if (shapeId == 2) {

			// Shape 2: a plus of five cells, (0,1), (1,0), (1,1), (1,2) and (2,1).
			this.checkAndAdd(
				princessX[i], 
				princessY[i] + 1, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);

			this.checkAndAdd(
				princessX[i] + 1, 
				princessY[i], 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);

			this.checkAndAdd(
				princessX[i] + 1, 
				princessY[i] + 1, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);

			this.checkAndAdd(
				princessX[i] + 1, 
				princessY[i] + 2, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);

			this.checkAndAdd(
				princessX[i]+2, 
				princessY[i]+1, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);

		} else if (shapeId == 3) {

			// Shape 3: nine cells in widening rows: (0,2); then row 1 at columns 1–3; then row 2
			// at columns 0–4.
			this.checkAndAdd(
				princessX[i], 
				princessY[i] + 2, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);

			this.checkAndAdd(
				princessX[i] + 1, 
				princessY[i] + 1, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);

			this.checkAndAdd(
				princessX[i] + 1, 
				princessY[i] + 2, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);

			this.checkAndAdd(
				princessX[i] + 1, 
				princessY[i] + 3, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);

			this.checkAndAdd(
				princessX[i] + 2, 
				princessY[i], 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);

			this.checkAndAdd(
				princessX[i] + 2, 
				princessY[i] + 1, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);

			this.checkAndAdd(
				princessX[i] + 2, 
				princessY[i] + 2, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);

			this.checkAndAdd(
				princessX[i] + 2, 
				princessY[i] + 3, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);

			this.checkAndAdd(
				princessX[i] + 2, 
				princessY[i] + 4, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);

		} else if (shapeId == 4) {
			// Shape 4: three cells in the anchor row, columns 0 to 2.
			for (int j = 0; j < 3; j++) {
				checkAndAdd(princessX[i], princessY[i] + j, i, princessBlockRowList, princessBlockColList);
			}
		} else if (shapeId == 5) {
			// Shape 5: three cells down the anchor column, rows 0 to 2.
			for (int j = 0; j < 3; j++) {
				checkAndAdd(princessX[i] + j, princessY[i], i, princessBlockRowList, princessBlockColList);
			}
		} else if (shapeId == 6) {
			// Shape 6: two rows of three columns, six cells.
			for (int j = 0; j < 2; j++) {
				for (int k = 0; k < 3; k++) {
					checkAndAdd(princessX[i] + j, princessY[i] + k, i, princessBlockRowList, princessBlockColList);
				}
			}
		} else if (shapeId == 7) {
			// Shape 7: three rows of two columns, six cells.
			for (int j = 0; j < 3; j++) {
				for (int k = 0; k < 2; k++) {
					checkAndAdd(princessX[i] + j, princessY[i] + k, i, princessBlockRowList, princessBlockColList);
				}
			}
		} else if (shapeId == 8) {

			// Shape 8: six cells, (0,1), (1,0), (1,1), (2,0), (2,1) and (3,1).
			this.checkAndAdd(
				princessX[i], 
				princessY[i] + 1, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);
			this.checkAndAdd(
				princessX[i] + 1, 
				princessY[i], 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);
			this.checkAndAdd(
				princessX[i] + 1, 
				princessY[i] + 1, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);
			checkAndAdd(
				princessX[i] + 2, 
				princessY[i] + 0, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);
			this.checkAndAdd(
				princessX[i] + 2, 
				princessY[i] + 1, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);

			this.checkAndAdd(
				princessX[i] + 3, 
				princessY[i] + 1, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);

		} else if (shapeId == 9) {

			// Shape 9: nine cells in a cross, row 1 at columns 0–4 plus column 2 at rows 0, 2, 3
			// and 4.
			checkAndAdd(
				princessX[i], 
				princessY[i] + 2, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);

			checkAndAdd(
				princessX[i] + 1, 
				princessY[i], 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);

			checkAndAdd(
				princessX[i] + 1, 
				princessY[i] + 1, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);
			this.checkAndAdd(
				princessX[i] + 1, 
				princessY[i] + 2, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);
			this.checkAndAdd(
				princessX[i] + 1, 
				princessY[i] + 3, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);
			this.checkAndAdd(
				princessX[i] + 1, 
				princessY[i] + 4, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);
			this.checkAndAdd(
				princessX[i] + 2, 
				princessY[i] + 2, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);
			this.checkAndAdd(
				princessX[i] + 3, 
				princessY[i] + 2, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);
			this.checkAndAdd(
				princessX[i] + 4, 
				princessY[i] + 2, 
				i, 
				princessBlockRowList, 
				princessBlockColList
			);
        } else if (shapeId == 10) {

            // Shape 10: six cells, (0,0) and (0,3) above a full row 1 at columns 0–3.
            checkAndAdd(
                princessX[i],
                princessY[i],
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i],
                princessY[i] + 3,
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 1,
                princessY[i],
                i,
                princessBlockRowList,
                princessBlockColList
            );
            this.checkAndAdd(
                princessX[i] + 1,
                princessY[i] + 1,
                i,
                princessBlockRowList,
                princessBlockColList
            );
            this.checkAndAdd(
                princessX[i] + 1,
                princessY[i] + 2,
                i,
                princessBlockRowList,
                princessBlockColList
            );
            this.checkAndAdd(
                princessX[i] + 1,
                princessY[i] + 3,
                i,
                princessBlockRowList,
                princessBlockColList
            );

        }

        else if (shapeId == 11) {

            // Shape 11: three cells, (0,0), (1,0) and (1,1).
            checkAndAdd(
                princessX[i],
                princessY[i],
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 1,
                princessY[i],
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 1,
                princessY[i] + 1,
                i,
                princessBlockRowList,
                princessBlockColList
            );
            
        }

        else if (shapeId == 12) {

            // Shape 12: three cells, (0,1), (1,0) and (1,1).
            checkAndAdd(
                princessX[i],
                princessY[i] + 1,
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 1,
                princessY[i],
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 1,
                princessY[i] + 1,
                i,
                princessBlockRowList,
                princessBlockColList
            );

        }


        else if (shapeId == 13)
        {


            // Shape 13: fourteen cells in five rows. Rows 0, 2 and 4 cover columns 1–2, and rows 1
            // and 3 cover columns 0–3.
            checkAndAdd(
                princessX[i],
                princessY[i] + 1,
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i],
                princessY[i] + 2,
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 1,
                princessY[i],
                i,
                princessBlockRowList,
                princessBlockColList
            );
            checkAndAdd(
                princessX[i] + 1,
                princessY[i] + 1,
                i,
                princessBlockRowList,
                princessBlockColList
                
            );
            checkAndAdd(
                princessX[i] + 1,
                princessY[i] + 2,
                i,
                princessBlockRowList,
                princessBlockColList
            );
            checkAndAdd(
                princessX[i] + 1,
                princessY[i] + 3,
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 2,
                princessY[i] + 1,
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 2,
                princessY[i] + 2,
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 3,
                princessY[i],
                i,
                princessBlockRowList,
                princessBlockColList
            );
            checkAndAdd(
                princessX[i] + 3,
                princessY[i] + 1,
                i,
                princessBlockRowList,
                princessBlockColList

            );
            checkAndAdd(
                princessX[i] + 3,
                princessY[i] + 2,
                i,
                princessBlockRowList,
                princessBlockColList
            );
            checkAndAdd(
                princessX[i] + 3,
                princessY[i] + 3,
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 4,
                princessY[i] + 1,
                i,
                princessBlockRowList,
                princessBlockColList
            );
            checkAndAdd(
                princessX[i] + 4,
                princessY[i] + 2,
                i,
                princessBlockRowList,
                princessBlockColList

            );

        }

        else if (shapeId == 14)
        {


            // Shape 14: a 3×5 block of rows 0–2 and columns 0–4, followed by row 3 at columns 1–3,
            // eighteen cells in all.
            for (int j = 0; j < 3; j++)
            {
                for (int k = 0; k < 5; k++)
                {
                    checkAndAdd(princessX[i] + j, princessY[i] + k, i,
                        princessBlockRowList, princessBlockColList);
                }
            }
                checkAndAdd(
                princessX[i] + 3,
                princessY[i] + 1,
                i,
                princessBlockRowList,
                princessBlockColList
            );
            checkAndAdd(
                princessX[i]+3,
                princessY[i]+2,
                i,
                princessBlockRowList,
                princessBlockColList
            );
            checkAndAdd(
                princessX[i] + 3,
                princessY[i] + 3,
                i,
                princessBlockRowList,
                princessBlockColList
            );
        }

        else if (shapeId == 15) {

            // Shape 15: six cells, column 1 at rows 0, 1 and 3, plus row 2 at columns 0–2.
            checkAndAdd(
                princessX[i],
                princessY[i] + 1,
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 1,
                princessY[i] + 1,
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 2,
                princessY[i],
                i,
                princessBlockRowList,
                princessBlockColList
            );
            this.checkAndAdd(
                princessX[i] + 2,
                princessY[i] + 1,
                i,
                princessBlockRowList,
                princessBlockColList
            );
            this.checkAndAdd(
                princessX[i] + 2,
                princessY[i] + 2,
                i,
                princessBlockRowList,
                princessBlockColList
            );
            this.checkAndAdd(
                princessX[i] + 3,
                princessY[i] + 1,
                i,
                princessBlockRowList,
                princessBlockColList
            );

        }

        else if (shapeId == 16) {

            // Shape 16: three cells, (0,1), (1,1) and (1,0).
            checkAndAdd(
                princessX[i],
                princessY[i] + 1,
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 1,
                princessY[i] + 1,
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 1,
                princessY[i],
                i,
                princessBlockRowList,
                princessBlockColList
            );
            
        }
		else if (shapeId == 17) {

            // Shape 17: three cells, (0,0), (1,0) and (1,1).
            checkAndAdd(
                princessX[i],
                princessY[i],
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] +1,
                princessY[i],
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 1,
                princessY[i] + 1,
                i,
                princessBlockRowList,
                princessBlockColList
            );
            
        }

         else if (shapeId == 18) {

            // Shape 18: six cells, column 0 at rows 0–3 plus column 1 at rows 1 and 2.
            checkAndAdd(
                princessX[i],
                princessY[i],
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 1,
                princessY[i],
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 1,
                princessY[i] + 1,
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 2,
                princessY[i],
                i,
                princessBlockRowList,
                princessBlockColList
            );
            checkAndAdd(
                princessX[i] + 2,
                princessY[i]+1,
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 3,
                princessY[i],
                i,
                princessBlockRowList,
                princessBlockColList
            );

        }

        else if (shapeId == 19) {

            // Shape 19: two cells down the anchor column.
            for (int j = 0; j < 2; j++)
            {
                checkAndAdd(princessX[i] + j, princessY[i], i,
                    princessBlockRowList, princessBlockColList);
                
            }
            
        }

        else if (shapeId == 20) {

            // Shape 20: a 3×3 square, nine cells.
            for(int i4 = 0; i4 < 3; ++i4) {
                for(int j = 0; j < 3; ++j) {
                    checkAndAdd(princessX[i] + i4, princessY[i] + j, i,
                        princessBlockRowList, princessBlockColList);
                }
            }
            
        }

        else if (shapeId == 21) {

            // Shape 21: three cells, (0,0), (0,1) and (1,1).
            checkAndAdd(
                princessX[i],
                princessY[i],
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] ,
                princessY[i]+1,
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] +1,
                princessY[i]+1,
                i,
                princessBlockRowList,
                princessBlockColList
            );
            
        }

        else if (shapeId == 22) {

            // Shape 22: twelve cells. Rows 0 and 3 cover columns 1–2, and rows 1 and 2 cover
            // columns 0–3.
            checkAndAdd(
                princessX[i],
                princessY[i] + 1,
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i],
                princessY[i]+2,
                i,
                princessBlockRowList,
                princessBlockColList
            );
            checkAndAdd(
                princessX[i] + 1,
                princessY[i],
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 1,
                princessY[i] + 1,
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 1,
                princessY[i]+2,
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 1,
                princessY[i]+3,
                i,
                princessBlockRowList,
                princessBlockColList

            );

            checkAndAdd(
                princessX[i] + 2,
                princessY[i]+0,
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 2,
                princessY[i]+1,
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i]+2,
                princessY[i]+2,
                i,
                princessBlockRowList,
                princessBlockColList
            );
            checkAndAdd(
                princessX[i] + 2,
                princessY[i] +3,
                i,
                princessBlockRowList,
                princessBlockColList

            );

            checkAndAdd(
                princessX[i] + 3,
                princessY[i] + 1,
                i,
                princessBlockRowList,
                princessBlockColList
            );

            checkAndAdd(
                princessX[i] + 3,
                princessY[i] + 2,
                i,
                princessBlockRowList,
                princessBlockColList
            );

        }

    }
    /// <summary>
    /// Sets an objective icon from the "Game-Objectives" sheet. Values 0 to 6 map to "Candy_1" to
    /// "Candy_7", that is, value plus one. The other listed values map to named sprites. Any other
    /// value leaves the current sprite unchanged. The Transform must carry a UI Image, or
    /// GetComponent returns null and the assignment throws.
    /// </summary>
    public void setOrderSprite(Transform t, int i) {
        if (i == 0)
        {
            t.GetComponent<UnityEngine.UI.Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_1");
        }
        else if (i == 1)
        {
            t.GetComponent<UnityEngine.UI.Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_2");
        }
        else if (i == 2)
        {
            t.GetComponent<UnityEngine.UI.Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_3");
        }
        else if (i == 3)
        {
            t.GetComponent<UnityEngine.UI.Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_4");
        }
        else if (i == 4)
        {
            t.GetComponent<UnityEngine.UI.Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_5");
        }
        else if (i == 5)
        {
            t.GetComponent<UnityEngine.UI.Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_6");
        }
        else if (i == 6)
        {
            t.GetComponent<UnityEngine.UI.Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_7");
        }
        else if (i == 7)
        {
            t.GetComponent<UnityEngine.UI.Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "boss_box_1");
        }
        else if (i == 22)
        {
            t.GetComponent<UnityEngine.UI.Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objHoneyComb");
        }
        else if (i == 34)
        {
            t.GetComponent<UnityEngine.UI.Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objSixLayer");
        }
        else if (i == 42)
        {
            t.GetComponent<UnityEngine.UI.Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Collectible");
        }
        else if (i == 54)
        {
            t.GetComponent<UnityEngine.UI.Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objrockcandy");
        }
        else if (i == 55)
        {
            t.GetComponent<UnityEngine.UI.Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objMold");
        }
        else if (i == 43)
        {
            t.GetComponent<UnityEngine.UI.Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "jam");
        }
        else if (i == 44)
        {
            t.GetComponent<UnityEngine.UI.Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "goalpath");
        }
        else if (i == 52)
        {
            t.GetComponent<UnityEngine.UI.Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "strawberry");
        }
        else if (i == 53)
        {
            t.GetComponent<UnityEngine.UI.Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objParachute");
        }
        else if (i == 33)
        {
            t.GetComponent<UnityEngine.UI.Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objRobot");
        }
    }

	/// <summary>
	/// Places a stick halfway between its two blocks. If the x gap is larger, the stick lies
	/// horizontally (direction 1). Otherwise, equal gaps included, it is turned 90 degrees and lies
	/// vertically (direction 0). The midpoint is the smaller coordinate plus half the gap. For
	/// example, blocks at x 1.0 and 1.72 give x = 1.0 + 0.36 = 1.36. The other axis comes from the
	/// first block, and z is fixed at -0.77.
	/// </summary>
	public void GenerateStick(StickManager sm) {
		GameObject stick = sm._Stick;
		float x = sm._FirstBlock._Block.position.x - sm._SecondBlock._Block.position.x;
		float y = sm._FirstBlock._Block.position.y - sm._SecondBlock._Block.position.y;
		if (Mathf.Abs(x) > Mathf.Abs(y)) {
			sm.setDirection(1);
			float pos = 0;
			if (x < 0) {
				pos = sm._FirstBlock._Block.position.x + Mathf.Abs(x) / 2f;
			} else {
				pos = sm._SecondBlock._Block.position.x + Mathf.Abs(x) / 2f;
			}
			stick.transform.position = new Vector3(pos, sm._FirstBlock._Block.position.y, -0.77f);
		} else {
			sm.setDirection(0);
			float pos = 0;
			stick.transform.localEulerAngles = new Vector3(0f, 0f, 90);
			if (y < 0) {
				pos = sm._FirstBlock._Block.position.y + Mathf.Abs(y) / 2f;
			} else {
				pos = sm._SecondBlock._Block.position.y + Mathf.Abs(y) / 2f;
			}
			stick.transform.position = new Vector3(sm._FirstBlock._Block.position.x, pos, -0.77f);
		}
	}
	
	/// <summary>
	/// Builds an inactive candy for the static list. The Candy parameter is replaced by a new
	/// instance, so whatever the caller passed is neither used nor updated. CandyType is 1-based,
	/// and 0 or a value above the prefab count throws. Because the local z is set before parenting
	/// and SetParent keeps the world position, -5 ends up as the world z.
	/// </summary>
	public void GenerateStaticCandy(GameObject Candy, int CandyType, Vector3 CandyBaseScale, Vector3 StockCandyPosition){
		Candy = (GameObject)Instantiate(GamePlayUI.instance.PrefabCandy[CandyType-1]);
		Candy.transform.position = StockCandyPosition;
		Candy.transform.localPosition = new Vector3(Candy.transform.localPosition.x, Candy.transform.localPosition.y, -5f);
		Candy.name = "Candy_"+CandyType.ToString();
		Candy.transform.localScale = CandyBaseScale;
		// Boards after the first have their own garbage roots, found by path under the gameplay
		// root panel. All others use this board's root.
		if(GarbaseRootNo > 1) {
			Transform 	newRoot	= GamePlayUI.instance.GamePlayRootPanel.transform.Find("Board_" + GarbaseRootNo + "/_GarbaseRoot");
			Candy.transform.SetParent(newRoot);
		} else { 
        	Candy.transform.SetParent(_GarbaseRoot);
		}
        Candy.GetComponent<Renderer>().enabled = true;
		Candy.SetActive(false);
		Candy.tag = "0";
		GamePlay.instance._StaticList.Add(Candy);
    }
	
	/// <summary>
	/// Builds an inactive pooled candy, tagged "0", and files it by board. A boardNo of 0 or more
	/// overwrites GarbaseRootNo, so later calls without a boardNo, and GenerateStaticCandy, keep
	/// using that board. Board numbers of 1 or less go to _GarbageList and 2 to 9 to the matching
	/// numbered list. A higher number is parented but joins no list.
	/// </summary>
	public void GenerateGarbaseCandy(GameObject Candy, int CandyType, Vector3 CandyBaseScale, Vector3 StockCandyPosition, int boardNo = -1){

		Candy = (GameObject)Instantiate(GamePlayUI.instance.PrefabCandy[CandyType-1]);
		Candy.transform.position = StockCandyPosition;
		Candy.transform.localPosition = new Vector3(Candy.transform.localPosition.x, Candy.transform.localPosition.y, -5f);
		Candy.name = "Candy_"+CandyType.ToString();
		Candy.transform.localScale = CandyBaseScale;

		if (boardNo > -1) {
			GarbaseRootNo = boardNo;
		}

		if(GarbaseRootNo > 1) {
			Transform 	newRoot	= GamePlayUI.instance.GamePlayRootPanel.transform.Find("Board_" + GarbaseRootNo + "/_GarbaseRoot");
			Candy.transform.SetParent(newRoot);
		} else { 
			Candy.transform.SetParent(_GarbaseRoot);
		}
        Candy.GetComponent<Renderer>().enabled = true;
		Candy.SetActive(false);
		Candy.tag = "0";
		if(GarbaseRootNo <= 1) {
			GamePlay.instance._GarbageList.Add(Candy);
		}
		else if (GarbaseRootNo == 2) {
			GamePlay.instance._GarbageList2.Add(Candy);
		} else if (GarbaseRootNo == 3) {
			GamePlay.instance._GarbageList3.Add(Candy);
		} else if (GarbaseRootNo == 4) {
			GamePlay.instance._GarbageList4.Add(Candy);
		} else if (GarbaseRootNo == 5) {
			GamePlay.instance._GarbageList5.Add(Candy);
		} else if (GarbaseRootNo == 6) {
			GamePlay.instance._GarbageList6.Add(Candy);
		} else if (GarbaseRootNo == 7) {
			GamePlay.instance._GarbageList7.Add(Candy);
		} else if (GarbaseRootNo == 8) {
			GamePlay.instance._GarbageList8.Add(Candy);
		} else if (GarbaseRootNo == 9) {
			GamePlay.instance._GarbageList9.Add(Candy);
		}
        // Any iTween component on the new instance is removed, so no tween moves the pooled candy
        // while it waits inactive.
        if (Candy.GetComponent<iTween>() != null) {
            Destroy(Candy.GetComponent<iTween>());
        }
    }

	/// <summary>
	/// Creates a live candy under _CandyRoot at the board origin last computed by
	/// CalculatedFirstPoint and returns it, because the parameter itself is overwritten. A wired
	/// candy keeps z 0 and gets unit scale instead of CandyBaseScale.
	/// </summary>
	public GameObject GenerateCandy(GameObject Candy, int CandyType, Vector3 CandyBaseScale, bool isWired = false){
		Candy = (GameObject)Instantiate(GamePlayUI.instance.PrefabCandy[CandyType-1]);
		Candy.transform.SetParent(_CandyRoot);
		Candy.transform.localPosition = new Vector3(ObjectMovePosition_X, ObjectMovePosition_Y, -0f);
		Candy.name = "Candy_"+CandyType.ToString();
		Candy.transform.localScale = CandyBaseScale;
		if (isWired) {
			Vector3 pos = Candy.transform.localPosition;
			Candy.transform.localPosition = new Vector3(pos.x, pos.y, 0f);
			Candy.transform.localScale = Vector3.one;
		}
		Candy.tag = "0";
		return Candy;
    }

    /// <summary>
    /// Maps a 0–255 colour channel to Unity's 0–1 range. For example, 128 gives about 0.502.
    /// </summary>
    float fValue(float f)
    {
        return f/255;
    }

	/// <summary>
	/// Computes the local position of the top-left cell's centre so that the grid is centred on 0.
	/// The 0.67 and 10 terms cancel out, leaving X = s/2 − s·cols/2 and Y = s·rows/2 − s/2, where s
	/// is ObjectBaseScale. With s 0.72 and 9×9 cells, X is −2.88 and Y is 2.88. Boards with fewer
	/// than 9 rows shift up by s·(9−rows)/4, for example 0.36 for 7 rows. Then objectives[5] adds
	/// s/4, and otherwise s/8 is subtracted. Quest mode always lays out 8 rows.
	/// </summary>
	public void CalculatedFirstPoint(int _TotalColumnCount, int _TotalRowCount, int CurrentBoard = 1) {
        float 	nextObjectTotalWidth 	= 	0;
        float 	nextObjectTotalHeight 	= 	0;
        float 	boardWidth 				= 	10;
        float 	boardHeight 			= 	0.67f;

		if (LevelReader.instance.CheckQuestMode) {
			_TotalRowCount = 8;
		}

        nextObjectTotalWidth 	= 	(boardHeight - (GamePlay.instance.ObjectBaseScale * _TotalColumnCount)) / 2f;
        ObjectMovePosition_X 	= 	-((boardHeight / 2f)) + (nextObjectTotalWidth + (GamePlay.instance.ObjectBaseScale / 2f));

        nextObjectTotalHeight 	= 	(boardWidth - (GamePlay.instance.ObjectBaseScale * _TotalRowCount)) / 2f;
        ObjectMovePosition_Y 	= 	((boardWidth / 2f)) - (nextObjectTotalHeight + (GamePlay.instance.ObjectBaseScale / 2f));
		if (9 - _TotalRowCount > 0) {
			ObjectMovePosition_Y = ObjectMovePosition_Y + (GamePlay.instance.ObjectBaseScale * ((9 - _TotalRowCount)/4f));
		}
		if (GamePlay.instance.objectives.Length > 5 && GamePlay.instance.objectives[5]) {
			ObjectMovePosition_Y += GamePlay.instance.ObjectBaseScale / 4f;
		} else {
			ObjectMovePosition_Y -= GamePlay.instance.ObjectBaseScale / 8f;
		}
        // Resizing the Mask object as per the Board width and height
        if (CurrentBoard == 1) {
			Transform 	MaskObject 	= GamePlayUI.instance.GamePlayRootPanel.transform.Find("MaskObject");
			if (MaskObject != null) {
				MaskObject.gameObject.SetActive(true);
				MaskObject.localPosition = new Vector3(MaskObject.localPosition.x, ObjectMovePosition_Y - 0.765f,
					MaskObject.localPosition.z);
			}

			Transform 	MaskObject2 	= GamePlayUI.instance.GamePlayRootPanel.transform.Find("MaskObject (1)");

			if (MaskObject2 != null) {
				MaskObject2.gameObject.SetActive(true);
				MaskObject2.localPosition = new Vector3(MaskObject.localPosition.x, -4.68f,
					MaskObject.localPosition.z);
			}

			MaskObject = GamePlayUI.instance.GamePlayRootPanel.transform.Find("MaskObject (2)");
			if (MaskObject != null) {
				MaskObject.gameObject.SetActive(true);
			}

			 MaskObject2 = GamePlayUI.instance.GamePlayRootPanel.transform.Find("MaskObject (3)");
			if (MaskObject2 != null) {
				MaskObject2.gameObject.SetActive(true);
			}

		}
	}
	
	/// <summary>
	/// Links each block to its up to eight neighbours. Boards are stacked in 9-row bands. For
	/// example, row 12 lies in the band of rows 9 to 17, because ceil(13/9)·9 − 9 = 9. On
	/// multi-board levels, rowBound counts the empty rows at the bottom of the block's band, and
	/// columnBound counts the fully empty columns at the right, so links stop before those cells.
	/// Every bounds test uses the form x == Clamp(x, 0, max), which holds only when 0 &lt;= x &lt;=
	/// max.
	/// </summary>
	void GetAdjacentJellys() {

			foreach (List<BlockManager> MBlockList in GamePlay.instance._BlockList) {
			foreach (BlockManager MBlock in MBlockList) {
				int columnBound = 0;
				int rowBound = 0;
				int boardFirstIDinBoard = Mathf.CeilToInt((MBlock._RowID + 1) / 9f) * 9 - 9;
				int boardLastIDinBoard = boardFirstIDinBoard + 9;
				// Quest mode treats the grid as one board from this row to TotalRowCount, so its
				// links below use only the plain grid limits.
				if (LevelReader.instance.CheckQuestMode) {
					boardFirstIDinBoard = MBlock._RowID;
					boardLastIDinBoard = GamePlay.instance.TotalRowCount;
				}
				// Single-board levels skip both scans, so rowBound and columnBound stay 0.
				if (GamePlayUI.instance.TotalBoard > 1) {
					for (int row = boardLastIDinBoard - 1; row >= boardFirstIDinBoard; row--) {
						bool emptyBlock = true;
						// A row counts as empty when every cell from column 1 to the last has
						// block type 0. Counting stops at the first row from the bottom that has a
						// cell.
						for (int col = GamePlay.instance.TotalColumnCount - 1; col > 0; col--) {
							if (GamePlay.instance._BlockList[row][col]._BlockType != 0) {
								emptyBlock = false;
								break;
							}
						}
						if (emptyBlock) {
							rowBound++;
						} else {
							break;
						}
					}
					// Same count for columns, from the rightmost column inward over the rows of
					// this band.
					for (int col = GamePlay.instance.TotalColumnCount - 1; col >= 0; col--) {
						bool emptyBlock = true;
						for (int row = boardLastIDinBoard - 1; row >= boardFirstIDinBoard; row--) {
							if (GamePlay.instance._BlockList[row][col]._BlockType != 0) {
								emptyBlock = false;
								break;
							}
						}
						if (emptyBlock) {
							columnBound++;
						} else {
							break;
						}
					}
				}
				// In quest mode all eight directions are linked whenever the neighbour index lies
				// inside the grid, with no band or empty-edge limits.
				if (LevelReader.instance.CheckQuestMode) {
						if ((MBlock._RowID + 1) == Mathf.Clamp(
							MBlock._RowID + 1,
							0,
							GamePlay.instance.TotalRowCount - 1
						)) {
							if ((MBlock._ColumnID - 1) == Mathf.Clamp(
								MBlock._ColumnID - 1,
								0,
								GamePlay.instance.TotalColumnCount - 1
							)) {
								MBlock.initLeftDownAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID + 1][MBlock._ColumnID - 1]);
							}
							if ((MBlock._ColumnID + 1) == Mathf.Clamp(
									MBlock._ColumnID + 1,
									0,
									GamePlay.instance.TotalColumnCount - 1
								)) {
								MBlock.initRightDownAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID + 1][MBlock._ColumnID + 1]);
							}
						}
						if ((MBlock._RowID - 1) == Mathf.Clamp(
								MBlock._RowID - 1,
								0,
								GamePlay.instance.TotalRowCount - 1
							)) {
							if ((MBlock._ColumnID - 1) == Mathf.Clamp(
									MBlock._ColumnID - 1,
									0,
									GamePlay.instance.TotalColumnCount - 1
								)) {
								MBlock.initLeftUpperAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID - 1][MBlock._ColumnID - 1]);
							}
							if ((MBlock._ColumnID + 1) == Mathf.Clamp(
									MBlock._ColumnID + 1,
									0,
									GamePlay.instance.TotalColumnCount - 1
								)) {
								MBlock.initRightUpperAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID - 1][MBlock._ColumnID + 1]);
							}
						}
						if (MBlock._ColumnID == 0) {
							if ((MBlock._ColumnID + 1) == Mathf.Clamp(
									MBlock._ColumnID + 1,
									0,
									GamePlay.instance.TotalColumnCount - 1
								)) {
								MBlock.initRightAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID][MBlock._ColumnID + 1]);
							}
						} else if (MBlock._ColumnID == GamePlay.instance.TotalColumnCount - 1) {
							if ((MBlock._ColumnID - 1) == Mathf.Clamp(
									MBlock._ColumnID - 1,
									0,
									GamePlay.instance.TotalColumnCount - 1
								)) {
								MBlock.initLeftAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID][MBlock._ColumnID - 1]);
							}
						} else {
							if ((MBlock._ColumnID - 1) == Mathf.Clamp(
									MBlock._ColumnID - 1,
									0,
									GamePlay.instance.TotalColumnCount - 1
								)) {
								MBlock.initLeftAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID][MBlock._ColumnID - 1]);
							}
							if ((MBlock._ColumnID + 1) == Mathf.Clamp(
									MBlock._ColumnID + 1,
									0,
									GamePlay.instance.TotalColumnCount - 1
								)) {
								MBlock.initRightAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID][MBlock._ColumnID + 1]);
							}
						}

						if (MBlock._RowID == 0) {
							if ((MBlock._RowID + 1) == Mathf.Clamp(
									MBlock._RowID + 1,
									0,
									GamePlay.instance.TotalRowCount - 1
								)) {
								MBlock.initDownAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID + 1][MBlock._ColumnID]);
							}
						} else if (MBlock._RowID == GamePlay.instance.TotalRowCount - 1) {
							if ((MBlock._RowID - 1) == Mathf.Clamp(
									MBlock._RowID - 1,
									0,
									GamePlay.instance.TotalRowCount - 1
								)) {
								MBlock.initUpAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID - 1][MBlock._ColumnID]);
							}
						} else {
							if ((MBlock._RowID + 1) == Mathf.Clamp(
									MBlock._RowID + 1,
									0,
									GamePlay.instance.TotalRowCount - 1
								)) {
								MBlock.initDownAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID + 1][MBlock._ColumnID]);
							}
							if ((MBlock._RowID - 1) == Mathf.Clamp(
									MBlock._RowID - 1,
									0,
									GamePlay.instance.TotalRowCount - 1
								)) {
								MBlock.initUpAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID - 1][MBlock._ColumnID]);
							}
						}
				} else {
					// initialize DownAdjacentBlock and left down and right down 
					if ((MBlock._RowID + 1) == Mathf.Clamp(
							MBlock._RowID + 1,
							0,
							GamePlay.instance.TotalRowCount - 1 - rowBound + (GamePlayUI.instance.TotalBoard - 1) * 9
						)) {
						if ((MBlock._ColumnID - 1) == Mathf.Clamp(
								MBlock._ColumnID - 1,
								0,
								GamePlay.instance.TotalColumnCount - 1 - columnBound
							) &&
							MBlock._RowID != GamePlay.instance.TotalRowCount - 1 + (Mathf.CeilToInt((MBlock._RowID + 1) / 9f) - 1) * 9 - rowBound) {
							MBlock.initLeftDownAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID + 1][MBlock._ColumnID - 1]);
						}
						if ((MBlock._ColumnID + 1) == Mathf.Clamp(
								MBlock._ColumnID + 1,
								0,
								GamePlay.instance.TotalColumnCount - 1 - columnBound
							) &&
							MBlock._RowID != GamePlay.instance.TotalRowCount - 1 + (Mathf.CeilToInt((MBlock._RowID + 1) / 9f) - 1) * 9 - rowBound) {
							MBlock.initRightDownAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID + 1][MBlock._ColumnID + 1]);
						}
					}

					// initialize UpAdjacentBlock and left up and right up 
					if ((MBlock._RowID - 1) == Mathf.Clamp(
							MBlock._RowID - 1,
							0,
							GamePlay.instance.TotalRowCount - 1 + (GamePlayUI.instance.TotalBoard - 1) * 9
						)) {
						if ((MBlock._ColumnID - 1) == Mathf.Clamp(
								MBlock._ColumnID - 1,
								0,
								GamePlay.instance.TotalColumnCount - 1 - columnBound
							) &&
							MBlock._RowID != (Mathf.CeilToInt((MBlock._RowID + 1) / 9f) - 1) * 9) {
							MBlock.initLeftUpperAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID - 1][MBlock._ColumnID - 1]);
						}
						if ((MBlock._ColumnID + 1) == Mathf.Clamp(
								MBlock._ColumnID + 1,
								0,
								GamePlay.instance.TotalColumnCount - 1 - columnBound
							) &&
							MBlock._RowID != (Mathf.CeilToInt((MBlock._RowID + 1) / 9f) - 1) * 9) {
							MBlock.initRightUpperAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID - 1][MBlock._ColumnID + 1]);
						}
					}

					// initialize RightAdjacentBlock and LeftAdjacentBlock
					if (MBlock._ColumnID == 0) {
						if ((MBlock._ColumnID + 1) == Mathf.Clamp(
								MBlock._ColumnID + 1,
								0,
								GamePlay.instance.TotalColumnCount - 1 - columnBound
							)) {
							MBlock.initRightAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID][MBlock._ColumnID + 1]);
						}
					} else if (MBlock._ColumnID == GamePlay.instance.TotalColumnCount - 1) {
						if ((MBlock._ColumnID - 1) == Mathf.Clamp(
								MBlock._ColumnID - 1,
								0,
								GamePlay.instance.TotalColumnCount - 1 - columnBound
							)) {
							MBlock.initLeftAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID][MBlock._ColumnID - 1]);
						}
					} else {
						if ((MBlock._ColumnID - 1) == Mathf.Clamp(
								MBlock._ColumnID - 1,
								0,
								GamePlay.instance.TotalColumnCount - 1 - columnBound
							)) {
							MBlock.initLeftAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID][MBlock._ColumnID - 1]);
						}
						if ((MBlock._ColumnID + 1) == Mathf.Clamp(
								MBlock._ColumnID + 1,
								0,
								GamePlay.instance.TotalColumnCount - 1 - columnBound
							)) {
							MBlock.initRightAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID][MBlock._ColumnID + 1]);
						}
					}

					// initialize DownAdjacentBlock and UpAdjacentBlock
					if (MBlock._RowID == 0) {
						if ((MBlock._RowID + 1) == Mathf.Clamp(
								MBlock._RowID + 1,
								0,
								GamePlay.instance.TotalRowCount - 1 - rowBound + (GamePlayUI.instance.TotalBoard - 1) * 9
							) &&
							MBlock._RowID != GamePlay.instance.TotalRowCount - 1 + (Mathf.CeilToInt((MBlock._RowID + 1) / 9f) - 1) * 9) {
							MBlock.initDownAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID + 1][MBlock._ColumnID]);
						}
					} else if (MBlock._RowID == GamePlay.instance.TotalRowCount - 1 + (GamePlayUI.instance.TotalBoard - 1) * 9) {
						if ((MBlock._RowID - 1) == Mathf.Clamp(
								MBlock._RowID - 1,
								0,
								GamePlay.instance.TotalRowCount - 1 + (GamePlayUI.instance.TotalBoard - 1) * 9
							) &&
							MBlock._RowID != (Mathf.CeilToInt((MBlock._RowID + 1) / 9f) - 1) * 9) {
							MBlock.initUpAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID - 1][MBlock._ColumnID]);
						}
					} else {
						if ((MBlock._RowID + 1) == Mathf.Clamp(
								MBlock._RowID + 1,
								0,
								GamePlay.instance.TotalRowCount - 1 - rowBound + (GamePlayUI.instance.TotalBoard - 1) * 9
							) &&
							MBlock._RowID != GamePlay.instance.TotalRowCount - 1 + (Mathf.CeilToInt((MBlock._RowID + 1) / 9f) - 1) * 9 - rowBound) {
							MBlock.initDownAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID + 1][MBlock._ColumnID]);
						}
						if ((MBlock._RowID - 1) == Mathf.Clamp(
								MBlock._RowID - 1,
								0,
								GamePlay.instance.TotalRowCount - 1 + (GamePlayUI.instance.TotalBoard - 1) * 9
							) &&
							MBlock._RowID != (Mathf.CeilToInt((MBlock._RowID + 1) / 9f) - 1) * 9) {
							MBlock.initUpAdjacentBlock(GamePlay.instance._BlockList[MBlock._RowID - 1][MBlock._ColumnID]);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Plays only when sound is enabled. It waits the delay scaled by TimeDecreaseFactor, then
	/// plays a one-shot on this object's AudioSource, so overlapping clips do not cut each other
	/// off.
	/// </summary>
	IEnumerator PlayClip(AudioClip CurrentClip, float Delay) {
        if (LannoLin.Controllers.AudioManager.isSoundEnabled){
			yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * Delay);
			GetComponent<AudioSource>().PlayOneShot(CurrentClip);
		}
	}

	/// <summary>
	/// Called when leaving a board. First, if this is the latest unlocked level, it has never been
	/// scored and the game is not complete, it reads what was left on each objective slot into
	/// RemainingObjectives and updates this difficulty's average. Then it always resets the view to
	/// board 1 and destroys the board's blocks, candies, pooled objects, sticks, extra boards,
	/// paths and border pieces, and resets the objective slots. Destroy is deferred to the end of
	/// the frame, so enumerating a Transform while destroying its children visits them all.
	/// </summary>
	public void RemoveBoardData() {
		List<objectiveStatus> objectiveIdList = new List<objectiveStatus>();
		string currentObjectiveIdList = string.Empty;
		 LevelData data = null;
		// In a special episode the themed last-unlocked level is compared. Otherwise the normal
		// last-unlocked level is used. If neither matches, data stays null and the statistics part
		// is skipped.
		if(EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode && UserProfile.CurrentLevel == UserProfile.Theme_LastUnlokedLevel)
		{
			 data = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, true);
		}
		else if(UserProfile.CurrentLevel == UserProfile.LastUnlokedLevel){
			 data = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel);
		}
		if (data != null && data.LevelScore <= 0 && GamePlayUI.instance != null && GamePlay.instance != null && !GamePlay.instance.gameComplete) {
			foreach (Transform tempObjective in GamePlayUI.instance.ObjectiveRoot)
			{
				if (tempObjective.gameObject.activeSelf && tempObjective.name != "img-gameobjective-44" && tempObjective.name != "bossObj")
				{
					// Each ordinary slot adds its count followed by "_". A count of 0 or below
					// marks the objective collected. int.Parse throws if the count text is not a
					// number.
					string objectiveId = tempObjective.Find("img-objective").GetComponent<Image>().sprite.name;
					string objectiveCount = tempObjective.Find("txt-Count").GetComponent<Text>().text;
					bool isCollected = int.Parse(objectiveCount) <= 0 ? true : false;
					objectiveIdList.Add(new objectiveStatus(objectiveId, objectiveCount, isCollected));
					currentObjectiveIdList += objectiveCount;
					currentObjectiveIdList += "_";
				}
				else if (tempObjective.gameObject.activeSelf && tempObjective.name == "img-gameobjective-44")
				{
					// A goal-path slot restarts the string at "0" and adds the path cells left on
					// the current and later boards. For example, with CurrentBoard 2 of 3 and path
					// counts 4, 6 and 3, the result is "9,".
					currentObjectiveIdList = "0";

					for (int i = GamePlayUI.instance.CurrentBoard; i <= GamePlayUI.instance.TotalBoard; i++)
					{
						currentObjectiveIdList = (int.Parse(currentObjectiveIdList) + GamePlay.instance.NewGoalPathBlockList[i - 1].Count).ToString();
					}
					currentObjectiveIdList += ",";
				}
				else if (tempObjective.gameObject.activeSelf && tempObjective.name == "bossObj")
				{
					// A boss slot replaces everything with the health bar text and ends the scan.
					currentObjectiveIdList = GamePlay.instance.healthBar.transform.parent.Find("HealthBarText").gameObject.GetComponent<Text>().text;
					break;
				}

				}
			// "%" is removed. When bossNo is 0 the trailing "_" or "," is dropped. For example,
			// counts 5 and 0 give "5_0_", which becomes "5_0".
			currentObjectiveIdList = currentObjectiveIdList.Replace("%", string.Empty).Trim();
			if(currentObjectiveIdList.Length > 0 && GamePlay.instance.bossNo == 0) {
				currentObjectiveIdList = currentObjectiveIdList.Substring(0, currentObjectiveIdList.Length - 1);
			}
			data.RemainingObjectives = GetNewRemainingObjective(data.RemainingObjectives, currentObjectiveIdList);
			
			// Regular-objective levels store all averages as 0. Other levels update only the
			// average for the current difficulty prefix.
			if (GamePlayUI.instance.thisLevelObjective.Equals(ObjectiveMode.Regular))
			{
				data.E_AverageRemainingObj = 0;
				data.EM_AverageRemainingObj = 0;
				data.M_AverageRemainingObj = 0;
				data.MP_AverageRemainingObj = 0;
				data.H_AverageRemainingObj = 0;
			}
			else
			{
				switch (GamePlayUI.instance.levelTypePrefix)
				{
					case "E":
						data.E_AverageRemainingObj = GetAverageRemainingObj(data.RemainingObjectives);
						break;
					case "EM":
						data.EM_AverageRemainingObj = GetAverageRemainingObj(data.RemainingObjectives);

						break;
					case "M":
						data.M_AverageRemainingObj = GetAverageRemainingObj(data.RemainingObjectives);

						break;
					case "MP":
						data.MP_AverageRemainingObj = GetAverageRemainingObj(data.RemainingObjectives);
						break;
					case "H":
						data.H_AverageRemainingObj = GetAverageRemainingObj(data.RemainingObjectives);
						break;
				}
			}

			UserProfile.instance.UpdateLevelData(data, true, (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode));
		}
		if (GamePlayUI.instance != null) {

			// If a later board was showing, the root references are pointed back at the first
			// "Board" and it is made active again, so the clean-up below runs on board 1's roots.
			if(GamePlayUI.instance.TotalBoard > 1 && GamePlayUI.instance.CurrentBoard > 1) {
				instance.gameBoard = instance.transform.Find("Board").gameObject;
				instance._BlockRoot = instance.gameBoard.transform.Find("_BlockRoot").transform;
				instance._Temp = instance.gameBoard.transform.Find("_Temp").transform;
				instance._CandyRoot = instance.gameBoard.transform.Find("_CandyRoot").transform;
				instance._GarbaseRoot = instance.gameBoard.transform.Find("_GarbaseRoot").transform;
				instance.gameBoard.SetActive(true);
			}

			// RESET BOARD CURRENT TO DEFAULT BOARD 
			GamePlayUI.instance.CurrentBoard = 1;
			
			if (GamePlay.instance != null) {
				GamePlay.instance.LevelScoreTxt.text = "0";
			}
			GamePlayUI.instance.FishCharacter.Clear();
			foreach(Transform t in _BlockRoot) {
				Destroy(t.gameObject);
			}
			foreach(Transform t in _CandyRoot) {
				Destroy(t.gameObject);
			}
			foreach(Transform t in _Temp) {
				Destroy(t.gameObject);
			}
			foreach(Transform t in _GarbaseRoot) {
				Destroy(t.gameObject);
			}
			
			foreach(Transform t in gameBoard.transform) {
				if (t.name == "Stick(Clone)") {
					Destroy(t.gameObject);
				}
			}

			// Extra boards are named "Board_2" and up, and the path between board n−1 and board n
			// is "Path_(n−1)".
			for(int boardNo = 2; boardNo <= GamePlayUI.instance.TotalBoard; boardNo++) {
				if(transform != null && transform.Find("Board_" + boardNo) != null) {
					Destroy(transform.Find("Board_" + boardNo).gameObject);
				}
				if (transform != null && transform.Find("Path_" + (boardNo - 1)) != null) {
					Destroy(transform.Find("Path_" + (boardNo - 1)).gameObject);
				}
			}
			// Slots are renamed "objective-1", "objective-2", and so on in child order. They are
			// hidden with their count and icon restored, and their tweens are stopped.
			int i = 1;
			foreach (Transform t in GamePlayUI.instance.ObjectiveRoot) {
				iTween.Stop(t.gameObject, true);
				t.gameObject.SetActive(false);
				t.name = "objective-" + i;
				t.Find("txt-Count").gameObject.SetActive(true);
				t.Find("img-objective").GetComponent<Image>().enabled = true;
				t.Find("img-objective/img-status").gameObject.SetActive(false);

				if (t.Find("img-objective/coin_objective") != null) {
					Destroy(t.Find("img-objective/coin_objective").gameObject);
				}
				i++;
			}
			if (GamePlay.instance.transform.Find("Border") != null) {
				for (int j = 0; j < GamePlay.instance.transform.Find("Border").childCount; j++) {
					Destroy(GamePlay.instance.transform.Find("Border").GetChild(j).gameObject);	
				}
			}

			GamePlayUI.instance.StickBarContainer.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// RemainingObjectives holds ";"-separated components, each a difficulty prefix, "_", then
	/// ","-separated entries. An empty or "0" string becomes a single new component. Otherwise the
	/// entry is appended to the component for the current prefix, or a new component is added. For
	/// example, "E_5;M_3" with prefix M and new value "2" gives "E_5;M_3,2", and "0" with prefix H
	/// and value "4" gives "H_4".
	/// </summary>
	public string GetNewRemainingObjective(string oldRemainingObj, string newRemainingObj) {
		string[] treasureComponents = oldRemainingObj.Split(';');
		bool isAdded = false;
		if (treasureComponents.Length > 0 && treasureComponents[0] != "0" && treasureComponents[0] != string.Empty) {
			foreach (string treasureComponent in treasureComponents) {
				string[] typeVsEntry = treasureComponent.Split('_');
				if (typeVsEntry.Length > 1 && typeVsEntry[0] == GamePlayUI.instance.levelTypePrefix) {
					string newTreasureComponent = treasureComponent + "," + newRemainingObj;
					oldRemainingObj = oldRemainingObj.Replace(treasureComponent, newTreasureComponent);
					isAdded = true;
					break;
				}
			}
			if (!isAdded) {
				oldRemainingObj = oldRemainingObj + ";" + GamePlayUI.instance.levelTypePrefix + "_" + newRemainingObj;
			}
		} else {
			oldRemainingObj = GamePlayUI.instance.levelTypePrefix + "_" + newRemainingObj;
		}
		return oldRemainingObj;
	}
	/// <summary>
	/// Returns the whole-number mean of the entries stored for the current prefix. For example,
	/// "M_3,2" gives (3+2)/2 = 2, with integer division dropping the fraction. A single entry such
	/// as "M_7" is parsed directly and gives 7, and throws if it is not a number. An empty or "0"
	/// string, or no matching prefix, gives 0.
	/// </summary>
	private int GetAverageRemainingObj(string remainingObj)
	{
		string[] treasureComponents = remainingObj.Split(';');
		int totalRemainingObj = 0;
		int average = 0;
		// Get remaining objectives
		if (treasureComponents.Length > 0 && treasureComponents[0] != "0" && treasureComponents[0] != string.Empty)
		{
			foreach (string treasureComponent in treasureComponents)
			{
				string[] typeVsEntry = treasureComponent.Split('_');
				if (typeVsEntry.Length > 1 && GamePlayUI.instance.levelTypePrefix == typeVsEntry[0])
				{
					string[] objective = typeVsEntry[1].Split(',');
					if (objective.Length > 1)
					{
						foreach (string entry in objective)
						{
							totalRemainingObj += entry.TryParseInt();
						}
						average = totalRemainingObj / objective.Length;
						return average;
					}
					else
					{
						average = int.Parse(typeVsEntry[1]);
						return average;
					}
				}
			}
		}
        return average;
	}
    /// <summary>
    /// Computes the same mean for the current prefix, parsing with int.Parse so a non-number
    /// throws. It then writes "prefix_mean" into avgRemainingObj, replacing the component with that
    /// prefix or appending one. For example, remaining "M_4,6" with average string "E_2;M_1" gives
    /// "E_2;M_5". When remainingObj is empty or "0", that value is returned unchanged.
    /// </summary>
    private string GetAverageRemainingObj(string remainingObj, string avgRemainingObj)
	{
		string[] treasureComponents = remainingObj.Split(';');
		int totalRemainingObj = 0;
		int average = 0;
		bool isAdded = false;
		// Get remaining objectives
		if (treasureComponents.Length > 0 && treasureComponents[0]!="0" && treasureComponents[0] != string.Empty)
		{
			foreach (string treasureComponent in treasureComponents)
			{
				string[] typeVsEntry = treasureComponent.Split('_');
				if (typeVsEntry.Length > 1 && GamePlayUI.instance.levelTypePrefix == typeVsEntry[0])
				{
					string[] objective = typeVsEntry[1].Split(',');
					if (objective.Length > 1)
					{
						foreach (string entry in objective)
						{
							totalRemainingObj += int.Parse(entry);
						}
						average = totalRemainingObj / objective.Length;
						break;
					}
					else
					{
						average = int.Parse(objective[0]);
						break;
					}
				}
			}

			string[] avgTreasureComponents = avgRemainingObj.Split(';');
			if (avgTreasureComponents.Length > 0)
			{
				foreach (string treasureComponent in avgTreasureComponents)
				{
					string[] typeVsEntry = treasureComponent.Split('_');
					if (typeVsEntry[0] == GamePlayUI.instance.levelTypePrefix)
					{
						string newTreasureComponent = GamePlayUI.instance.levelTypePrefix + "_" + average.ToString();
						avgRemainingObj = avgRemainingObj.Replace(treasureComponent, newTreasureComponent);
						isAdded = true;
						break;
					}
				}
				if (!isAdded)
				{
					if (avgRemainingObj != "0" && avgRemainingObj!= string.Empty)
					{
						avgRemainingObj = avgRemainingObj + ";" + GamePlayUI.instance.levelTypePrefix + "_" + average.ToString();
					}
					else
					{
						avgRemainingObj = GamePlayUI.instance.levelTypePrefix + "_" + average.ToString();
					}
				}
			}
		}
		else
		{
			avgRemainingObj = remainingObj;
		}
		return avgRemainingObj;
	}

	/// <summary>
	/// Averages stored leftovers over the total retry count. When that count is 1 or less, it
	/// returns RemainingObjectives with "%" removed, and also writes that value back to data.
	/// </summary>
	private string AverageOfRemainingObjectives(LevelData data, ObjectiveMode mode) {
		List<List<string>> remainingObjectivesList = new List<List<string>>();
		int firstRemaining = 0;
		float calcRemaining;
		string Remaining = string.Empty;
		int sum = data.EasyLevelRetry 
					+ data.HardLevelRetry
					+ data.MediumLevelRetry
					+ data.MediumPlusLevelRetry
					+ data.EasyMediumLevelRetry + data.SpecialLevelRetry;

		if (sum > 1) {

			if (mode.Equals(ObjectiveMode.Regular)) {
				// For regular objectives, each ";" component is split on "_", and field i is
				// summed across components and divided by the retry count, rounded down. For
				// example, "4_2;6_0" with 2 retries gives 10/2 and 2/2, so "5_1". Every component
				// must have at least as many fields as the first one, and a field that is not a
				// number counts as 0.
				string[] remainings = data.RemainingObjectives.Split(';');
				foreach (string objective in remainings) {
					List<string> numbers = new List<string>();
					string[] indexed = objective.Split('_');
					if (indexed != null && indexed.Length > 0) {

						foreach (string no in indexed) {
							numbers.Add(no);
						}
						remainingObjectivesList.Add(numbers);
					}
				}
				firstRemaining = remainingObjectivesList[0].Count;
				for (int i = 0; i < firstRemaining; i++) {
					float total = 0;
					foreach (List<string> listCount in remainingObjectivesList) {
						int numberInt = 0;
						int.TryParse(listCount[i], out numberInt);
						total += numberInt;
					}
					calcRemaining = Mathf.Floor(total / (float)sum);
					Remaining += calcRemaining.ToString();
					if (i != firstRemaining - 1) {
						Remaining += "_";
					}
				}
			} else if (mode.Equals(ObjectiveMode.Boss1) || mode.Equals(ObjectiveMode.Boss2) || mode.Equals(ObjectiveMode.Boss3)) {
				// For boss modes, "%" is stripped, the ";" parts are summed and the sum is divided
				// by the retry count as integers. For example, "40;20" with 3 retries gives 20.
				int total = 0;
				string remainings = data.RemainingObjectives;
				remainings = remainings.Trim();
				remainings = remainings.Replace("%", string.Empty);

				string[] boss = remainings.Split(';');

				foreach (string numbers in boss) {
					int numberInt = 0;
					int.TryParse(numbers, out numberInt);
					total += numberInt;
				}
				calcRemaining = Mathf.Floor((float)(total / sum));
				Remaining += calcRemaining.ToString();
			} else if (mode.Equals(ObjectiveMode.Cat) || 
				mode.Equals(ObjectiveMode.Caramel) || 
				mode.Equals(ObjectiveMode.Stone) || 
				mode.Equals(ObjectiveMode.RokCandy) || 
				mode.Equals(ObjectiveMode.Jelly) || 
				mode.Equals(ObjectiveMode.Bird) || 
				mode.Equals(ObjectiveMode.GummyRabbit) || 
				mode.Equals(ObjectiveMode.Gumball) || 
				mode.Equals(ObjectiveMode.Rabbit) || 
				mode.Equals(ObjectiveMode.Mold)) {
				// The listed objective modes sum the ";" parts the same way without stripping "%"
				// first. A mode outside all three groups leaves Remaining empty.
				int total = 0;
					string[] remainings = data.RemainingObjectives.Split(';');
					foreach (string numbers in remainings) {
						int numberInt = 0;
						int.TryParse(numbers, out numberInt);
						total += numberInt;
					}
				calcRemaining = Mathf.Floor((float)(total / sum));
				Remaining += calcRemaining.ToString();
			}
				Remaining = Remaining.Replace("%", string.Empty).Trim();
				return Remaining;
		}else {
			data.RemainingObjectives = data.RemainingObjectives.Replace("%", string.Empty).Trim();
			return data.RemainingObjectives;
		}
	}
}
