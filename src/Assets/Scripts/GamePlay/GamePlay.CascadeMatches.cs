/*
 * Resolves one settle pass after a move. CheckMatchingAutoUpdatedBlocks clears the per-pass
 * scratch state and refreshes the objective counters and the order list. It marks the game
 * complete once the checked objective flags are all cleared, then fires the queued ingredient,
 * honeycomb, spread-plus and surprise-power candies, each of which can add blocks and columns to
 * the shared affectedColumns list. If any columns were affected, control passes to
 * CheckAllAffectedColumns; otherwise the move ends through afterMove, after scheduling which top
 * spawners drop candies. CollectHonyComb flies a trail to the honeycomb objective icon, and
 * getCandyAsPerProb picks a colour combination by weighted chance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LannoLin.Controllers;

public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Runs as a coroutine, and several steps yield, so counters and flags can be read by other
    /// coroutines part-way through. Each queue it drains is cleared after use, so a candy queued
    /// here is handled in only one pass. The finishMove flag only matters in the final branch,
    /// where it allows the end-of-move call once per move.
    /// </summary>
    private IEnumerator CheckMatchingAutoUpdatedBlocks(bool finishMove)
    {
        // Each boss controller is optional per level, so the dizziness flag is reset only on the
        // ones that exist.
        if (Boss1AnimationController.instance != null)
        {
            Boss1AnimationController.instance.Boss1_Hit_DizzinessFlag = 0;
        }
        if (Boss2AnimationController.instance != null)
        {
            Boss2AnimationController.instance.Boss2_Hit_DizzinessFlag = 0;
        }
        if (Boss3AnimationController.instance != null)
        {
            Boss3AnimationController.instance.Boss3_Hit_DizzinessFlag = 0;
        }
        // Per-pass scratch state is reset here, before any objective or candy handling. This keeps
        // lists such as matchedBlock, downgradedBlocks and the ray lists from carrying entries
        // over from the previous cascade step.
        delay = 0f;
        HoneyCombDelay = 0f;
        CandyCollectDelay = 0f;
        chkforbirdBlock.Clear();
        powerGenerated = false;
        hitCount = 0;
        speedCount = 0.6f;
        matchedBlock.Clear();
        AllElementList.Clear();
        StoneJamAllElementList.Clear();
        downgradedBlocks.Clear();
        downgradedBlocksList.Clear();
        downgradedSticksList.Clear();
        downgradedSticks.Clear();
        GetEntireLineBlockList.Clear();
        destroyedObject.Clear();
        colsWithRays.Clear();
        rowsWithRays.Clear();
        LeftWithRays.Clear();
        RightWithRays.Clear();
        checkedForAdding.Clear();
        preDowngradedBlocks.Clear();
        columnWithUpdate.Clear();
        shownBlackBg = false;
        ping = false;
        haveMatch = false;
        splashDone = false;
        wallnutBreakFullDone = false;
        wallnutBreakHalfDone = false;
        webBlastLowDone = false;
        webBlastHighDone = false;
        delayForMixer = 0f;
        colorblastSoundCounter = 1;
        completedHoneyComb.Clear();
        // The score objective is only switched off here and never switched back on, so reaching
        // targetScore once is enough.
        if (objectives[0] && levelScore >= targetScore)
        {
            objectives[0] = false;
        }
        // Jelly, stone and ingredient objectives share one pattern. When the counter drops to zero
        // or below, the label is forced to "0" and hidden, and the tick animation plays on the
        // sibling img-objective/img-status. Otherwise the label just shows the remaining count.
        if (objectives[1])
        {
            if (jellyCounter <= 0)
            {
                objectives[1] = false;
                if (jellyTxt != null)
                {
                    jellyTxt.text = "0";
                    jellyTxt.gameObject.SetActive(false);
                    StartCoroutine(rightMarkAnim(jellyTxt.transform.parent.Find("img-objective/img-status").gameObject));
                }
            }
            else if (jellyTxt != null)
            {
                jellyTxt.text = jellyCounter.ToString();
            }
        }
        // The length guard lets levels use a shorter objectives array without indexing past its
        // end.
        if (objectives.Length > 3 && objectives[3])
        {
            if (stoneCounter <= 0)
            {
                objectives[3] = false;
                if (stoneTxt != null)
                {
                    stoneTxt.text = "0";
                    stoneTxt.gameObject.SetActive(false);
                    StartCoroutine(rightMarkAnim(stoneTxt.transform.parent.Find("img-objective/img-status").gameObject));
                }
            }
            else if (stoneTxt != null)
            {
                stoneTxt.text = stoneCounter.ToString();
            }
        }
        if (objectives.Length > 5 && objectives[5])
        {
            if (ingCounter <= 0)
            {
                objectives[5] = false;
                if (ingTxt != null)
                {
                    ingTxt.text = "0";
                    ingTxt.gameObject.SetActive(false);
                    // Only the ingredient objective waits before its tick animation. That pause
                    // delays everything later in this pass as well.
                    yield return new WaitForSeconds(TimeDecreaseFactor * 1.5f);
                    StartCoroutine(rightMarkAnim(ingTxt.transform.parent.Find("img-objective/img-status").gameObject));
                }
            }
            else if (ingTxt != null)
            {
                ingTxt.text = ingCounter.ToString();
            }
        }
        if (GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Bird)
        {
            // Bird levels block the pass until the princess-objective coroutine finishes, so its
            // completion is settled before the completion check below.
            yield return StartCoroutine(checkForPrincessObjectiveCompletion());
        }
        if (bossNo > 0 && GamePlayUI.instance.moveCount < 2 && !gameComplete)
        {
            // Waits only on boss levels with fewer than two moves left and the game not yet
            // complete, so the final health reduction finishes before the end-of-move logic runs.
            yield return new WaitUntil(() => !reduceMoleHealthBoolFlag);
        }
        if (GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Rabbit)
        {
            yield return new WaitUntil(() => !MoldCollectFlag);
        }
        // Each entry of orderNo is an order id, dispatched to its own counter and label; ids 42
        // and 54 share the collectible counter. UpdateOrderStatus receives removeOrders so that
        // finished orders can be collected while the loop still runs over an unchanged list.
        if (objectives[2])
        {
            List<int> removeOrders = new List<int>();
            for (int i = 0; i < orderNo.Count; i++)
            {
                if (orderNo[i] == 0)
                {
                    UpdateOrderStatus(i, candy1Counter, candy1Txt, removeOrders, false);
                }
                else if (orderNo[i] == 1)
                {
                    UpdateOrderStatus(i, candy2Counter, candy2Txt, removeOrders, false);
                }
                else if (orderNo[i] == 2)
                {
                    UpdateOrderStatus(i, candy3Counter, candy3Txt, removeOrders, false);
                }
                else if (orderNo[i] == 3)
                {
                    UpdateOrderStatus(i, candy4Counter, candy4Txt, removeOrders, false);
                }
                else if (orderNo[i] == 4)
                {
                    UpdateOrderStatus(i, candy5Counter, candy5Txt, removeOrders, false);
                }
                else if (orderNo[i] == 5)
                {
                    UpdateOrderStatus(i, candy6Counter, candy6Txt, removeOrders, false);
                }
                else if (orderNo[i] == 6)
                {
                    UpdateOrderStatus(i, candy7Counter, candy7Txt, removeOrders, false);
                }
                else if (orderNo[i] == 7)
                {
                    UpdateOrderStatus(i, bossBoxCounter, bossBoxTxt, removeOrders, true);
                }
                else if (orderNo[i] == 22)
                {
                    UpdateOrderStatus(i, colorBlastCounter, colBlastTxt, removeOrders, true);
                }
                else if (orderNo[i] == 34)
                {
                    UpdateOrderStatus(i, sixLayerCounter, sixLayerTxt, removeOrders, true);
                }
                else if (orderNo[i] == 42 || orderNo[i] == 54)
                {
                    UpdateOrderStatus(i, collectibleCounter, collectibleTxt, removeOrders, true);
                }
                else if (orderNo[i] == 43)
                {
                    UpdateOrderStatus(i, totalJam, jamTxt, removeOrders, true);
                }
                else if (orderNo[i] == 44)
                {
                    UpdateOrderStatus(i, goalCounter, goalTxt, removeOrders, true);
                }
                else if (orderNo[i] == 45)
                {
                    UpdateOrderStatus(i, boss1Counter, boss1Txt, removeOrders, false);
                }
                else if (orderNo[i] == 46)
                {
                    UpdateOrderStatus(i, boss2Counter, boss2Txt, removeOrders, false);
                }
                else if (orderNo[i] == 47)
                {
                    UpdateOrderStatus(i, boss3Counter, boss3Txt, removeOrders, false);
                }
                else if (orderNo[i] == 48)
                {
                    UpdateOrderStatus(i, boss4Counter, boss4Txt, removeOrders, false);
                }
                else if (orderNo[i] == 49)
                {
                    UpdateOrderStatus(i, boss5Counter, boss5Txt, removeOrders, false);
                }
                else if (orderNo[i] == 50)
                {
                    UpdateOrderStatus(i, boss6Counter, boss6Txt, removeOrders, false);
                }
                else if (orderNo[i] == 51)
                {
                    UpdateOrderStatus(i, boss7Counter, boss7Txt, removeOrders, false);
                }
                else if (orderNo[i] == 52)
                {
                    UpdateOrderStatus(i, strawberryCounter, strawberryTxt, removeOrders, true);
                }
                else if (orderNo[i] == 53)
                {
                    UpdateOrderStatus(i, parachuteCounter, parachuteTxt, removeOrders, true);
                }
                else if (orderNo[i] == 55)
                {
                    UpdateOrderStatus(i, moldCounter, moldTxt, removeOrders, true);
                }
                else if (orderNo[i] == 33)
                {
                    UpdateOrderStatus(i, movingObjectCounter, movingObjectTxt, removeOrders, true);
                }
            }
            // The indexes are removed from largest to smallest, so each removal leaves the smaller
            // indexes still pointing at their entries. orderNo and orderCounts are removed
            // together so the two lists stay aligned.
            removeOrders.Reverse();
            foreach (int index in removeOrders)
            {
                orderNo.RemoveAt(index);
                orderCounts.RemoveAt(index);
            }
            // When no orders remain, the order objective counts as done for the completion check
            // below.
            if (orderNo.Count < 1)
            {
                objectives[2] = false;
            }
        }
        // Each optional flag is checked only when the array is long enough to hold it, so a short
        // array treats missing objectives as done. keepOn set to true holds off completion even
        // when every checked flag is cleared.
        if (!objectives[0] && !objectives[1] && !objectives[2] && (objectives.Length <= 3 || !objectives[3]) && (objectives.Length <= 4 || !objectives[4]) && (objectives.Length <= 5 || !objectives[5]) && (objectives.Length <= 6 || !objectives[6]) && (objectives.Length <= 7 || !objectives[7]) && (objectives.Length <= 8 || !objectives[8]) && (objectives.Length <= 10 || !objectives[10]) && !keepOn)
        {
            powercombinationFlagGameComplete = true;
            gameComplete = true;
            GamePlayUI.instance.ClosePausedScreen();
        }
        // A honeycomb candy is queued to blast once its Candy_X_Blast/main child is gone, where X
        // is the seventh character of the object name. The Contains check keeps a candy from being
        // queued twice when it stays in the container across passes.
        if (colorBlastContainer.Count > 0)
        {
            foreach (GameObject g in colorBlastContainer)
            {
                if (g.transform.Find("Candy_" + g.name.Substring(6, 1) + "_Blast/main") == null && !generateColorBlast.Contains(g))
                {
                    generateColorBlast.Add(g);
                }
            }
        }
        if (ingList.Count > 0)
        {
            foreach (GameObject ing in ingList)
            {
                // An ingredient is ready only when its block is an exit block and the block type
                // lies between 42 and 51 exclusive of the ends. GetBlockFromCandy is called three
                // times here for the same candy.
                if (ingExit.Contains(GetBlockFromCandy(ing)) && GetBlockFromCandy(ing)._BlockType > 41 && GetBlockFromCandy(ing)._BlockType < 52 && !ingReadyToGet.Contains(ing))
                {
                    ingReadyToGet.Add(ing);
                }
            }
        }
        if (surprisePowerCandyContainer.Count > 0)
        {
            foreach (GameObject giftCandy in surprisePowerCandyContainer)
            {
                // A surprise candy whose main child is gone gets its shake trigger once, when it
                // is first queued. The null check skips entries whose object has already been
                // destroyed.
                if (giftCandy != null && giftCandy.transform.Find("main") == null && !generateSurprisePower.Contains(giftCandy))
                {
                    giftCandy.transform.Find("Candy_" + giftCandy.name.Substring(6, 1) + "_Selected/gift_box_anim_stripe").GetComponent<Animator>().SetTrigger("giftBoxShake");
                    generateSurprisePower.Add(giftCandy);
                }
            }
        }
        if (gumBallReadyToBlast.Count > 0)
        {
            // Only the first queued gum ball is animated, but the whole list is cleared
            // afterwards.
            yield return StartCoroutine(destroyGumBallAnim(gumBallReadyToBlast[0]));
            gumBallReadyToBlast.Clear();
        }
        if (ingReadyToGet.Count > 0)
        {
            // The loop runs over a copy because ingList and the blocks change, and the loop
            // yields, while it runs.
            List<GameObject> ingReadyToGetTemp = new List<GameObject>(ingReadyToGet);
            foreach (GameObject g in ingReadyToGetTemp)
            {
                ingList.Remove(g);
                BlockManager blk = GetBlockFromCandy(g);
                if (blk != null)
                {
                    if (objectives.Length > 5 && objectives[5])
                    {
                        Transform ordObj = null;
                        GameObject candySmall = null;
                        // The full fly-to-character sequence runs unless multi-ingredient mode is
                        // on and this is not the last board. In that case only the column is
                        // recorded and the candy destroyed.
                        if ((MultiIngredientEnable && GamePlayUI.instance.CurrentBoard == GamePlayUI.instance.TotalBoard) || !MultiIngredientEnable)
                        {
                            yield return new WaitForSeconds(TimeDecreaseFactor * 0.2f);
                            ordObj = ObjectiveRootContainer.Find("ObjIng").Find("img-objective");
                            candySmall = Singleton<StackManager>.Instance.SpawnPrefabFromResources("Prefabs/GamePlay/FishIngradient", false);
                            blk._Candy.SetActive(false);
                            StartCoroutine(PlayClip(GamePlaySounds.instance.FruitSkewerDip, 0.4f));
                            candySmall.name = "ingredient";
                            candySmall.transform.SetParent(transform);
                            candySmall.transform.position = new Vector3(g.transform.position.x * aspectDiff, g.transform.position.y * aspectDiff, -5f);
                            yield return StartCoroutine(DestroyThisCandy(blk, 0, false, 0, true, false));
                            ExtentionMenthods.SetLayerRecursively(candySmall, 9);
                            // The score grows with each fish collected. With fishCollectCombo at 1
                            // the first gives 2000 points, then the combo becomes 2 and the next
                            // gives 4000. The combo is not reset in this method.
                            AddScore(2000 * fishCollectCombo, blk._Block.position, "-1", 0);
                            if (UserProfile.LastUnlokedLevel == UserProfile.CurrentLevel)
                            {
                                UserProfile.instance.questDetails_completed_count(11, string.Empty);
                            }
                            fishCollectCombo++;
                            yield return new WaitForSeconds(TimeDecreaseFactor * 0.25f);
                            // The bowl lookup relies on a spawned child named
                            // chocolate_bowl_anim_f(Clone) under the exit block. Turning the
                            // splash off and then on restarts its effect.
                            Transform chocolate_bowl = blk._Block.Find("chocolate_bowl_anim_f(Clone)");
                            chocolate_bowl.Find("bowl").GetComponent<Animator>().SetTrigger("BowlJump");
                            chocolate_bowl.Find("choclate_bowl_splash").gameObject.SetActive(false);
                            chocolate_bowl.Find("choclate_bowl_splash").gameObject.SetActive(true);
                            yield return new WaitForSeconds(TimeDecreaseFactor * 0.3f);
                            yield return new WaitForSeconds(TimeDecreaseFactor * 0.45f);
                            // speedCount starts each pass at 0.6 and rises by 0.2 per ingredient
                            // while below 2.4. It therefore stops growing at about 2.4, after
                            // roughly nine ingredients.
                            if (speedCount < 2.4f)
                            {
                                speedCount += 0.2f;
                            }
                            // The curved path goes from the candy, to a point slightly right and
                            // below it, to just above the rabbit character. When the move
                            // completes, iTween calls destroyCollectFish on this object with the
                            // objective transform.
                            Vector3 Startpoint = new Vector3(candySmall.transform.position.x, candySmall.transform.position.y, candySmall.transform.position.z);
                            Vector3 point = new Vector3(candySmall.transform.position.x + 0.2f, candySmall.transform.position.y - 0.3f, candySmall.transform.position.z);
                            Vector3 target = new Vector3(GamePlayUI.instance.RabbitCharacter.transform.position.x, GamePlayUI.instance.RabbitCharacter.transform.position.y + 0.5f, -7f);
                            StartCoroutine(PlayClip(GamePlaySounds.instance.NewChocolateStickTrailEffect, 0f));
                            iTween.MoveTo(candySmall, iTween.Hash(new object[]
                            {
                                "path",
                                new Vector3[]
                                {
                                    Startpoint,
                                    point,
                                    target
                                },
                                "time",
                                TimeDecreaseFactor * 1.1f,
                                "easeType",
                                iTween.EaseType.easeOutSine,
                                "oncompletetarget",
                                gameObject,
                                "oncomplete",
                                "destroyCollectFish",
                                "oncompleteparams",
                                new collectCandyComplete(candySmall, ordObj, null, 0, null, null),
                                "ignoretimescale",
                                false
                            }));
                            candySmall.transform.GetComponent<Animator>().SetTrigger("Collection");
                            StartCoroutine(RabbitObjectiveCompleteAnim(candySmall));
                            yield return new WaitForSeconds(TimeDecreaseFactor * 1.2f);
                        }
                        else
                        {
                            MultiIngredientColList.Add(blk._ColumnID);
                            yield return StartCoroutine(DestroyThisCandy(blk, 0, false, 0, true, false));
                        }
                    }
                    // Exit blocks in the 42–51 type range are added to the affected lists so their
                    // columns refill in the cascade step.
                    if (blk._BlockType > 41 && blk._BlockType < 52)
                    {
                        if (!affectedBlockTemp.Contains(blk))
                        {
                            affectedBlockTemp.Add(blk);
                        }
                        if (!affectedColumns.Contains(blk._ColumnID))
                        {
                            affectedColumns.Add(blk._ColumnID);
                        }
                    }
                }
            }
            ingReadyToGet.Clear();
        }
        if (generateColorBlast.Count > 0)
        {
            List<BlockManager> ColorBlastEffected = new List<BlockManager>();
            List<BlockManager> squareBlocks = new List<BlockManager>();
            // The loop runs over a copy because colorBlastContainer is edited and blocks are
            // handed to coroutines inside it. ColorBlastSoundCout limits the blast sound to two
            // plays per pass, however many honeycombs fire together.
            List<GameObject> generateColorBlastTemp = new List<GameObject>(generateColorBlast);
            int ColorBlastSoundCout = 0;
            foreach (GameObject g in generateColorBlastTemp)
            {
                colorBlastContainer.Remove(g);
                completedHoneyComb.Add(g);
                g.tag = "0";
                colorBlastCounter++;
                BlockManager blockManager = GetBlockFromCandy(g);
                bool isWireWrapper = false;
                // Scoring, the particle and the surrounding area are applied only when the block
                // is still usable and the board is not changing because of fire. The counter, the
                // tag reset and the collect trail below still run either way.
                if (totalUsebleBlockList.Contains(blockManager) && !onfirechangesboardFlag)
                {
                    string honeyColor0 = g.name.Substring(6, 1);
                    AddScore(2500, blockManager._Block.position, honeyColor0, 0);
                    string firstLetter = g.name.Substring(6, 1);
                    Transform honeyWhite = g.transform.Find("Candy_" + firstLetter + "_Blast");
                    if (honeyWhite != null)
                    {
                        honeyWhite.gameObject.layer = 5;
                    }
                    string honeyColor = g.name.Substring(6, 1);
                    if (ColorBlastSoundCout < 2)
                    {
                        ColorBlastSoundCout++;
                        StartCoroutine(PlayClip(GamePlaySounds.instance.honeyCombBlastSound, 0f));
                    }
                    Transform blast = ParticleSpawner.ParticlePool.Spawn("honey_blast_" + honeyColor);
                    blast.position = new Vector3(g.transform.position.x, g.transform.position.y, g.transform.position.z - 0.9f);
                    // Comparing the type with its clamped value tests whether it falls in a range.
                    // A type of 40 clamps to 40 and matches the 39–41 range, while 42 clamps to 41
                    // and does not. The same test covers the 91–93 range.
                    if (blockManager._BlockType == Mathf.Clamp(blockManager._BlockType, 39, 41) || blockManager._BlockType == Mathf.Clamp(blockManager._BlockType, 91, 93))
                    {
                        isWireWrapper = true;
                    }
                    // squareBlocks builds up over every honeycomb in this batch, and all of it is
                    // sent to addToMatchedBlock in one call after the loop.
                    squareBlocks.AddRange(GetSquareMatrix(blockManager, 3, false, true));
                }
                LastCandyBlocks.Clear();
                isCandyPowerCaseBlock.Clear();
                List<BlockManager> removeBlock = new List<BlockManager>();
                // Blocks whose candy carries tag "13" are taken out of the square area, so they
                // are not matched by the blast. Because squareBlocks is shared, this filter runs
                // again on the whole list after each honeycomb.
                foreach (BlockManager candidate in squareBlocks)
                {
                    if (candidate._Candy != null && candidate._Candy.tag == "13")
                    {
                        removeBlock.Add(candidate);
                    }
                }
                foreach (BlockManager item in removeBlock)
                {
                    squareBlocks.Remove(item);
                    ColorBlastEffected.Add(item);
                }
                StartCoroutine(CollectHonyComb(blockManager, blockManager._Candy.name.Substring(6, 1)));
                UpdateCandyCounter(blockManager, false);
                // For the 39–41 and 91–93 block types, the candy is detached from the block and
                // recycled, and its column is marked affected so it refills.
                if (isWireWrapper)
                {
                    blockManager._Candy = null;
                    if (g != null)
                    {
                        StartCoroutine(RecycleThisCandy(g, false));
                    }
                    if (!affectedColumns.Contains(blockManager._ColumnID))
                    {
                        affectedColumns.Add(blockManager._ColumnID);
                    }
                }
            }
            // One match update covers the combined area of all honeycombs in this batch, rather
            // than one update per honeycomb.
            addToMatchedBlock(squareBlocks, false, 0, false);
            yield return StartCoroutine(UpdateMatchBlocks(0, false, 0, 0, false, true, false));
            generateColorBlast.Clear();
        }
        if (spreadPlusDestroy.Count > 0)
        {
            // Each spread-plus candy turns its own block and its neighbours in the 42–51 type
            // range into wrapped blocks. A spawned white wire particle is added and the type is
            // remapped: 42 becomes 39, 43 becomes 40, and any other type becomes 41.
            foreach (GameObject g in spreadPlusDestroy)
            {
                BlockManager blockManager = GetBlockFromCandy(g);
                blockManager._Candy = null;
                Transform particles = ParticleSpawner.ParticlePool.Spawn("jelly_bean_blast (1)");
                particles.position = new Vector3(blockManager._Block.position.x, blockManager._Block.transform.position.y, blockManager._Block.transform.position.z - 0.9f);
                tk2dSprite outer = blockManager._BlockOuterSprite;
                outer.color = new Color(1f, 1f, 1f, 1f);
                outer.spriteId = outer.GetSpriteIdByName("villian_wraper_center");
                outer.gameObject.SetActive(true);
                GameObject bl = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("GamePlay/wire candy-white"));
                bl.transform.SetParent(blockManager._Block.transform);
                bl.transform.localPosition = new Vector3(0f, 0f, -1f);
                bl.transform.localScale = Vector3.one;
                bl.transform.name = "WireCandyParticle";
                if (blockManager._BlockType == 42)
                {
                    blockManager._BlockType = 39;
                }
                else if (blockManager._BlockType == 43)
                {
                    blockManager._BlockType = 40;
                }
                else
                {
                    blockManager._BlockType = 41;
                }
                foreach (BlockManager adjacent in blockManager._AdjacentBlocks)
                {
                    if (adjacent._BlockType > 41 && adjacent._BlockType < 52)
                    {
                        tk2dSprite outer2 = adjacent._BlockOuterSprite;
                        outer2.color = new Color(1f, 1f, 1f, 1f);
                        string adjecentName = "villian_wraper_up";
                        // The neighbour's wrapper sprite is picked by its side relative to the
                        // source block. A neighbour that matches no side keeps the default up
                        // sprite.
                        if (adjacent == blockManager._UpAdjacentBlock)
                        {
                            adjecentName = "villian_wraper_up";
                        }
                        else if (adjacent == blockManager._LeftAdjacentBlock)
                        {
                            adjecentName = "villian_wraper_left";
                        }
                        else if (adjacent == blockManager._RightAdjacentBlock)
                        {
                            adjecentName = "villian_wraper_right";
                        }
                        else if (adjacent == blockManager._DownAdjacentBlock)
                        {
                            adjecentName = "villian_wraper_down";
                        }
                        outer2.spriteId = outer2.GetSpriteIdByName(adjecentName);
                        outer2.gameObject.SetActive(true);
                        GameObject bl2 = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("GamePlay/wire candy-white"));
                        bl2.transform.SetParent(adjacent._Block.transform);
                        bl2.transform.localPosition = new Vector3(0f, 0f, -1f);
                        bl2.transform.localScale = Vector3.one;
                        bl2.transform.name = "WireCandyParticle";
                        if (adjacent._BlockType == 42)
                        {
                            adjacent._BlockType = 39;
                        }
                        else if (adjacent._BlockType == 43)
                        {
                            adjacent._BlockType = 40;
                        }
                        else
                        {
                            adjacent._BlockType = 41;
                        }
                        // A candy on a newly wrapped neighbour is reset to z 0 and unit scale so
                        // it sits flat on the block.
                        if (adjacent._Candy != null)
                        {
                            Vector3 candyPosition = adjacent._Candy.transform.localPosition;
                            adjacent._Candy.transform.localPosition = new Vector3(candyPosition.x, candyPosition.y, 0f);
                            adjacent._Candy.transform.localScale = new Vector3(1f, 1f, 1f);
                        }
                    }
                }
                if (blockManager._BlockType == 42)
                {
                    blockManager._BlockType = 44;
                }
                else if (blockManager._BlockType == 43)
                {
                    blockManager._BlockType = 45;
                }
                else if (blockManager._BlockType == 46)
                {
                    blockManager._BlockType = 47;
                }
                if (g != null)
                {
                    StartCoroutine(RecycleThisCandy(g, false));
                }
                blockManager._Candy = GetNewCandy(blockManager._Candy);
                blockManager._Candy.transform.position = new Vector3(blockManager._Block.position.x, blockManager._Block.position.y, 0f);
            }
            spreadPlusDestroy.Clear();
        }
        if (generateSurprisePower.Count > 0)
        {
            // The loop runs over a copy because it yields on AddPowerEffectToCandy while
            // surprisePowerCandyContainer is being edited.
            List<GameObject> generateSurprisePowerTemp = new List<GameObject>(generateSurprisePower);
            foreach (GameObject g in generateSurprisePowerTemp)
            {
                if (g != null)
                {
                    surprisePowerCandyContainer.Remove(g);
                    g.tag = "0";
                    surprisePowerCandyCounter++;
                    BlockManager blk = GetBlockFromCandy(g);
                    string color = g.name.Substring(6, 1);
                    if (g.transform.Find("hide") != null)
                    {
                        UnityEngine.Object.Destroy(g.transform.Find("hide").gameObject);
                    }
                    AddScore(2500, g.transform.position, color, 0);
                    UnityEngine.Object.Destroy(g.transform.Find("Candy_" + color + "_Selected").gameObject);
                    StartCoroutine(PlayClip(GamePlaySounds.instance.SurprisePowerBoxOpen, 0f));
                    Transform SurprisePowerBlast = ParticleSpawner.ParticlePool.Spawn("gift_box_open_" + color);
                    iTween.Stop(g);
                    g.transform.localScale = Vector3.one;
                    StartCoroutine(BlackBgAnimForSurprise());
                    SurprisePowerBlast.position = new Vector3(g.transform.position.x, g.transform.position.y, g.transform.position.z - 0.9f);
                    // surprisePowersProb holds percentages, and rnd is a whole number from 0 to
                    // 99. The inner loop sums the weights up to index i, and the first running
                    // total above rnd picks that index. With weights 20, 30 and 50 and rnd 35,
                    // index 0 gives 20 and fails, then index 1 gives 50 and wins.
                    int powerIndex = -1;
                    if (surprisePowersProb.Count > 0)
                    {
                        float rnd = (float)UnityEngine.Random.Range(0, 100);
                        for (int i = 0; i < surprisePowersProb.Count; i++)
                        {
                            float num = 0f;
                            for (int j = i; j >= 0; j--)
                            {
                                num += surprisePowersProb[j];
                            }
                            if (rnd < num)
                            {
                                powerIndex = i;
                                break;
                            }
                        }
                    }
                    int powerType;
                    // If the weights sum to less than rnd, or no weights exist, there is a
                    // fallback. It is a uniform pick from surprisePowersList, or when that list is
                    // empty, one of the first six entries of PowerCandyWithRainbowList.
                    if (powerIndex != -1)
                    {
                        powerType = surprisePowersList[powerIndex];
                    }
                    else if (surprisePowersList.Count > 0)
                    {
                        powerType = surprisePowersList[UnityEngine.Random.Range(0, surprisePowersList.Count)];
                    }
                    else
                    {
                        powerType = PowerCandyWithRainbowList[UnityEngine.Random.Range(0, 6)];
                    }
                    if (g.transform.Find("extraMove(Clone)") != null)
                    {
                        UnityEngine.Object.Destroy(g.transform.Find("extraMove(Clone)").gameObject);
                    }
                    // An empty child named fromGiftTear is left on the candy to mark that its
                    // power came from a gift.
                    GameObject fromGiftTear = new GameObject();
                    fromGiftTear.name = "fromGiftTear";
                    fromGiftTear.transform.SetParent(g.transform);
                    yield return StartCoroutine(AddPowerEffectToCandy(blk, powerType, false, false, true, false, 0, "R", true, false, false));
                }
            }
            generateSurprisePower.Clear();
        }
        // Any column touched in this pass counts as one more cascade step and hands control to
        // CheckAllAffectedColumns. The end-of-move branch below is reached only once a pass leaves
        // no affected columns.
        if (affectedColumns.Count > 0)
        {
            matches++;
            yield return StartCoroutine(CheckAllAffectedColumns(finishMove));
        }
        else
        {
            // This reads as (finishMove and not yet called) or gameComplete. A completed game
            // therefore enters this branch even if the end-of-move call already ran.
            if (finishMove && !finishMoveCalled || gameComplete)
            {
                finishMoveCalled = true;
                if (boardGenerateMove)
                {
                    boardGenerateMove = false;
                    adddealy = true;
                    // When every top counter is zero and nothing is waiting to fall, the
                    // top-spawner lists are cleared. Otherwise the due spawners are added to
                    // fromTopIdToFall.
                    if (topCounts.Count > 0)
                    {
                        bool canfall = true;
                        for (int i3 = 0; i3 < topCounts.Count; i3++)
                        {
                            if (topCounts[i3] != 0)
                            {
                                canfall = false;
                                break;
                            }
                        }
                        if (canfall && fromTopIdToFall.Count == 0)
                        {
                            topNo.Clear();
                            topCounts.Clear();
                            topInterval.Clear();
                        }
                        else
                        {
                            // newCandyCounter is the number of the current move. With totalMoves
                            // 20 and moveCount 14 it is 7, and any spawner whose first interval
                            // divides 7 is due.
                            newCandyCounter = GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount + 1;
                            for (int i3 = 0; i3 < topCounts.Count; i3++)
                            {
                                List<int> intlist = new List<int>();
                                bool mulitple = false;
                                // An interval string longer than two characters is read as a
                                // slash-separated list. For "3/5/7" the list is 3, 5, 7, and when
                                // 3 divides the move number the leading "3/" is dropped, leaving
                                // "5/7". A string of one or two characters, such as "12", is
                                // parsed as a single interval that is never consumed.
                                if (topInterval[i3].ToString().Length > 2)
                                {
                                    intlist = topInterval[i3].Split(new char[]
                                    {
                                        '/'
                                    }).Select(new Func<string, int>(int.Parse)).ToArray<int>().ToList<int>();
                                    mulitple = true;
                                }
                                else
                                {
                                    intlist.Add(int.Parse(topInterval[i3]));
                                }
                                // The Contains check keeps a spawner already waiting to fall from
                                // being added again or losing another interval.
                                if (newCandyCounter % intlist[0] == 0 && !fromTopIdToFall.Contains(i3))
                                {
                                    if (mulitple)
                                    {
                                        topInterval[i3] = topInterval[i3].Remove(0, intlist[0].ToString().Length + 1);
                                    }
                                    fromTopIdToFall.Add(i3);
                                }
                            }
                        }
                    }
                    StartCoroutine(afterMove(false, true));
                }
                else if (checkAgainAfterMove)
                {
                    checkAgainAfterMove = false;
                    StartCoroutine(afterMove(false, true));
                }
                else
                {
                    StartCoroutine(afterMove(true, true));
                }
            }
            affectedBlock.Clear();
        }
    }

    /// <summary>
    /// The trail only runs when the objective container has an img-gameobjective-22 child. In every
    /// other case the coroutine ends at once without collecting anything.
    /// </summary>
    private IEnumerator CollectHonyComb(BlockManager b, string adjecentMatchNo)
    {
        if (ObjectiveRootContainer.Find("img-gameobjective-22") != null)
        {
            yield return new WaitForSeconds(TimeDecreaseFactor * 0.2f);
            Transform ordObj = ObjectiveRootContainer.Find("img-gameobjective-22").Find("img-objective");
            GameObject candySmall = ParticleSpawner.ParticlePool.Spawn("honeycomb_trail_" + adjecentMatchNo).gameObject;
            candySmall.name = "honeycomb_trail_" + adjecentMatchNo;
            candySmall.transform.SetParent(transform);
            // The start position is scaled by aspectDiff and pushed to z -5, and the trail is
            // moved to layer 9 so it shows above the board.
            candySmall.transform.position = new Vector3(b._Block.position.x * aspectDiff, b._Block.position.y * aspectDiff, -5f);
            ExtentionMenthods.SetLayerRecursively(candySmall, 9);
            yield return new WaitForSeconds(TimeDecreaseFactor * 0.25f);
            Vector3 target = new Vector3(ordObj.transform.position.x, ordObj.transform.position.y, -5f);
            // The collect sound plays only while ParachuteCollectSound is below 1, so one play at
            // most until that counter is lowered again.
            if (ParachuteCollectSound < 1)
            {
                ParachuteCollectSound++;
                StartCoroutine(PlayClip(GamePlaySounds.instance.GumBallCollectUp, 0f));
            }
            // SlerpTest61 moves the trail to the objective icon after CandyCollectDelay. The
            // splash coroutine on the icon starts at the same time as the flight, using its own
            // 0.5 value.
            candySmall.AddComponent<SlerpTest61>();
            candySmall.GetComponent<SlerpTest61>().delay = CandyCollectDelay;
            candySmall.GetComponent<SlerpTest61>().startAnimation(candySmall.transform.position, target, new collectCandyComplete(candySmall, ordObj, b, 0, null, null));
            StartCoroutine(onTrail_target_splash(ordObj, 0.5f));
        }
        yield break;
    }

    /// <summary>
    /// Uses the same cumulative-percentage pick as the surprise powers, over GameProcess
    /// ColorCombProb. Index i of the weights selects ColorComb[i], so the two lists must line up.
    /// If no weight total beats the 0–99 roll, it falls back to a uniform pick from ColorComb.
    /// </summary>
    public int getCandyAsPerProb()
    {
        int prbCandy = -1;
        if (GameProcess.instance.ColorCombProb.Count > 0)
        {
            float rnd = (float)UnityEngine.Random.Range(0, 100);
            for (int i = 0; i < GameProcess.instance.ColorCombProb.Count; i++)
            {
                float num = 0f;
                for (int j = i; j >= 0; j--)
                {
                    num += GameProcess.instance.ColorCombProb[j];
                }
                if (rnd < num)
                {
                    prbCandy = i;
                    break;
                }
            }
        }
        int finalCandy;
        if (prbCandy != -1)
        {
            finalCandy = GameProcess.instance.ColorComb[prbCandy];
        }
        else
        {
            finalCandy = GameProcess.instance.ColorComb[UnityEngine.Random.Range(0, GameProcess.instance.ColorComb.Count)];
        }
        return finalCandy;
    }
}
