/*
 * Runs the end-of-level effects and the on-fire power bar for the GamePlay board. finalAnim flies
 * a coloured sugar trail from a counter to a board block and then turns that block's candy into a
 * random power candy chosen by level. VictoryAnim shows the level-complete popup, pauses play and
 * schedules LevelComplete_Deactivate to hide it. checkForMovingObject removes at most one tag "45"
 * object resting at the end of its travel, resettles the board and sets gameOver. onFireBarFill
 * adds per-power energy into onFireCounter, shows tutorial tap hints, and tweens the fill image,
 * whose completion calls barFillAnim.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LannoLin.Controllers;
using DG.Tweening;
public partial class GamePlay : MonoBehaviour
{
    // Add candies to be blasted
    private IEnumerator finalAnim(Transform objCounter, List<BlockManager> totalBlocks, int i)
    {
        // Each call adds one to remMovesCnt, so a caller starting finalAnim once per block counts
        // every converted block.
        remMovesCnt++;
        // candyNo stays 0 for an empty block; 0 matches no branch below, so the sprite suffix is
        // "_0" and the trail keeps the default offset (0.75, 0.5).
        int candyNo = 0;
        if (totalBlocks[i]._Candy != null)
        {
            // Reads the single character at index 6 of the candy's name as a digit. The name must
            // be at least seven characters long with a digit there, or Substring or int.Parse
            // throws. For example, a seventh character of '4' gives candyNo 4, sprite
            // "new_star_sugar_crush_4" and offset (0, 0.5).
            candyNo = int.Parse(totalBlocks[i]._Candy.name.Substring(6, 1));
        }
        // The trail comes from the particle pool, and the DestroyObject Delay of 0.5 set next
        // governs how long it stays.
        GameObject linePart = (GameObject)((ParticleSpawner.ParticlePool.Spawn("sugar_line_G"))).gameObject;
        linePart.transform.GetComponent<DestroyObject>().Delay = (0.5f);
        linePart.transform.GetComponent<SpriteRenderer>().sprite = SpriteLoader.GetSpriteFromSheet("new_star_sugar_crush", "new_star_sugar_crush_" + candyNo);
        // The world position is set first to place it over the counter; the local z is then forced
        // to -5 so it draws in front of the board.
        linePart.transform.position = new Vector3(objCounter.position.x, objCounter.position.y, objCounter.position.z - 5f);
        linePart.transform.localPosition = new Vector3(linePart.transform.localPosition.x, linePart.transform.localPosition.y, -5f);
        linePart.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
        Material trail = linePart.transform.GetComponent<TrailRenderer>().material;
        float x1Value = 0.75f;
        float y1Value = 0.5f;
        // Each candyNo picks a texture offset, in steps of 0.25 horizontally and 0.5 vertically,
        // selecting one region of the trail texture. Candy 5 and any unmatched number share (0.75,
        // 0.5).
        if (candyNo == 1)
        {
            x1Value = 0.5f;
            y1Value = 0f;
        }
        else if (candyNo == 2)
        {
            x1Value = 0.5f;
            y1Value = 0.5f;
        }
        else if (candyNo == 3)
        {
            x1Value = 0f;
            y1Value = 0f;
        }
        else if (candyNo == 4)
        {
            x1Value = 0f;
            y1Value = 0.5f;
        }
        else if (candyNo == 5)
        {
            x1Value = 0.75f;
            y1Value = 0.5f;
        }
        else if (candyNo == 6)
        {
            x1Value = 0.25f;
            y1Value = 0.5f;
        }
        else if (candyNo == 7)
        {
            x1Value = 0.25f;
            y1Value = 0f;
        }
        trail.SetTextureOffset("_MainTex", new Vector2(x1Value, y1Value));
        // A random drift of up to ±3 in x and ±5 in y over 0.75 of TimeDecreaseFactor runs while
        // SlerpTest3 is given the start point at z 0, the target block's position and a random
        // value between 0.5 and 1.25.
        float randX = UnityEngine.Random.Range(-3f, 3f);
        float randY = UnityEngine.Random.Range(-5f, 5f);
        iTween.MoveBy(linePart, iTween.Hash("x", randX, "y", randY, "time", TimeDecreaseFactor * 0.75f, "easeType", iTween.EaseType.easeOutSine));
        Vector3 StartPos = new Vector3(linePart.transform.position.x, linePart.transform.position.y, -0f);
        linePart.gameObject.AddComponent<SlerpTest3>().startAnimation(StartPos, new Vector3(totalBlocks[i]._Block.position.x, totalBlocks[i]._Block.position.y, totalBlocks[i]._Block.position.z), UnityEngine.Random.Range(0.5f, 1.25f));
        linePart = null;
        // Waits half of TimeDecreaseFactor so the trail is on its way before the target candy is
        // converted.
        yield return new WaitForSeconds(TimeDecreaseFactor * 0.5f);

        // powerGenerated is cleared before each conversion attempt.
        powerGenerated = false;
        // Integer Random.Range excludes its maximum. Levels above 2 draw index 0 to 4 and level 2
        // draws 0 to 3, so the list needs at least five entries. Levels 1 and below convert
        // nothing.
        if (int.Parse(UserProfile.CurrentLevel.ToString()) > 2)
        {
            // Yielding on the started coroutine makes finalAnim end only once
            // AddPowerEffectToCandy has finished, so a caller that yields on finalAnim waits for
            // the conversion too.
            yield return StartCoroutine(AddPowerEffectToCandy(totalBlocks[i], PowerCandyWithoutRainbowList[UnityEngine.Random.Range(0, 5)], false, false, false, false, 0, "R", true, false, false));
        }
        else if (int.Parse(UserProfile.CurrentLevel.ToString()) > 1)
        {
            if (int.Parse(UserProfile.CurrentLevel.ToString()) < 3)
            {
                yield return StartCoroutine(AddPowerEffectToCandy(totalBlocks[i], PowerCandyWithoutRainbowList[UnityEngine.Random.Range(0, 4)], false, false, false, false, 0, "R", true, false, false));
            }
        }
    }

    private IEnumerator VictoryAnim()
    {
        // The popup prefab is reused, not instantiated: it is moved under the GamePlayUI root,
        // reset to unit scale and placed at z -5 so it shows in front.
        GameObject VictoryAnim = GamePlayUI.instance.Prefablevel_complete;
        Transform parent = GamePlayUI.instance.Prefablevel_complete.transform.parent;
        VictoryAnim.transform.SetParent(GamePlayUI.instance.transform);
        VictoryAnim.transform.localScale = Vector3.one;
        VictoryAnim.transform.localPosition = new Vector3(0f, 0f, -5f);
        VictoryAnim.SetActive(true);
        // The popup's child "level_complete_anim" must exist with an Animator, or Find returns
        // null and the next call throws.
        VictoryAnim.transform.Find("level_complete_anim").GetComponent<Animator>().Play("level_complete_candy");
        StartCoroutine(PlayClip(GamePlaySounds.instance.crowdCheerSound, 0f));
        StartCoroutine(PlayClip(GamePlaySounds.instance.congoPopUpIn, 0f));
        // The pop-out sound is delayed 1.8 seconds so it follows the pop-in sound started at the
        // same moment.
        StartCoroutine(PlayClip(GamePlaySounds.instance.congoPopUpOut, 1.8f));
        Singleton<UIAudioController>.Instance.PlayPopupSound();

        // Play is paused, and both the popup's hide timer and the input block last 3 ×
        // TimeDecreaseFactor, so input returns at about the same moment the popup disappears.
        GamePlayUI.instance.isGamePaused = true;
        // Invoke finds the method by its string name, so renaming LevelComplete_Deactivate stops
        // the popup from hiding without any compile error.
        Invoke("LevelComplete_Deactivate", 3 * TimeDecreaseFactor);
        Singleton<InputController>.Instance.DisableInputForDelay(3 * TimeDecreaseFactor);
        // The coroutine ends after 1.5 × TimeDecreaseFactor while the popup is still visible, so a
        // caller yielding on it goes on before the popup is hidden.
        yield return new WaitForSeconds(TimeDecreaseFactor * 1.5f);
    }

    private void jelly_timeDeactivate()
    {
        // Hides the jelly-time prefab and returns it under the "PrefabControllers" child. If that
        // child is missing, Find returns null and SetParent(null) moves the prefab to the scene
        // root.
        GamePlayUI.instance.PrefabJellyTime.gameObject.SetActive(false);
        GamePlayUI.instance.PrefabJellyTime.transform.SetParent(GamePlayUI.instance.transform.Find("PrefabControllers"));
    }

    private void LevelComplete_Deactivate()
    {
        // Called by name from VictoryAnim's Invoke; it parks the popup back under
        // "PrefabControllers" so VictoryAnim can reuse it.
        GamePlayUI.instance.Prefablevel_complete.SetActive(false);
        GamePlayUI.instance.Prefablevel_complete.transform.SetParent(GamePlayUI.instance.transform.Find("PrefabControllers"));
    }

    private void resetTransforms(GameObject g)
    {
        // Only the local scale is reset; position and rotation are left unchanged.
        g.transform.localScale = Vector3.one;
    }


    private IEnumerator checkForMovingObject()
    {
        // Collects objects that have reached the last playable block in their direction of travel
        // within each column.
        List<BlockManager> MovingObjectToDestroy = new List<BlockManager>();
        for (int j = 0; j < TotalColumnCount; j++)
        {
            bool startFound = false;
            bool endFound = false;
            // Walks each column from the highest row index downward. startFound limits the check
            // to the first block whose _BlockType is above 2, so only that block is examined.
            for (int i = TotalRowCount - 1; i >= 0; i--)
            {
                if (!startFound && _BlockList[i][j]._BlockType > 2)
                {
                    startFound = true;
                    BlockManager bm = _BlockList[i][j];
                    // A candidate needs a candy tagged "45", a "robotSaucer" child on its block,
                    // and membership in movingDownObjectList for this end of the column.
                    if (bm._Candy != null && bm._Candy.tag == "45" && bm._Block.Find("robotSaucer") != null)
                    {
                        if (movingDownObjectList.Contains(bm._Candy))
                        {
                            MovingObjectToDestroy.Add(bm);
                        }
                    }
                }
            }

            // Mirrors the scan from row 0 upward, matching against movingUpObjectList for the
            // other end.
            for (int i = 0; i < TotalRowCount; i++)
            {
                if (!endFound && _BlockList[i][j]._BlockType > 2)
                {
                    endFound = true;
                    BlockManager bm = _BlockList[i][j];
                    if (bm._Candy != null && bm._Candy.tag == "45" && bm._Block.Find("robotSaucer") != null)
                    {
                        if (movingUpObjectList.Contains(bm._Candy))
                        {
                            MovingObjectToDestroy.Add(bm);
                        }
                    }
                }
            }
        }

        // With no candidates the coroutine returns at once, with no wait and no board update.
        if (MovingObjectToDestroy.Count > 0)
        {
            bool destroyedOne = false;
            // The break after the first removal means at most one object is removed per call, even
            // when several columns have candidates.
            foreach (BlockManager bm in MovingObjectToDestroy)
            {
                // A candidate whose candy has been cleared or retagged since it was collected is
                // skipped, and the loop moves on to the next candidate.
                if (bm._Candy != null && bm._Candy.tag == "45")
                {
                    GameObject destroyCandy = bm._Candy;
                    if (bm._Candy != null)
                    {
                        destroyedOne = true;
                        Transform robot = bm._Block.Find("robotSaucer");
                        bool Down = false;
                        // this robot goes down
                        if (movingDownObjectList.Contains(bm._Candy))
                        {
                            Down = true;
                        }
                        if (Down)
                        {
                            movingDownObjectList.Remove(bm._Candy);
                        }
                        else
                        {
                            movingUpObjectList.Remove(bm._Candy);
                        }
                        // The block's reference is cleared before recycling starts, so the refill
                        // below sees the block as empty.
                        bm._Candy = null;
                        if (destroyCandy != null)
                        {
                            StartCoroutine(RecycleThisCandy(destroyCandy, false));
                        }
                        // Recording the column lets CheckAllAffectedColumns refill it; the
                        // Contains check keeps each column listed once.
                        if ((!affectedColumns.Contains(bm._ColumnID)))
                        {
                            affectedColumns.Add(bm._ColumnID);
                        }
                        // The saucer is hidden by scaling it to zero, not destroyed, so
                        // Find("robotSaucer") still succeeds on this block afterwards.
                        robot.transform.localScale = new Vector3(0f, 0f, 0f);
                        break;
                    }
                }
            }
            // Waits, re-runs match detection, then settles the affected columns, in that order,
            // before the outcome is decided.
            yield return new WaitForSeconds(TimeDecreaseFactor * 0.5f);
            yield return StartCoroutine(UpdateMatchBlocks(0, false, 0, 0, false, true, false));
            yield return StartCoroutine(CheckAllAffectedColumns(true));
            // gameOver is set only after the board has settled, and only when an object was
            // actually removed.
            if (destroyedOne)
            {
                gameOver = true;
            }
        }
    }

    void MoveObjectToPosition(GameObject _Object, BlockManager targetBlock, float moveTime, float Delay, bool keepZzero = true)
    {
        if (_Object != null)
        {
            // Does nothing when the target is the current GetGhost.ghost block.
            if (GetGhost.ghost == null || GetGhost.ghost != targetBlock)
            {
                Vector3 objPosition = _Object.transform.localPosition;
                Vector3 animPosition = targetBlock._Block.localPosition;
                // With keepZzero, both the current and target positions are flattened to z 0, so
                // the object moves only in the board plane.
                if (keepZzero)
                {
                    objPosition = new Vector3(objPosition.x, objPosition.y, 0);
                    animPosition = new Vector3(animPosition.x, animPosition.y, 0);
                }
                _Object.transform.localPosition = objPosition;
                // The moveTime argument is replaced by BlockMoveTime, so every call moves with the
                // same timing. FallingAnimation gets 0.1 less than that, and Delay is passed on
                // unscaled.
                moveTime = BlockMoveTime;
                StartCoroutine(_Object.GetComponent<CandyEffect>().FallingAnimation(animPosition, Delay, moveTime - 0.1f));
                // The target's type is rewritten (44 to 42, 45 to 43, 47 to 46) as soon as the
                // move starts, not when it ends. Other types are left unchanged.
                if (targetBlock._BlockType == 44)
                {
                    targetBlock._BlockType = 42;
                }
                else if (targetBlock._BlockType == 45)
                {
                    targetBlock._BlockType = 43;
                }
                else if (targetBlock._BlockType == 47)
                {
                    targetBlock._BlockType = 46;
                }
            }
        }
    }


    void MoveObjectToPositionForSwipe(GameObject _Object, BlockManager targetBlock, float moveTime, float Delay)
    {
        if (_Object != null)
        {
            Vector3 objPosition = _Object.transform.localPosition;
            Vector3 animPosition = targetBlock._Block.localPosition;

            _Object.transform.localPosition = objPosition;
            // Unlike MoveObjectToPosition, this uses a linear iTween in local space scaled by
            // TimeDecreaseFactor, honours moveTime, does not check the ghost block, and keeps z as
            // it is.
            iTween.MoveTo(_Object, iTween.Hash("position", animPosition, "easeType", iTween.EaseType.linear,
            "delay", TimeDecreaseFactor * Delay, "time", TimeDecreaseFactor * moveTime, "isLocal", true));

            // Applies the same block-type rewrite as MoveObjectToPosition at the start of the
            // move.
            if (targetBlock._BlockType == 44)
            {
                targetBlock._BlockType = 42;
            }
            else if (targetBlock._BlockType == 45)
            {
                targetBlock._BlockType = 43;
            }
            else if (targetBlock._BlockType == 47)
            {
                targetBlock._BlockType = 46;
            }
        }
    }
    void MoveObjectToPosition(GameObject _Object, Vector3 targetPos, float moveTime, float Delay, bool keepZzero = true)
    {
        if (_Object != null)
        {
            Vector3 objPosition = _Object.transform.localPosition;
            Vector3 animPosition = targetPos;
            if (keepZzero)
            {
                objPosition = new Vector3(objPosition.x, objPosition.y, 0);
                animPosition = new Vector3(animPosition.x, animPosition.y, 0);
            }
            _Object.transform.localPosition = objPosition;
            // Uses the shared easeType field and scales both delay and time by TimeDecreaseFactor.
            // No block type is changed, because no target block is given.
            iTween.MoveTo(_Object, iTween.Hash("position", animPosition, "easeType", easeType,
            "delay", TimeDecreaseFactor * Delay, "time", TimeDecreaseFactor * moveTime, "isLocal", true));

        }
    }




    /// <summary>
    /// Flood fill: removes block from CommonList, then recurses into each adjacent block still in
    /// CommonList and not in UpdatedBlocks1. For example, if A touches B, B touches C, and all
    /// three are in CommonList, a call on A removes A, B and C. Recursion depth grows with the size
    /// of the connected region.
    /// </summary>
    void checkBlocks(BlockManager block, ref List<BlockManager> CommonList, List<BlockManager> UpdatedBlocks1)
    {
        CommonList.Remove(block);
        // Iterates over a copy of _AdjacentBlocks, so the loop is not affected if that list
        // changes during the recursion.
        List<BlockManager> list = new List<BlockManager>(block._AdjacentBlocks);
        foreach (BlockManager bm in list)
        {
            if (CommonList.Contains(bm) && !UpdatedBlocks1.Contains(bm))
            {
                CommonList.Remove(bm);
                checkBlocks(bm, ref CommonList, UpdatedBlocks1);

            }
        }
    }

    private void onFireBarFill(int type = -1, BlockManager bm = null)
    {
        // Nothing happens while an on-fire click is in progress or the game has ended either way.
        if (!onFireClickFlag && !gameComplete && !gameOver)
        {
            // Proceeds only when there are edge blocks or a boss, or, on levels up to 7, while a
            // tap hint is still pending for a power made by dragging.
            if (EdgeBlocks.Count > 0 || bossNo > 0 || (UserProfile.CurrentLevel <= 7 && (PlayerPrefs.GetInt("stripeTapHint", 0) == 0 || PlayerPrefs.GetInt("bombTapHint", 0) == 0 || (UserProfile.CurrentLevel == 2 && bombTapHintHelp)) && gengerateByDragPower))
            {
                bool boss_onfireActive = false;

                // The flying effect needs a real block and a bar not yet full, and it plays only
                // from level 7 up.
                if (bm != null && onFireCounter < barFillValue)
                {
                    if (EdgeBlocks.Count > 0 || bossNo > 0)
                    {
                        if (UserProfile.CurrentLevel >= 7)
                        {
                            Vector3 onFirePos = GamePlayUI.instance.onFireContainer.Find("img-score-back/boss_onfire1").position;
                            onFirePos = new Vector3(onFirePos.x, onFirePos.y, -5f);
                            StartCoroutine("onfairy_stick_flash");
                            int candyNo = 1;
                            if (bm._Candy != null)
                            {
                                // The same name rule as in finalAnim applies, but here an empty
                                // block defaults to candyNo 1.
                                candyNo = int.Parse(bm._Candy.name.Substring(6, 1));
                            }
                            GameObject linePart = (GameObject)(ParticleSpawner.ParticlePool.Spawn("onfire_collection")).gameObject;
                            linePart.transform.GetComponent<DestroyObject>().Delay = 0.6f;
                            linePart.transform.position = new Vector3(bm._Block.position.x, bm._Block.position.y, bm._Block.position.z - 5f);
                            linePart.transform.localPosition = new Vector3(linePart.transform.localPosition.x, linePart.transform.localPosition.y, -5f);
                            linePart.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                            Material trail = linePart.transform.GetComponent<TrailRenderer>().material;
                            // All four renderers of the effect get sorting order 3 so that they
                            // layer together.
                            linePart.transform.GetComponent<ParticleSystemRenderer>().sortingOrder = 3;
                            linePart.transform.GetComponent<TrailRenderer>().sortingOrder = 3;
                            linePart.transform.Find("smoke").GetComponent<ParticleSystemRenderer>().sortingOrder = 3;
                            linePart.transform.Find("stars").GetComponent<ParticleSystemRenderer>().sortingOrder = 3;
                            float x1Value = 0.75f;
                            float y1Value = 0.5f;
                            if (candyNo == 1)
                            {
                                x1Value = 0.5f;
                                y1Value = 0f;
                            }
                            else if (candyNo == 2)
                            {
                                x1Value = 0.5f;
                                y1Value = 0.5f;
                            }
                            else if (candyNo == 3)
                            {
                                x1Value = 0f;
                                y1Value = 0f;
                            }
                            else if (candyNo == 4)
                            {
                                x1Value = 0f;
                                y1Value = 0.5f;
                            }
                            else if (candyNo == 5)
                            {
                                x1Value = 0.75f;
                                y1Value = 0.5f;
                            }
                            else if (candyNo == 6)
                            {
                                x1Value = 0.25f;
                                y1Value = 0.5f;
                            }
                            else if (candyNo == 7)
                            {
                                x1Value = 0.25f;
                                y1Value = 0f;
                            }
                            trail.SetTextureOffset("_MainTex", new Vector2(x1Value, y1Value));
                            float randX = UnityEngine.Random.Range(-3f, 3f);
                            float randY = UnityEngine.Random.Range(-5f, 5f);

                            // The effect flies to boss_onfire1 in one second with an InQuad ease.
                            // On arrival a blast spawns at the indicator selected by totalBoss, at
                            // z -3.
                            linePart.transform.DOMove(onFirePos, 1).SetEase(Ease.InQuad).OnComplete(delegate ()
                            {
                                Transform t = ParticleSpawner.ParticlePool.Spawn("onfire_collect_blast-new");
                                t.localPosition = new Vector3(GamePlayUI.instance.onFireContainer.Find("img-score-back/boss_onfire" + totalBoss).position.x, GamePlayUI.instance.onFireContainer.Find("img-score-back/boss_onfire" + totalBoss).position.y, -3f);
                            });
                        }
                    }
                }

                // Maps the power type to its energy: 0 comb, 1 stripeV, 2 stripeH, 37 stripeL, 38
                // stripeR, 3 bomb, 4 rainbow. Any other type adds nothing.
                if (type == 0)
                {
                    onFireCounter = onFireCounter + combEnergy;
                }
                else if (type == 1)
                {
                    onFireCounter = onFireCounter + stripeVEnergy;
                }
                else if (type == 2)
                {
                    onFireCounter = onFireCounter + stripeHEnergy;
                }
                else if (type == 37)
                {
                    onFireCounter = onFireCounter + stripeLEnergy;
                }
                else if (type == 38)
                {
                    onFireCounter = onFireCounter + stripeREnergy;
                }
                else if (type == 3)
                {
                    onFireCounter = onFireCounter + bombEnergy;
                }
                else if (type == 4)
                {
                    onFireCounter = onFireCounter + rainbowEnergy;
                }

                // Type -1 adds no energy. It finds the first block holding each kind of power
                // candy among block types 42 to 51, for the lookahead and hints below.
                if (type == -1)
                {
                    int indexStriH = totalBlockList.FindIndex(o => o._Candy != null &&
                    o._Candy.tag == "1" && o._BlockType > 41 && o._BlockType < 52);
                    int indexStriV = totalBlockList.FindIndex(o => o._Candy != null &&
                    o._Candy.tag == "2" && o._BlockType > 41 && o._BlockType < 52);
                    int indexStriL = totalBlockList.FindIndex(o => o._Candy != null &&
                    o._Candy.tag == "37" && o._BlockType > 41 && o._BlockType < 52);
                    int indexStriR = totalBlockList.FindIndex(o => o._Candy != null &&
                    o._Candy.tag == "38" && o._BlockType > 41 && o._BlockType < 52);
                    int indexBomb = totalBlockList.FindIndex(o => o._Candy != null &&
                    o._Candy.tag == "3" && o._BlockType > 41 && o._BlockType < 52);
                    // Marks the bar active if triggering a power already on the board would fill
                    // it. For example, with barFillValue 100, onFireCounter 80 and bombEnergy 25,
                    // a bomb on the board gives 105 ≥ 100.
                    if ((onFireCounter + stripeVEnergy >= barFillValue && indexStriH != -1) ||
                        (onFireCounter + stripeHEnergy >= barFillValue && indexStriV != -1) ||
                        (onFireCounter + stripeLEnergy >= barFillValue && indexStriL != -1) ||
                        (onFireCounter + stripeREnergy >= barFillValue && indexStriR != -1) ||
                        (onFireCounter + bombEnergy >= barFillValue && indexBomb != -1)
                        )
                    {
                        boss_onfireActive = true;
                    }
                    // Tutorial tap hints run on levels up to 7 when no help is shown, with an
                    // exception on level 2 when helpMatch8Stage is 0.
                    if (UserProfile.CurrentLevel <= 7)
                    {
                        if (!GamePlayUI.instance.isHelpOnScreen || (UserProfile.CurrentLevel == 2 && helpMatch8Stage == 0))
                        {
                            if (PlayerPrefs.GetInt("stripeTapHint", 0) == 0 || PlayerPrefs.GetInt("bombTapHint", 0) == 0 || (UserProfile.CurrentLevel == 2 && bombTapHintHelp))
                            {
                                if (gengerateByDragPower)
                                {
                                    // The stripe hint takes priority, using the first found in the
                                    // order H, V, L, R. Setting the PlayerPrefs flag means it is
                                    // shown only once.
                                    if (PlayerPrefs.GetInt("stripeTapHint", 0) == 0 && (indexStriH != -1 || indexStriV != -1 || indexStriL != -1 || indexStriR != -1))
                                    {
                                        PlayerPrefs.SetInt("stripeTapHint", 1);
                                        GameObject handParentTapHint_prefab = UnityEngine.Object.Instantiate(GamePlayUI.instance.PrefabhandParent) as GameObject;
                                        handParentTapHint_prefab.name = "handParentTapHint";
                                        Transform block = null;
                                        if (indexStriH != -1)
                                        {
                                            block = totalBlockList[indexStriH]._Block;
                                        }
                                        else if (indexStriV != -1)
                                        {
                                            block = totalBlockList[indexStriV]._Block;
                                        }
                                        else if (indexStriL != -1)
                                        {
                                            block = totalBlockList[indexStriL]._Block;
                                        }
                                        else if (indexStriR != -1)
                                        {
                                            block = totalBlockList[indexStriR]._Block;
                                        }
                                        handParentTapHint_prefab.transform.SetParent(block);
                                        handParentTapHint_prefab.transform.localPosition = new Vector3(0f, 0f, -2f);
                                        if (handParentAnim.instance != null)
                                        {
                                            handParentAnim.instance.StartCoroutine("HandAnim", block);
                                            // The hand animation is started on the chosen block,
                                            // and RemoveHandAnim is started with a value of 5.
                                            handParentAnim.instance.StartCoroutine("RemoveHandAnim", 5f);
                                        }
                                    }
                                    else
                                    {
                                        // A bomb hint is shown once, or again on level 2 while
                                        // bombTapHintHelp is set, which is then cleared.
                                        if (PlayerPrefs.GetInt("bombTapHint", 0) == 0 || (UserProfile.CurrentLevel == 2 && bombTapHintHelp))
                                        {
                                            if (indexBomb != -1)
                                            {
                                                bombTapHintHelp = false;
                                                PlayerPrefs.SetInt("bombTapHint", 1);
                                                GameObject handParentTapHint_prefab = UnityEngine.Object.Instantiate(GamePlayUI.instance.PrefabhandParent) as GameObject;
                                                handParentTapHint_prefab.name = "handParentTapHint";
                                                Transform block = null;
                                                if (indexBomb != -1)
                                                {
                                                    block = totalBlockList[indexBomb]._Block;
                                                }
                                                handParentTapHint_prefab.transform.SetParent(block);
                                                handParentTapHint_prefab.transform.localPosition = new Vector3(0f, 0f, -2f);
                                                if (handParentAnim.instance != null)
                                                {
                                                    handParentAnim.instance.StartCoroutine("HandAnim", block);
                                                    handParentAnim.instance.StartCoroutine("RemoveHandAnim", 5f);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The fraction is computed before the clamp below, so it can exceed 1. For
                // example, 80 of 100 gives 0.8, which already marks the bar active.
                float fillValue = onFireCounter / barFillValue;
                if (fillValue >= 0.8f)
                {
                    boss_onfireActive = true;
                }
                // The counter is clamped to the bar maximum, and a full bar is always active.
                if (onFireCounter > (int)barFillValue)
                {
                    onFireCounter = (int)barFillValue;
                    boss_onfireActive = true;
                }
                // Only real energy types play the sound and tween the fill. It starts after a
                // one-second delay, runs for 0.5 seconds, and calls barFillAnim when done.
                if (type != -1)
                {
                    StartCoroutine(PlayClip(GamePlaySounds.instance.ProgressBarShortTime, 0.1f));
                    Image barFill = GamePlayUI.instance.onFireContainer.Find("img-score-back/Onfire-Bar").Find("barfill").GetComponent<Image>();
                    barFill.DOFillAmount(fillValue, 0.5f).SetDelay(1.00f).OnComplete(delegate ()
                    {
                        barFillAnim(boss_onfireActive);
                    });
                }
            }
        }
    }

    private void barFillAnim(bool boss_onfireActive)
    {
        // The indicator also shows during boss help stage 2. It appears only when neither
        // boss_onfire0 nor boss_onfire1 is active, so at most one of those two is switched on
        // here. The one chosen is suffixed with totalBoss.
        if (boss_onfireActive || helpMatchBossStage == 2)
        {
            if (!GamePlayUI.instance.onFireContainer.Find("img-score-back/boss_onfire1").gameObject.activeInHierarchy && !GamePlayUI.instance.onFireContainer.Find("img-score-back/boss_onfire0").gameObject.activeInHierarchy)
            {
                GamePlayUI.instance.onFireContainer.Find("img-score-back/boss_onfire" + totalBoss).gameObject.SetActive(true);
                GamePlayUI.instance.onFireContainer.Find("img-score-back").GetComponent<Animator>().SetBool("Indication", true);
            }
        }
    }

    private IEnumerator onfairy_stick_flash()
    {
        // Started by name from onFireBarFill. The flash shows after one TimeDecreaseFactor and
        // hides one TimeDecreaseFactor later.
        yield return new WaitForSeconds(TimeDecreaseFactor * 1f);
        GamePlayUI.instance.onFireContainer.Find("fairy_stick_flash").gameObject.SetActive(true);
        yield return new WaitForSeconds(TimeDecreaseFactor * 1f);
        GamePlayUI.instance.onFireContainer.Find("fairy_stick_flash").gameObject.SetActive(false);
    }

    private void updateOnfireBar(float barValue)
    {
        // Sets the fill at once, with no tween. barValue is the fill fraction from 0 to 1.
        GamePlayUI.instance.onFireContainer.Find("img-score-back").Find("Onfire-Bar").Find("barfill").GetComponent<Image>().fillAmount = barValue;
    }

}
