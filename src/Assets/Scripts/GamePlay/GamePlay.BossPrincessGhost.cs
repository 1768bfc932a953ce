/*
 * Handles the boss and special-block parts of a match round inside the partial GamePlay class.
 * reduceMoleHealth lowers the boss health bar. At zero it ends the level with score, quest
 * progress and a boss exit sequence; otherwise it may trigger a one-time dizziness animation.
 * checkForPrincessObjectiveCompletion finds princess groups whose blocks are all gone, clears them
 * directly or through a bird collection animation, updates the objective counter and then refills
 * the board. GetEndBlockOfGhost and the three SmartWay walks choose an upward route and record it
 * in HardSoftSpaceBlock. MoveGhost tweens the ghost along a block list and waits on the
 * CoinTrailAnim flag that destroyGhostTrail clears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using DG.Tweening;
using LannoLin;
using LannoLin.Controllers;
public partial class GamePlay : MonoBehaviour {
  /// <summary>
  /// Coroutine that subtracts helathCountToReduce percentage points from the health bar, whose
  /// Image fillAmount holds health as a fraction of 1. reduceMoleHealthBoolFlag stays true from
  /// entry until the closing 0.5 * TimeDecreaseFactor wait ends, so other code can see that a
  /// reduction is still running. The optional delay is scaled by TimeDecreaseFactor before the bar
  /// changes.
  /// </summary>
  public IEnumerator reduceMoleHealth(float helathCountToReduce,float delay=0f)
  {
    reduceMoleHealthBoolFlag = true;
    if(delay>0)
      yield return new WaitForSeconds((TimeDecreaseFactor)*(delay));
    // On defeat the bar's parent is destroyed, and Unity reports the destroyed healthBar child as
    // null. Later calls therefore skip straight to the closing wait.
    if(healthBar != null &&  (healthBar.GetComponent<Image>().fillAmount >= 0))
    {
      healthBar.transform.parent.Find("glow-image").gameObject.SetActive(true);

      // The fill fraction is turned into a 0-100 value before subtracting, then written back as a
      // fraction. Example: fill 0.455 gives 45.5; reducing by 10 leaves 35.5 and a fill of 0.355.
      float currentHealth = (healthBar.GetComponent<Image>().fillAmount)*100.0f;
      currentHealth -=helathCountToReduce;
      healthBar.GetComponent<Image>().fillAmount=(currentHealth/100.0f);
      // Only the displayed number is rounded. Any positive fractional value goes up to the next
      // whole percent, so 35.5 shows as 36 % and the text never reads 0 % while health remains.
      // Zero or below is clamped to 0 for both the text and the fill.
      if(currentHealth > 0 && ((currentHealth-(int)currentHealth) >0) ){
          currentHealth =((int)currentHealth + 1);
      }
      else if(currentHealth<=0){
        currentHealth = 0;
	      healthBar.GetComponent<Image>().fillAmount = 0f;
      }
      
      healthBar.transform.parent.Find("HealthBarText").gameObject.GetComponent<Text>().text=((Int32)currentHealth).ToString() +" %"; 
	    // Defeat path: the level is flagged complete, input is disabled, the power panel and pause
	    // button are hidden, and the health bar object is removed before any animation starts.
	    if(currentHealth <= 0)
      {
        Singleton<OrientationDetector>.Instance.LockOrientation(true);
        
        Destroy(healthBar.transform.parent.gameObject);
        objectives[8]=false; 
        powercombinationFlagGameComplete = true;
        gameComplete = true;

                         InputController.Instance.DisableInput();


                        GamePlayUI.instance.isPowerInUse = true;

        GamePlayUI.instance.HidePowerPanel();
	  GamePlayUI.instance.HidePauseButton();

        ColorToDisplayForBoss.Clear();

        // The reward depends on bossNo: 1 gives quest counter 5 and 5000 points, 2 gives counter 7
        // and 6000, and 3 gives counter 14 and 7000; any other value gives neither. Quest progress
        // counts only when the current level is the last unlocked one, so replaying an earlier
        // level adds score but no quest progress.
        if (bossNo == 1) {
          if (UserProfile.LastUnlokedLevel == UserProfile.CurrentLevel) {
            UserProfile.instance.questDetails_completed_count(5);

          }
          AddScore (5000, Vector3.zero);
        }
        else if (bossNo == 2) {
          if (UserProfile.LastUnlokedLevel == UserProfile.CurrentLevel) {
            UserProfile.instance.questDetails_completed_count(7);

          }
          AddScore (6000, Vector3.zero);
        }
        else if (bossNo == 3) {
          if (UserProfile.LastUnlokedLevel == UserProfile.CurrentLevel) {
            UserProfile.instance.questDetails_completed_count(14);

          }
          AddScore (7000, Vector3.zero);
        }
       
        yield return new WaitForSeconds(TimeDecreaseFactor * 0.5f);
       
        // After a half-step pause, only the first non-null controller among Boss1, Boss2 and Boss3
        // receives the level-complete call.
        if (Boss1AnimationController.instance != null) {
            Boss1AnimationController.instance.Boss1LevelComplete();
        } else if (Boss2AnimationController.instance != null) {
            Boss2AnimationController.instance.Boss2LevelComplete();
        } else if (Boss3AnimationController.instance != null) {
            Boss3AnimationController.instance.Boss3LevelComplete();
        }
        // bossShakePositionFlag is raised before the exit sequence. The boss character drops to
        // local y -1900 on an ease-in curve, then the UI root shakes.
        bossShakePositionFlag = true;
        yield return new WaitForSeconds(TimeDecreaseFactor * 0.71f);
          // The drop lasts 1 * TimeDecreaseFactor and the following wait is the same length, so
          // the shake starts once the boss has finished falling.
          iTween.MoveTo(GamePlayUI.instance.BossCharacter, iTween.Hash("isLocal", true, "y", -1900f, "time", TimeDecreaseFactor * 1f, "easetype", iTween.EaseType.easeInCubic));
        yield return new WaitForSeconds(TimeDecreaseFactor * 1f);
          iTween.ShakePosition(GamePlayUI.instance.gameObject,iTween.Hash("x", 0.15f, "y", 0.15f, "speed", SpeedIncreaseFactor * 0.3f, "easeType", iTween.EaseType.easeOutCirc, "loopType", iTween.LoopType.none, "oncompletetarget", this.gameObject, "oncomplete", "onBossShakePositionFlag"));
          // The flag is cleared by onBossShakePositionFlag through two routes: the shake's
          // oncomplete callback and this Invoke after 0.5 * TimeDecreaseFactor.
          Invoke("onBossShakePositionFlag",0.5f*TimeDecreaseFactor);
          // The column check must finish before the closing wait and the reset of
          // reduceMoleHealthBoolFlag.
          yield return StartCoroutine(CheckAllAffectedColumns(true));
      }
      else if(TotalReducedMoleHealth>=10 && calledDizzines == false)
      {
        // Dizziness plays only while calledDizzines is still false, once TotalReducedMoleHealth
        // has reached 10. BossDizzinessFlag is set to 1 before the first non-null boss controller
        // animates.
        calledDizzines = true;
        BossDizzinessFlag =1;
        if (Boss1AnimationController.instance != null) {
            Boss1AnimationController.instance.Boss1Dizziness();
        } else if (Boss2AnimationController.instance != null) {
            Boss2AnimationController.instance.Boss2Dizziness();
        } else if (Boss3AnimationController.instance != null) {
            Boss3AnimationController.instance.Boss3Dizziness();
        }
      }
    }
    yield return new WaitForSeconds(TimeDecreaseFactor * 0.5f);
    reduceMoleHealthBoolFlag = false;

  }
  /// <summary>
  /// Both iTween's oncomplete string and Invoke reach this method by name, so renaming it breaks
  /// both callers without a compile error.
  /// </summary>
  private void onBossShakePositionFlag()
  {
    bossShakePositionFlag = false;
  }
   /// <summary>
   /// Coroutine that settles princess groups whose tracked blocks are all gone. A group at index i
   /// counts as finished when princessBlocksList[i] is empty; its blocks are then read from
   /// princessBlocks[i]. completedPrincess stores finished indexes, so each group is rewarded once
   /// even if this runs again. Without the princess objective a group is cleared at once; with it,
   /// each finished group plays a timed bird animation, one group after another. If any group was
   /// cleared, the board is refilled and the columns are checked before returning.
   /// </summary>
   IEnumerator checkForPrincessObjectiveCompletion()
    {
        int cleared = 0;
        // Runs while the princess objective (objectives[4]) is still open, or always when the
        // level has no princess objective. The Length check keeps index 4 in range.
        if ((objectives.Length > 4 && objectives[4]) || !GameProcess.instance.isPrincessObjective) {
            int count = 0;
            // ordObj is the objective icon the bird flies to. With the princess objective active
            // it must be found, because its position is read for the final tween.
            Transform ordObjMain = ObjectiveRootContainer.Find("ObjPrincess");
            Transform ordObj = null;
            if(ordObjMain!=null)
            {
              ordObj = ordObjMain.Find("img-objective");
            }
            for (int i = 0; i < princessBlocksList.Count; i++) {
                // count ends as the number of groups that still have blocks, and becomes
                // princessCounter.
                if (princessBlocksList [i].Count > 0) {
                    count++;
                } else if (!completedPrincess.Contains (i)) {
                    completedPrincess.Add (i);
                    
                    List<BlockManager> blocklist = new List<BlockManager> ();
                    // A copy is taken because princessBlocks[i] is cleared later, while these
                    // blocks are still needed for scoring and matching.
                    blocklist = new List<BlockManager> (princessBlocks [i]);
                    if (!GameProcess.instance.isPrincessObjective) {
                        foreach (BlockManager block in blocklist) {
                            Transform princeHolder = block._Block.Find ("princess");
                            Destroy (princeHolder.gameObject);
                        }
                        princessBlocks [i].Clear ();
                        // Score is 1000 per block in the group, so a 4-block group gives 4000,
                        // added at the origin.
                        int score = 1000 * blocklist.Count;
                        Vector3 position = new Vector3 ();
                        AddScore (score, position);
                        addToMatchedBlock (blocklist, false, 0, false);
                        cleared++;
                    } else {
                       
                        // BirdCount picks the voice clip below: the first bird uses
                        // BirdHappyVoice1, the second BirdHappyVoice2, and every later one
                        // BirdHappyVoice3.
                        BirdCount += 1;
                        if (UserProfile.LastUnlokedLevel == UserProfile.CurrentLevel) {
                            UserProfile.instance.questDetails_completed_count(8);

                        }
                        Vector3 centerPoint = birdCenter (blocklist);
                        // The bird id comes from the tag of the first block's princess child,
                        // which int.Parse requires to be a whole number. The children are
                        // destroyed only after this read.
                        int id = int.Parse (blocklist [0]._Block.Find ("princess").tag);
                        foreach (BlockManager block in blocklist) {
                            Transform princeHolder = block._Block.Find ("princess");
                            Destroy (princeHolder.gameObject);
                        }
                        Vector3 pos = _BlockList [0] [0]._Block.position;

                        // Board centre: x is row 0's first-column x plus half the span to its last
                        // column, and y is the last row's y plus half the span up to row 0.
                        // Example: columns at x -3 and 3 and rows at y 4 and -2 give a centre of
                        // (0, 1).
                        Vector3 boardCenterPoint = new Vector3 (
						                                                      pos.x + (((_BlockList [0] [TotalColumnCount - 1]._Block.position.x) - (_BlockList [0] [0]._Block.position.x)) / 2.0f),
						                                                      _BlockList [TotalRowCount - 1] [0]._Block.position.y + (((_BlockList [0] [0]._Block.position.y - _BlockList [TotalRowCount - 1] [0]._Block.position.y)) / 2.0f),
						                                                      0
						                                              );

                        // The bird spawns at the group centre from birdCenter, at z -7, parented
                        // to this object with unit scale.
                        GameObject BirdCollectAnim = Instantiate (Resources.Load("GamePlay/BirdCollectAnim"))as GameObject;
                        BirdCollectAnim.GetComponent<BirdSpriteId>().birdId = id;
                        BirdCollectAnim.transform.SetParent(this.transform);
                        BirdCollectAnim.transform.localScale = Vector3.one;
                        BirdCollectAnim.transform.position = new Vector3(centerPoint.x,centerPoint.y,-7);

                        if(BirdCount ==1)
                        StartCoroutine(PlayClip(GamePlaySounds.instance.BirdHappyVoice1,0f));
                        else if(BirdCount ==2)
                        StartCoroutine(PlayClip(GamePlaySounds.instance.BirdHappyVoice2,0f));
                        else
                        StartCoroutine(PlayClip(GamePlaySounds.instance.BirdHappyVoice3,0f));

                      
                        // Timing, all scaled by TimeDecreaseFactor: 0.6 before the flight to the
                        // board centre, which takes 0.4. BlackBG, set to z -4.55, fades and the
                        // confetti starts 0.3 later; the trail and bird animator follow 0.2 after
                        // that, and the fly-off to the objective 1.1 after that.
                        yield return new WaitForSeconds(TimeDecreaseFactor *0.6f);
                        StartCoroutine(PlayClip(GamePlaySounds.instance.BirdCollect,0.5f));
                        StartCoroutine(PlayClip(GamePlaySounds.instance.BirdGoingUp,1.5f));
                        iTween.MoveTo(BirdCollectAnim,iTween.Hash("x",boardCenterPoint.x,"y",boardCenterPoint.y,"easeType",iTween.EaseType.linear,"time",TimeDecreaseFactor * 0.4f));
                        
                        yield return new WaitForSeconds(TimeDecreaseFactor *0.3f);

                        GamePlayUI.instance.BlackBG.transform.localPosition = new Vector3(0, 0, -4.55f);
                        ExtentionMenthods.FadeInAlpha(GamePlayUI.instance.BlackBG,0.3f,0.7f);
                        ExtentionMenthods.FadeOutAlpha(GamePlayUI.instance.BlackBG,0.2f,2f);
                        
                        BirdCollectAnim.transform.Find("bird_collect_confetti").gameObject.SetActive(true);
                        yield return new WaitForSeconds(TimeDecreaseFactor *0.2f);
                        // The trail child is chosen by the parsed id, so the prefab needs a
                        // bird_collect_trail_ child for every id a tag can carry.
                        BirdCollectAnim.transform.Find("bird_collect/bird/bird_collect_trail_"+id).gameObject.SetActive(true);
                        BirdCollectAnim.transform.Find("bird_collect/bird").GetComponent<Animator>().enabled=true;
                        yield return new WaitForSeconds(TimeDecreaseFactor * 1.1f);

                        // The group's blocks are queued in affectedBlockTemp and their columns in
                        // affectedColumns, each without duplicates, ready for the column check at
                        // the end.
                        for (int j = 0; j < blocklist.Count; j++) {
                            if (!affectedBlockTemp.Contains(blocklist[j]))
                                affectedBlockTemp.Add(blocklist[j]);
                            if (!affectedColumns.Contains(blocklist[j]._ColumnID))
                                affectedColumns.Add(blocklist[j]._ColumnID);
                        }
                       // The DOTween end value is set before CreateTween so the tween is built
                       // toward the objective icon. The movePlus and movePlusScsle tweens are then
                       // restarted and played by id.
                       BirdCollectAnim.GetComponent<DOTweenAnimation>().endValueV3 = new Vector3(ordObj.position.x,ordObj.position.y,-5);
                       BirdCollectAnim.GetComponent<DOTweenAnimation>().CreateTween();
                       
                       BirdCollectAnim.GetComponent<DOTweenAnimation>().DORestartById("movePlus");
                       BirdCollectAnim.GetComponent<DOTweenAnimation>().DOPlayById("movePlus");
                       BirdCollectAnim.GetComponent<DOTweenAnimation>().DORestartById("movePlusScsle");
                       BirdCollectAnim.GetComponent<DOTweenAnimation>().DOPlayById("movePlusScsle");
                       
                       
                         // The confetti scale tween's oncomplete calls destroyCollectBird by name
                         // after 0.9 * TimeDecreaseFactor, passing the bird and the icon in a
                         // collectCandyComplete.
                         iTween.ScaleTo(BirdCollectAnim.transform.Find("bird_collect_confetti").gameObject,iTween.Hash("x",1f,"y",1f,"time",TimeDecreaseFactor *0.9f,"easeType",iTween.EaseType.linear,"ignoretimescale",false,"oncompletetarget",this.gameObject,"oncomplete","destroyCollectBird","oncompleteparams",new collectCandyComplete(BirdCollectAnim,ordObj,null,0,null,null)));
                        // Scoring and matching are the same as in the direct path, but here they
                        // run only after the bird has left.
                        princessBlocks [i].Clear ();
                        AddScore (1000 * blocklist.Count, Vector3.zero);
                        addToMatchedBlock (blocklist, false, 0, false);
                        cleared++;
                    }
                }
            }
            // With no groups left, the objective is closed: objectives[4] becomes false, the
            // counter reads 0 and is hidden, and the check mark animates on the sibling
            // img-objective/img-status.
            princessCounter = count;
            if (princessCounter <= 0) {
                objectives [4] = false;
                if (princessTxt != null){
                    princessTxt.text = "0";
                    princessTxt.gameObject.SetActive(false);
                    StartCoroutine(rightMarkAnim(princessTxt.transform.parent.Find("img-objective/img-status").gameObject));

                 }
              } else {
                if (princessTxt != null)
                    princessTxt.text = princessCounter.ToString ();
            }
        }
        // Nothing is refilled unless this call cleared at least one group.
        if (cleared > 0) {
            // When the order objective (objectives[2]) is active, it is closed once orderNo holds
            // no entries.
            if (objectives [2]) {
                List<int> index = new List<int> ();
                index.Reverse ();
                foreach (int i in index) {
                    orderNo.RemoveAt (i);
                    orderCounts.RemoveAt (i);

                }
                if (orderNo.Count < 1) {
                    objectives [2] = false;
                }
            }
          
            // The refill runs in order, each step awaited: UpdateMatchBlocks, then
            // CheckAllAffectedColumns, then a 0.5 * TimeDecreaseFactor pause.
            yield return StartCoroutine(UpdateMatchBlocks (0,false,0,0,false,true));
            yield return StartCoroutine(CheckAllAffectedColumns(true));
            yield return new WaitForSeconds(TimeDecreaseFactor * 0.5f);
        }
    }

  

     /// <summary>
     /// Walks upward one block at a time, appends each chosen step to HardSoftSpaceBlock, and
     /// returns the block where the walk stops. A neighbour is open only if it exists, has block
     /// type 46 or 47, holds no candy, and MatchIndicator reports no stick between it and the
     /// current block. Diagonal choices are scored with the SmartWay walks, each started on a
     /// cleared MaxList. The scratch fields a1, a2, a3, big, c1 and c2 are left at zero whenever
     /// this recurses, so the next level starts clean.
     /// </summary>
     private BlockManager GetEndBlockOfGhost(BlockManager GhostBlock)
    {
        // Up is open, so each diagonal is compared against going straight up.
        if (GhostBlock._UpAdjacentBlock != null && (GhostBlock._UpAdjacentBlock._BlockType == 47 || GhostBlock._UpAdjacentBlock._BlockType == 46) && GhostBlock._UpAdjacentBlock._Candy == null && GhostBlock._UpAdjacentBlock._BlockType > 1 && !MatchIndicator.instance.StickInbetween(GhostBlock, GhostBlock._UpAdjacentBlock)) {

            if (GhostBlock._LeftUpperAdjacentBlock != null && (GhostBlock._LeftUpperAdjacentBlock._BlockType == 47 || GhostBlock._LeftUpperAdjacentBlock._BlockType == 46) && GhostBlock._LeftUpperAdjacentBlock._Candy == null && GhostBlock._LeftUpperAdjacentBlock._BlockType > 1 && !MatchIndicator.instance.StickInbetween (GhostBlock, GhostBlock._LeftUpperAdjacentBlock)) {
                MaxList.Clear ();
                a1 = SmartWayLeft (GhostBlock._LeftUpperAdjacentBlock);
            }
            if (GhostBlock._RightUpperAdjacentBlock != null && (GhostBlock._RightUpperAdjacentBlock._BlockType == 47 || GhostBlock._RightUpperAdjacentBlock._BlockType == 46) && GhostBlock._RightUpperAdjacentBlock._Candy == null && GhostBlock._RightUpperAdjacentBlock._BlockType > 1 && !MatchIndicator.instance.StickInbetween (GhostBlock, GhostBlock._RightUpperAdjacentBlock)) {
                MaxList.Clear ();
                a2 = SmartWayRight (GhostBlock._RightUpperAdjacentBlock);
            }
            // Both diagonals are open, so a3 scores the up walk and the largest score wins. Up
            // wins any tie it is part of, then left beats right. With a1 3, a2 5, a3 4 the walk
            // takes the right diagonal; with 5, 5, 4 it takes the left.
            if (a1 != 0 && a2 != 0) {
              
                MaxList.Clear ();
                a3 = SmartWayUp (GhostBlock._UpAdjacentBlock);
               
                big = a1 > a2 ? a1 > a3 ? a1 : a3 : a2 > a3 ? a2 : a3;
                if (big==a1 && big==a2 && big==a3){
                  a1 = 0;
                  a2 = 0;
                  a3 = 0;
                  big = 0;
                  HardSoftSpaceBlock.Add(GhostBlock._UpAdjacentBlock);
                  return GetEndBlockOfGhost(GhostBlock._UpAdjacentBlock);
                }
                if (big == a3) {
                    a1 = 0;
                    a2 = 0;
                    a3 = 0;
                    big = 0;
                    HardSoftSpaceBlock.Add(GhostBlock._UpAdjacentBlock);
                    return GetEndBlockOfGhost(GhostBlock._UpAdjacentBlock);
                } else if (big == a1) {
                    a1 = 0;
                    a2 = 0;
                    a3 = 0;
                    big = 0;
                    HardSoftSpaceBlock.Add(GhostBlock._LeftUpperAdjacentBlock);
                    return GetEndBlockOfGhost(GhostBlock._LeftUpperAdjacentBlock);
                } else {
                    a1 = 0;
                    a2 = 0;
                    a3 = 0;
                    big = 0;
                    HardSoftSpaceBlock.Add(GhostBlock._RightUpperAdjacentBlock);
                    return GetEndBlockOfGhost(GhostBlock._RightUpperAdjacentBlock);
                }
            } else if (a1 != 0 && a2 == 0) {
                // Only the left diagonal is open. It must beat the up score strictly, so equal
                // scores go up.
                MaxList.Clear ();
                a3 = SmartWayUp (GhostBlock._UpAdjacentBlock);
                if (a1 > a3) {
                    a1 = 0;
                    a3 = 0;
                    HardSoftSpaceBlock.Add(GhostBlock._LeftUpperAdjacentBlock);
                    return GetEndBlockOfGhost(GhostBlock._LeftUpperAdjacentBlock);
                } else {
                    a1 = 0;
                    a3 = 0;
                    HardSoftSpaceBlock.Add(GhostBlock._UpAdjacentBlock);
                    return GetEndBlockOfGhost(GhostBlock._UpAdjacentBlock);
                }
            } else if (a2 != 0 && a1 == 0) {
                // Only the right diagonal is open; the same strict rule applies, so ties go up.
                MaxList.Clear ();
                a3 = SmartWayUp (GhostBlock._UpAdjacentBlock);
                if (a2 > a3) {
                    a2 = 0;
                    a3 = 0;
                    HardSoftSpaceBlock.Add(GhostBlock._RightUpperAdjacentBlock);
                    return GetEndBlockOfGhost(GhostBlock._RightUpperAdjacentBlock);
                } else {
                    a2 = 0;
                    a3 = 0;
                    HardSoftSpaceBlock.Add(GhostBlock._UpAdjacentBlock);
                    return GetEndBlockOfGhost(GhostBlock._UpAdjacentBlock);
                }
            } else {
                // Neither diagonal produced a score, so the walk goes straight up.
                HardSoftSpaceBlock.Add(GhostBlock._UpAdjacentBlock);
                return GetEndBlockOfGhost (GhostBlock._UpAdjacentBlock);
            }
        }
        else
        {
          // Up is blocked and the left diagonal is open. Right is scored only if open, and left is
          // scored only if right produced a score. Right wins only with a strictly higher score,
          // so a closed right (c1 0) or a tie sends the walk left.
          if(GhostBlock._LeftUpperAdjacentBlock != null && (GhostBlock._LeftUpperAdjacentBlock._BlockType == 47 || GhostBlock._LeftUpperAdjacentBlock._BlockType == 46)&& GhostBlock._LeftUpperAdjacentBlock._Candy == null && GhostBlock._LeftUpperAdjacentBlock._BlockType > 1 && !MatchIndicator.instance.StickInbetween(GhostBlock, GhostBlock._LeftUpperAdjacentBlock))
          {
            if(GhostBlock._RightUpperAdjacentBlock != null && (GhostBlock._RightUpperAdjacentBlock._BlockType == 47  || GhostBlock._RightUpperAdjacentBlock._BlockType == 46) && GhostBlock._RightUpperAdjacentBlock._Candy == null && GhostBlock._RightUpperAdjacentBlock._BlockType > 1 && !MatchIndicator.instance.StickInbetween(GhostBlock, GhostBlock._RightUpperAdjacentBlock))
            {
              MaxList.Clear();
              c1= SmartWayRight(GhostBlock._RightUpperAdjacentBlock);
            }
            if(c1 != 0)
            {
              MaxList.Clear();
              c2=SmartWayLeft(GhostBlock._LeftUpperAdjacentBlock);
            }
            if(c1 > c2)
            {
              MaxList.Clear();
              c1=0;
              c2=0;
              HardSoftSpaceBlock.Add(GhostBlock._RightUpperAdjacentBlock);
              return GetEndBlockOfGhost(GhostBlock._RightUpperAdjacentBlock);
            }
            else
            {
              c1=0;
              c2=0;
              HardSoftSpaceBlock.Add(GhostBlock._LeftUpperAdjacentBlock);
              return GetEndBlockOfGhost(GhostBlock._LeftUpperAdjacentBlock);
            }
          }
        }
        // Up and the left diagonal are blocked, so the right diagonal is taken if it is open.
        if(GhostBlock._RightUpperAdjacentBlock != null && (GhostBlock._RightUpperAdjacentBlock._BlockType == 47  || GhostBlock._RightUpperAdjacentBlock._BlockType == 46) && GhostBlock._RightUpperAdjacentBlock._Candy == null && GhostBlock._RightUpperAdjacentBlock._BlockType > 1 && !MatchIndicator.instance.StickInbetween(GhostBlock, GhostBlock._RightUpperAdjacentBlock))
        {
          HardSoftSpaceBlock.Add(GhostBlock._RightUpperAdjacentBlock);
          return GetEndBlockOfGhost(GhostBlock._RightUpperAdjacentBlock);
        }
        // With no open neighbour, the current block is recorded and returned as the end.
        HardSoftSpaceBlock.Add(GhostBlock);
        return GhostBlock;
        
    }

    /// <summary>
    /// Scores a route by following open neighbours in fixed priority (up, left diagonal, right
    /// diagonal) with no backtracking, then returns MaxList.Count. Each step appends the block
    /// moved to, and the stopping block appends itself once more. A walk that cannot move returns
    /// 1, and one that moves once and stops returns 2. Callers must clear MaxList first, because
    /// the count is read straight from it.
    /// </summary>
    private int SmartWayUp(BlockManager GhostBlock)
    {
        if (GhostBlock._UpAdjacentBlock != null && (GhostBlock._UpAdjacentBlock._BlockType == 47 || GhostBlock._UpAdjacentBlock._BlockType == 46) && GhostBlock._UpAdjacentBlock._Candy == null && GhostBlock._UpAdjacentBlock._BlockType > 1 && !MatchIndicator.instance.StickInbetween(GhostBlock, GhostBlock._UpAdjacentBlock)) {
            MaxList.Add(GhostBlock._UpAdjacentBlock);
            return SmartWayUp(GhostBlock._UpAdjacentBlock);
        }
        else
        {
            if (GhostBlock._LeftUpperAdjacentBlock != null && (GhostBlock._LeftUpperAdjacentBlock._BlockType == 47 || GhostBlock._LeftUpperAdjacentBlock._BlockType == 46) && GhostBlock._LeftUpperAdjacentBlock._Candy == null && GhostBlock._LeftUpperAdjacentBlock._BlockType > 1 && !MatchIndicator.instance.StickInbetween (GhostBlock, GhostBlock._LeftUpperAdjacentBlock)) {
                MaxList.Add(GhostBlock._LeftUpperAdjacentBlock);
                return SmartWayUp(GhostBlock._LeftUpperAdjacentBlock);
            }
            else
            {
                if (GhostBlock._RightUpperAdjacentBlock != null && (GhostBlock._RightUpperAdjacentBlock._BlockType == 47 || GhostBlock._RightUpperAdjacentBlock._BlockType == 46) && GhostBlock._RightUpperAdjacentBlock._Candy == null && GhostBlock._RightUpperAdjacentBlock._BlockType > 1 && !MatchIndicator.instance.StickInbetween (GhostBlock, GhostBlock._RightUpperAdjacentBlock)) {
                    MaxList.Add(GhostBlock._RightUpperAdjacentBlock);
                    return SmartWayUp(GhostBlock._RightUpperAdjacentBlock);
                }
                else
                {
                	MaxList.Add(GhostBlock);
                 	return MaxList.Count;
                }
            }
        }
        
    }
    /// <summary>
    /// Same scoring walk with priority right diagonal, left diagonal, then up, so it drifts right
    /// where it can.
    /// </summary>
    private int SmartWayRight(BlockManager GhostBlock)
    {
        if (GhostBlock._RightUpperAdjacentBlock != null && (GhostBlock._RightUpperAdjacentBlock._BlockType == 47 || GhostBlock._RightUpperAdjacentBlock._BlockType == 46) && GhostBlock._RightUpperAdjacentBlock._Candy == null && GhostBlock._RightUpperAdjacentBlock._BlockType > 1 && !MatchIndicator.instance.StickInbetween(GhostBlock, GhostBlock._RightUpperAdjacentBlock)) {
            MaxList.Add(GhostBlock._RightUpperAdjacentBlock);
            return SmartWayRight(GhostBlock._RightUpperAdjacentBlock);
        }
        else
        {
            if (GhostBlock._LeftUpperAdjacentBlock != null && (GhostBlock._LeftUpperAdjacentBlock._BlockType == 47 || GhostBlock._LeftUpperAdjacentBlock._BlockType == 46) && GhostBlock._LeftUpperAdjacentBlock._Candy == null && GhostBlock._LeftUpperAdjacentBlock._BlockType > 1 && !MatchIndicator.instance.StickInbetween (GhostBlock, GhostBlock._LeftUpperAdjacentBlock)) {
                MaxList.Add(GhostBlock._LeftUpperAdjacentBlock);
                return SmartWayRight(GhostBlock._LeftUpperAdjacentBlock);
            }
            else
            {
                if (GhostBlock._UpAdjacentBlock != null && (GhostBlock._UpAdjacentBlock._BlockType == 47 || GhostBlock._UpAdjacentBlock._BlockType == 46) && GhostBlock._UpAdjacentBlock._Candy == null && GhostBlock._UpAdjacentBlock._BlockType > 1 && !MatchIndicator.instance.StickInbetween (GhostBlock, GhostBlock._UpAdjacentBlock)) {
                    MaxList.Add(GhostBlock._UpAdjacentBlock);
                    return SmartWayRight(GhostBlock._UpAdjacentBlock);
                }
                else
                {
                	MaxList.Add(GhostBlock);
                 	return MaxList.Count;
                }
            }
        }
        
    }

    /// <summary>
    /// Same scoring walk with priority left diagonal, up, then right diagonal.
    /// </summary>
    private int SmartWayLeft(BlockManager GhostBlock)
    {
        if (GhostBlock._LeftUpperAdjacentBlock != null && (GhostBlock._LeftUpperAdjacentBlock._BlockType == 47 || GhostBlock._LeftUpperAdjacentBlock._BlockType == 46) && GhostBlock._LeftUpperAdjacentBlock._Candy == null && GhostBlock._LeftUpperAdjacentBlock._BlockType > 1 && !MatchIndicator.instance.StickInbetween(GhostBlock, GhostBlock._LeftUpperAdjacentBlock)) {
            MaxList.Add(GhostBlock._LeftUpperAdjacentBlock);
            return SmartWayLeft(GhostBlock._LeftUpperAdjacentBlock);
        }
         else
         {
            if (GhostBlock._UpAdjacentBlock != null && (GhostBlock._UpAdjacentBlock._BlockType == 47 || GhostBlock._UpAdjacentBlock._BlockType == 46) && GhostBlock._UpAdjacentBlock._Candy == null && GhostBlock._UpAdjacentBlock._BlockType > 1 && !MatchIndicator.instance.StickInbetween (GhostBlock, GhostBlock._UpAdjacentBlock)) {
                MaxList.Add(GhostBlock._UpAdjacentBlock);
                return SmartWayLeft(GhostBlock._UpAdjacentBlock);
            }
             else
             {
                if (GhostBlock._RightUpperAdjacentBlock != null && (GhostBlock._RightUpperAdjacentBlock._BlockType == 47 || GhostBlock._RightUpperAdjacentBlock._BlockType == 46) && GhostBlock._RightUpperAdjacentBlock._Candy == null && GhostBlock._RightUpperAdjacentBlock._BlockType > 1 && !MatchIndicator.instance.StickInbetween (GhostBlock, GhostBlock._RightUpperAdjacentBlock)) {
                    MaxList.Add(GhostBlock._RightUpperAdjacentBlock);
                    return SmartWayLeft(GhostBlock._RightUpperAdjacentBlock);
                }
                else
                {
                	MaxList.Add(GhostBlock);
                 	return MaxList.Count;
                }
            }
        }
    }
    /// <summary>
    /// Completion handler for MoveGhost's path tween. When targetObj is set, it snaps candySmall
    /// onto blk's block at z -1.2 and clears CoinTrailAnim, which releases MoveGhost's wait loop;
    /// otherwise the flag stays set.
    /// </summary>
    void destroyGhostTrail(collectCandyComplete ccc)
  {
     if(ccc.targetObj != null)
    {
      ccc.candySmall.transform.position = new Vector3(ccc.blk._Block.position.x,ccc.blk._Block.position.y,-1.2f);
      CoinTrailAnim = false;
    }
  }
  /// <summary>
  /// Coroutine that tweens Ghost through the positions of MoveBlockList in order and waits until
  /// the path finishes. MoveBlockList must hold at least one block, because the completion callback
  /// reads its last entry.
  /// </summary>
  private IEnumerator MoveGhost(BlockManager EndBlock,List<BlockManager> MoveBlockList)
  {
    Vector3[] pos = new Vector3[MoveBlockList.Count];
    for (int i = 0; i < MoveBlockList.Count; i++)
    {
      // Each point keeps the block's x and y at z -1.2, the same depth destroyGhostTrail snaps to.
      pos[i] = new Vector3(MoveBlockList[i]._Block.transform.position.x, MoveBlockList[i]._Block.transform.position.y,-1.2f);
    }
      CoinTrailAnim = true;
      // The Animator and CandyEffect stay off while the path tween runs and are re-enabled in its
      // completion callback.
      Ghost.GetComponent<Animator>().enabled = false;
      Ghost.GetComponent<CandyEffect>().enabled = false;
      // With SetSpeedBased, the 5 is a speed in units per second rather than a duration, so longer
      // paths take longer. CatmullRom curves the path through the block points, and resolution 10
      // sets how finely that curve is sampled.
      Ghost.transform.DOPath(pos, 5, PathType.CatmullRom, PathMode.Sidescroller2D, resolution: 10).SetEase(Ease.Linear).SetSpeedBased(true).OnComplete(()=>{
        destroyGhostTrail(new collectCandyComplete(Ghost,Ghost.transform,MoveBlockList[MoveBlockList.Count - 1],0));
        Ghost.GetComponent<CandyEffect>().enabled = true;
        Ghost.GetComponent<Animator>().enabled = true;
      });
      // Busy-wait on CoinTrailAnim: only even StrawberrycountFlag values yield a zero-second wait,
      // so each resume runs two increments before handing control back. The loop ends only when
      // destroyGhostTrail clears the flag.
      while(CoinTrailAnim == true)
      {
        StrawberrycountFlag++;//just to check whether its still alive
        if(StrawberrycountFlag % 2 == 0)
          yield return new WaitForSeconds(TimeDecreaseFactor * 0f);
      }
     
      // Once the ghost has arrived, the rabbit/cat happy animation plays only if GetGhost.ghost
      // has a _RowID below 3.
      if(GetGhost.ghost._RowID <3){
        //Start Rabit/Cat Happy animation
        RabbitCat_Cage_AnimationController.instance.RabbitCatHappyAnimation();
      }

    }
}
