/*
 * Partial GamePlay logic for several effects: the bonus-moves pop-up, the per-move flag reset,
 * objective counters with their check-mark animation, picking a bird centre point, two candy-swap
 * coroutines and advancing the tutorial stages. Both swap coroutines follow the same order:
 * disable input, animate the candies, exchange the two blocks' _Candy references, record the
 * blocks and columns in affectedBlockTemp and affectedColumns, then run the match passes. Every
 * delay is multiplied by TimeDecreaseFactor, so one value speeds up or slows down all the timings
 * here. Shared UI state is read and written through GamePlayUI.instance.
 */
using LannoLin.Controllers;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Firebase.Analytics;
using Facebook.Unity;

public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Waits 0.7 × TimeDecreaseFactor, then starts MoveIncrease by name, passing moves through.
    /// Because it is started and not yielded, this coroutine finishes without waiting for the bonus
    /// to land.
    /// </summary>
    public IEnumerator MoveIncreaseFromRescue(int moves = 5)
    {
        yield return new WaitForSeconds (TimeDecreaseFactor * 0.7f);
        StartCoroutine ("MoveIncrease", moves);
    }

    /// <summary>
    /// Shows the "plus_3_5" prefab flying to the moves counter, then adds the bonus. isPowerInUse
    /// stays true from the start until the counter has been updated, 2.0 × TimeDecreaseFactor later
    /// (0.2 + 1.8).
    /// </summary>
    public IEnumerator MoveIncrease(int moves = 5)
    {
        GamePlayUI.instance.isPowerInUse = true;
        yield return new WaitForSeconds (TimeDecreaseFactor * 0.2f);
        StartCoroutine (PlayClip (GamePlaySounds.instance.ThreeMoveIncreaseSound, 0f));
        // The prefab is parented to this object with worldPositionStays false, so the local
        // position set next places it at this object's origin, 5 units toward the camera on z.
        GameObject obj = StackManager.Instance.SpawnPrefabFromResources ("plus_3_5");
        obj.transform.SetParent (transform, false);
        obj.transform.localPosition = new Vector3 (0, 0, -5);
        Transform moveImage = GamePlayUI.instance.txtMoves.transform.parent;
        // Only moves == 3 changes which child is shown. For any other value the prefab keeps the
        // children it spawned with, and destroyMoveIncrease later reads that visible child, not
        // the argument, to decide the amount.
        if (moves == 3) {
            obj.transform.Find ("plus_5").gameObject.SetActive (false);
            obj.transform.Find ("plus_3").gameObject.SetActive (true);
        }
        // The tween's end point is set to the world position of the moves text's parent before
        // CreateTween, so the new tween is built with that target. It is then restarted and played
        // by its "movePlus" id.
        obj.GetComponent<DOTweenAnimation> ().endValueV3 = moveImage.position;
        obj.GetComponent<DOTweenAnimation> ().CreateTween ();
        obj.GetComponent<DOTweenAnimation> ().DORestartById ("movePlus");
        obj.GetComponent<DOTweenAnimation> ().DOPlayById ("movePlus");
        yield return new WaitForSeconds (TimeDecreaseFactor * 1.8f);
        destroyMoveIncrease (obj);
        GamePlayUI.instance.isPowerInUse = false;
    }

    /// <summary>
    /// Adds the bonus to the move count, refreshes the text, then shrinks the pop-up and destroys
    /// it.
    /// </summary>
    private void destroyMoveIncrease(GameObject obj)
    {
        int inCreamentVal = 3;
        // The amount comes from the scene: 5 if the "plus_5" child is active, otherwise 3.
        // Example: MoveIncrease(3) hides plus_5, so moveCount 10 becomes 13.
        if (obj.transform.Find ("plus_5").gameObject.activeSelf) {
            inCreamentVal = 5;
        }
        GamePlayUI.instance.moveCount = GamePlayUI.instance.moveCount + inCreamentVal;
        GamePlayUI.instance.txtMoves.text = GamePlayUI.instance.moveCount.ToString ();
        // The shrink to zero starts after 0.3 × TimeDecreaseFactor and lasts 0.1 ×
        // TimeDecreaseFactor. Destroy runs after a fixed 1 second, unscaled by TimeDecreaseFactor.
        iTween.ScaleTo (obj, iTween.Hash ("delay", TimeDecreaseFactor * 0.3f, "x", 0f, "y", 0f, "time", TimeDecreaseFactor * 0.1f, "easeType", iTween.EaseType.linear));
        Destroy (obj, 1);
    }

    /// <summary>
    /// Clears the per-move mold, boss, mole-health and fire flags, zeroes TotalReducedMoleHealth
    /// and disables input. The fairy and rabbit controllers are optional singletons, so each one is
    /// only touched when its instance exists.
    /// </summary>
    public void setVarBeforeMove()
    {
        MoldJellySoundFlag = true;
        bossAttacked = false;
        BossStuntsFlag = 0;
        MoldCollectFlag = false;
        reduceMoleHealthBoolFlag = false;
        onfirechangesboardFlag = false;
        InputController.Instance.DisableInput ();
        finishMoveCalled = false;
        TotalReducedMoleHealth = 0;
        if (FairyAnimationController.instance != null) {
            FairyAnimationController.instance.FairyHappyJumpAnim = true;
        }
        if (RabbitAnimationController.instance != null) {
            RabbitAnimationController.instance.RabbitHappyJumpAnim = true;
        }
        infect = true;
        calledDizzines = false;
    }

    /// <summary>
    /// Refreshes one objective counter. i is the caller's index for this objective, and it is added
    /// to orderToRemove once the objective is reached.
    /// </summary>
    void UpdateOrderStatus(int i, int orderCounter, Text orderTxt, List<int> orderToRemove ,bool txtUpdate = true)
    {
        if (orderTxt != null)
        {
            // The order number is parsed from the parent object's name, starting at character
            // index 18. int.Parse throws if those characters are not an integer.
            int a = int.Parse(orderTxt.transform.parent.name.Substring(18));
            int b = this.orderNo.IndexOf(a);

            // IndexOf returns -1 when the order number is not in orderNo. The upper-bound check
            // also keeps the index inside orderCounts, so a missing or out-of-range entry simply
            // changes nothing.
            if (b > -1 && b < this.orderCounts.Count)
            { 
                int orderCount = this.orderCounts[b];
                // While unfinished, the text shows the remaining amount. Example: orderCount 10
                // and orderCounter 7 show "3". txtUpdate false skips only this text refresh, not
                // the completion branch.
                if (orderCounter < orderCount)
                {
                    if (txtUpdate)
                    {
                        orderTxt.text = (orderCount - orderCounter).ToString();
                    }
                }
                else
                {
                    // Reached or passed (orderCounter >= orderCount): the index is queued for
                    // removal, the counter is zeroed and hidden, and the check-mark animation
                    // starts on the sibling "img-objective/img-status".
                    orderToRemove.Add(i);
                    orderTxt.text = "0";
                    orderTxt.gameObject.SetActive(false);
                    StartCoroutine(rightMarkAnim(orderTxt.transform.parent.Find("img-objective/img-status").gameObject));
                }
            }
        }
    }

    /// <summary>
    /// Plays the completion sequence for one objective's status mark: hide the count, play the
    /// sound, trigger the "ObjComplete" animation, then reveal the mark and fade the objective
    /// icon. The two waits put 0.5 × TimeDecreaseFactor between the sound and the mark appearing.
    /// </summary>
    private IEnumerator rightMarkAnim(GameObject mark)
    {
        if (mark.transform.parent != null)
        {
            // Goes up two levels from the mark to reach the objective's "txt-Count" child. This
            // assumes that child exists whenever the mark has a parent.
            Transform textTransform = mark.transform.parent.parent.Find("txt-Count");
            textTransform.gameObject.SetActive(false);
        }

        StartCoroutine (PlayClip (GamePlaySounds.instance.checkedd, 0f));
        yield return new WaitForSeconds(TimeDecreaseFactor * 0.3f);
        if (mark.transform.parent != null)
        {
            mark.transform.parent.GetComponent<Animator>().SetTrigger("ObjComplete");
        }
        yield return new WaitForSeconds(TimeDecreaseFactor * 0.2f);
        mark.SetActive(true);
        // A Canvas with a higher sortingOrder draws over canvases with lower ones. Order 4 is used
        // while the help is on screen, otherwise 0.
        if (GamePlayUI.instance.isHelpOnScreen)
            mark.transform.Find("yes_fb_inbox").GetComponent<Canvas>().sortingOrder = 4;
        else
            mark.transform.Find("yes_fb_inbox").GetComponent<Canvas>().sortingOrder = 0;
        if (mark.transform.parent.GetComponent<UnityEngine.UI.Image>() != null)
        {
            // Alpha 0.51 dims the completed objective's icon. On Gumball levels the rotating coin
            // sprite is dimmed too, if present.
            mark.transform.parent.GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0.51f);
            if (GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Gumball)
            {
                if (mark.transform.parent.Find ("coin_objective/Coin_rotation_sprite") != null) {
                    mark.transform.parent.Find ("coin_objective/Coin_rotation_sprite").GetComponent<UnityEngine.UI.Image> ().color = new Color (1, 1, 1, 0.51f);
                }
            }
        }
        if (FairyAnimationController.instance != null)
        {
            // The fairy round animation is turned off for levels 1 to 5 and on for later levels
            // before the happy jump plays.
            FairyAnimationController.instance.ShouldPlayFairyRoundAnim = (UserProfile.CurrentLevel <= 5) ? false : true;
            FairyAnimationController.instance.FairyHappyJump (false);
        }
        if (RabbitAnimationController.instance != null)
        {
            // On Mold objectives the rabbit's level-complete animation waits an extra 1.5 ×
            // TimeDecreaseFactor.
            if (GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Mold) {
                yield return new WaitForSeconds(TimeDecreaseFactor * 1.5f);
            }
            RabbitAnimationController.instance.RabbitLevelComplete();
        }
    }

    /// <summary>
    /// Assigns the layer depth-first to the object and all of its descendants.
    /// </summary>
    void SetLayerRecursively(GameObject gameObject, int layer)
    {
        gameObject.layer = layer;
        foreach (Transform child in gameObject.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }

    /// <summary>
    /// Plays the gameplay background audio when true and stops it when false.
    /// </summary>
    void OnMusicChangeEvent(bool obj)
    {
        if (obj)
        {
            GamePlayUI.instance.gameplayBG.Play ();
        } else
        {
            GamePlayUI.instance.gameplayBG.Stop ();
        }
    }

    /// <summary>
    /// Finds where the bird effect is centred over a group of blocks, using the numeric tag on the
    /// "princess" child of the first block's _Block.
    /// </summary>
    Vector3 birdCenter(List<BlockManager> blocklist)
    {
        // int.Parse throws if the tag is not numeric. Each case indexes into blocklist (up to
        // index 7 for value 14), so the list must be long enough for the case chosen.
        int princessPos = int.Parse(blocklist[0]._Block.Find("princess").tag);

        Vector3 birdCenter = Vector3.zero;

        // Each value picks one block and optionally shifts it by 0.395 on x and/or y, and z is
        // always -7.5. Example: value 1 with blocklist[0] at (2, 3) gives (2.395, 2.605, -7.5).
        // Values outside 1–22 fall through and return Vector3.zero.
        if (princessPos == 1)
        {
            birdCenter = new Vector3(blocklist[0]._Block.position.x + 0.395f, blocklist[0]._Block.position.y - 0.395f, -7.5f);
        }
        else if (princessPos == 2)
        {
            birdCenter = new Vector3(blocklist[2]._Block.position.x, blocklist[2]._Block.position.y, -7.5f);
        }
        else if (princessPos == 3)
        {
            birdCenter = new Vector3(blocklist[2]._Block.position.x, blocklist[2]._Block.position.y, -7.5f);
        }
        else if (princessPos == 4)
        {
            birdCenter = new Vector3(blocklist[1]._Block.position.x, blocklist[1]._Block.position.y, -7.5f);
        }
        else if (princessPos == 5)
        {
            birdCenter = new Vector3(blocklist[1]._Block.position.x, blocklist[1]._Block.position.y, -7.5f);
        }
        else if (princessPos == 6)
        {
            birdCenter = new Vector3(blocklist[1]._Block.position.x, blocklist[1]._Block.position.y - 0.395f, -7.5f);
        }
        else if (princessPos == 7)
        {
            birdCenter = new Vector3(blocklist[2]._Block.position.x + 0.395f, blocklist[2]._Block.position.y, -7.5f);
        }
        else if (princessPos == 8)
        {
            birdCenter = new Vector3(blocklist[1]._Block.position.x+ 0.395f, blocklist[1]._Block.position.y - 0.395f, -7.5f);
        }
        else if (princessPos == 9)
        {
            birdCenter = new Vector3(blocklist[4]._Block.position.x, blocklist[4]._Block.position.y, -7.5f);
        }
        else if (princessPos == 10)
        {
            birdCenter = new Vector3(blocklist[3]._Block.position.x + 0.395f, blocklist[3]._Block.position.y + 0.395f, -7.5f);
        }
        else if (princessPos == 11)
        {
            birdCenter = new Vector3(blocklist[0]._Block.position.x + 0.395f, blocklist[0]._Block.position.y - 0.395f, -7.5f);
        }
        else if (princessPos == 12)
        {
            birdCenter = new Vector3(blocklist[1]._Block.position.x + 0.395f, blocklist[1]._Block.position.y + 0.395f, -7.5f);
        }
        else if (princessPos == 13)
        {
            birdCenter = new Vector3(blocklist[6]._Block.position.x + 0.395f, blocklist[6]._Block.position.y, -7.5f);
        }
        else if (princessPos == 14)
        {
            birdCenter = new Vector3(blocklist[7]._Block.position.x, blocklist[7]._Block.position.y - 0.395f, -7.5f);
        }
        else if (princessPos == 15)
        {
            birdCenter = new Vector3(blocklist[1]._Block.position.x, blocklist[1]._Block.position.y - 0.395f, -7.5f);
        }
        else if (princessPos == 16)
        {
            birdCenter = new Vector3(blocklist[1]._Block.position.x - 0.395f, blocklist[1]._Block.position.y + 0.395f, -7.5f);
        }
        else if (princessPos == 17)
        {
            birdCenter = new Vector3(blocklist[0]._Block.position.x + 0.395f, blocklist[0]._Block.position.y - 0.395f, -7.5f);
        }
        else if (princessPos == 18)
        {
            birdCenter = new Vector3(blocklist[1]._Block.position.x + 0.395f, blocklist[1]._Block.position.y - 0.395f, -7.5f);
        }
        else if (princessPos == 19)
        {
            birdCenter = new Vector3(blocklist[0]._Block.position.x, blocklist[0]._Block.position.y - 0.395f, -7.5f);
        }
        else if (princessPos == 20)
        {
            birdCenter = new Vector3(blocklist[4]._Block.position.x, blocklist[4]._Block.position.y, -7.5f);
        }
        else if (princessPos == 21)
        {
            birdCenter = new Vector3(blocklist[0]._Block.position.x + 0.395f, blocklist[0]._Block.position.y - 0.395f, -7.5f);
        }
        else if (princessPos == 22)
        {
            birdCenter = new Vector3(blocklist[3]._Block.position.x + 0.395f, blocklist[3]._Block.position.y - 0.395f, -7.5f);
        }

        return birdCenter;

    }

    #region  swap match
    /// <summary>
    /// Swap-power version of a swap. The two candies trade places along opposite arcs while hand
    /// objects follow, then the block references are exchanged and a full match pass and afterMove
    /// run.
    /// </summary>
    public IEnumerator ReplaceTheseCandiesBySwapPower(BlockManager startBlock, BlockManager endBlock)
    {
        InputController.Instance.DisableInput();

        // Pulls the start candy 0.1 closer on z so it draws in front of the other candy during the
        // crossing. Both candies' local z values are reset to 0 once the animation ends.
        startBlock._Candy.transform.position = new Vector3 (startBlock._Candy.transform.position.x, startBlock._Candy.transform.position.y, startBlock._Candy.transform.position.z - 0.1f);
        iTween.Stop(startBlock._Candy);
        iTween.Stop(endBlock._Candy);
        // Any running iTween on either candy has just been stopped. Waiting for the end of the
        // frame lets positions settle before they are sampled as path points.
        yield return new WaitForEndOfFrame();
        float DurationAnimation = 1f;
        Vector3 point1 = new Vector3(startBlock._Candy.transform.position.x, startBlock._Candy.transform.position.y, startBlock._Candy.transform.position.z);
        Vector3 target1 = new Vector3(endBlock._Candy.transform.position.x, endBlock._Candy.transform.position.y, endBlock._Candy.transform.position.z);
        // The arcs bow in opposite directions, +1 on y for the start candy and -1 for the end
        // candy. Example: candies at (0,0) and (1,0) give midpoints (0.5,1) and (0.5,-1), so the
        // paths do not overlap.
        Vector3 Midpoint1 = new Vector3((point1.x + target1.x) / 2, (point1.y + target1.y) / 2 + 1f, endBlock._Candy.transform.position.z);
        iTween.MoveTo(startBlock._Candy, iTween.Hash("path", new Vector3[] { point1, Midpoint1, target1 }, "time", TimeDecreaseFactor * DurationAnimation, "easeType", iTween.EaseType.easeOutSine, "ignoretimescale", true));

        Vector3 point2 = new Vector3(endBlock._Candy.transform.position.x, endBlock._Candy.transform.position.y, endBlock._Candy.transform.position.z);
        Vector3 target2 = new Vector3(startBlock._Candy.transform.position.x, startBlock._Candy.transform.position.y, startBlock._Candy.transform.position.z);
        Vector3 Midpoint2 = new Vector3((point2.x + target2.x) / 2, (point2.y + target2.y) / 2  - 1f, endBlock._Candy.transform.position.z);
        iTween.MoveTo(endBlock._Candy, iTween.Hash("path", new Vector3[] { point2, Midpoint2, target2 }, "time", TimeDecreaseFactor * DurationAnimation, "easeType", iTween.EaseType.easeOutSine, "ignoretimescale", true));

        // Requires a "hand1" child under the start block and a "hand2" child under the end block.
        // The hands reuse the candies' midpoints and are destroyed after the swap, so each swap
        // needs freshly created hands.
        Transform hand1 = startBlock._Block.Find("hand1");
        Transform hand2 = endBlock._Block.Find("hand2");

        Vector3 point3 = new Vector3(hand1.transform.position.x, hand1.transform.position.y, hand1.transform.position.z);
        Vector3 target3 = new Vector3(hand2.transform.position.x, hand2.transform.position.y, hand2.transform.position.z);
        iTween.MoveTo(hand1.gameObject, iTween.Hash("path", new Vector3[] { point3, Midpoint1, target3 }, "time", TimeDecreaseFactor * DurationAnimation, "easeType", iTween.EaseType.easeOutSine,"ignoretimescale",true));

        Vector3 point4 = new Vector3(hand2.transform.position.x, hand2.transform.position.y, hand2.transform.position.z);
        Vector3 target4 = new Vector3(hand1.transform.position.x, hand1.transform.position.y, hand1.transform.position.z);
        iTween.MoveTo(hand2.gameObject, iTween.Hash("path", new Vector3[] { point4, Midpoint2, target4 }, "time", TimeDecreaseFactor * DurationAnimation, "easeType", iTween.EaseType.easeOutSine,"ignoretimescale",true));
        // Waits the 1 × TimeDecreaseFactor path time plus 0.5 × TimeDecreaseFactor extra before
        // cleaning up.
        yield return new WaitForSeconds (TimeDecreaseFactor * (DurationAnimation + 0.5f));
        Destroy (hand1.gameObject);
        Destroy (hand2.gameObject);

        startBlock._Candy.transform.localPosition = new Vector3 (startBlock._Candy.transform.localPosition.x, startBlock._Candy.transform.localPosition.y, 0);
        endBlock._Candy.transform.localPosition = new Vector3 (endBlock._Candy.transform.localPosition.x, endBlock._Candy.transform.localPosition.y, 0);

        // The tweened value is sent to the tk2dSprite scale through onupdate, shrinking each candy
        // from 1.4 to 1 over 0.15 × TimeDecreaseFactor. It is driven on this GamePlay object, not
        // on the candy.
        iTween.ValueTo(gameObject,
            iTween.Hash("from", new Vector3(1.4f, 1.4f, 1f),
                  "to", new Vector3(1f, 1f, 1f),
                  "time", TimeDecreaseFactor * 0.15f,
                  "easetype", "linear",
                  "onupdate", (System.Action<object>)((newVal) =>
                  {
                      startBlock._Candy.transform.GetComponent<tk2dSprite>().scale = (Vector3)newVal;
                  })));

        iTween.ValueTo(gameObject,
            iTween.Hash("from", new Vector3(1.4f, 1.4f, 1f),
                  "to", new Vector3(1f, 1f, 1f),
                  "time", TimeDecreaseFactor * 0.15f,
                  "easetype", "linear",
                  "onupdate", (System.Action<object>)((newVal) =>
                  {
                      endBlock._Candy.transform.GetComponent<tk2dSprite>().scale = (Vector3)newVal;
                  })));

        startBlock._Candy.GetComponent<CandyEffect>().SwapAnimation(false);
        endBlock._Candy.GetComponent<CandyEffect>().SwapAnimation(false);

        // Exchanges the BlockManager references so each block owns the candy that now sits over
        // it. The match passes below read these references, so this must happen before them.
        GameObject _TempCandy = startBlock._Candy;
        startBlock._Candy = endBlock._Candy;
        endBlock._Candy = _TempCandy;

        yield return new WaitForSeconds(TimeDecreaseFactor * 0f);

        endTapToGeneratePowerAnim();
        // The Contains checks keep affectedBlockTemp and affectedColumns free of duplicates when
        // both blocks share a column or were already queued.
        if (!affectedBlockTemp.Contains(startBlock))
        {
            affectedBlockTemp.Add(startBlock);
        }
        if (!affectedBlockTemp.Contains(endBlock))
        {
            affectedBlockTemp.Add(endBlock);
        }
        if (!affectedColumns.Contains(startBlock._ColumnID))
        {
            affectedColumns.Add(startBlock._ColumnID);
        }
        if (!affectedColumns.Contains(endBlock._ColumnID))
        {
            affectedColumns.Add(endBlock._ColumnID);
        }
        yield return new WaitForSeconds(TimeDecreaseFactor * 0.7f);
        // The match pass, the affected-column pass and afterMove are each yielded, so they run
        // strictly in sequence.
        yield return StartCoroutine(UpdateMatchBlocks(0, false, 0, 0, false, true, false));
        yield return StartCoroutine(CheckAllAffectedColumns(false));

        yield return StartCoroutine(afterMove(false,true));
    }

    #endregion

    /// <summary>
    /// Plain swipe swap: a quick scale pulse and a move of each candy to the other block, then the
    /// same reference exchange and match passes as the swap power, finishing with
    /// CheckMatchingAutoUpdatedBlocks instead of afterMove.
    /// </summary>
    public IEnumerator ReplaceThisCandys(BlockManager startBlock, BlockManager endBlock)
    {
        InputController.Instance.DisableInput();


        startBlock._Candy.transform.position = new Vector3(startBlock._Candy.transform.position.x, startBlock._Candy.transform.position.y, startBlock._Candy.transform.position.z - 0.1f);
        iTween.Stop(startBlock._Candy);
        iTween.Stop(endBlock._Candy);

        yield return new WaitForEndOfFrame();


        // The start candy grows to 1.5 and the end candy shrinks to 0.5 over 0.15 ×
        // TimeDecreaseFactor. The second pair of tweens, delayed by that same 0.15, returns both
        // to 1 over 0.1.
        iTween.ScaleTo(startBlock._Candy, iTween.Hash("x", 1.5f, "y", 1.5f, "time", TimeDecreaseFactor * 0.15f));
        iTween.ScaleTo(endBlock._Candy, iTween.Hash("x", 0.5f, "y", 0.5f, "time", TimeDecreaseFactor * 0.15f));

        iTween.ScaleTo(startBlock._Candy, iTween.Hash("delay", TimeDecreaseFactor * 0.15f, "x", 1f, "y", 1f, "time", TimeDecreaseFactor * 0.1f));
        iTween.ScaleTo(endBlock._Candy, iTween.Hash("delay", TimeDecreaseFactor * 0.15f, "x", 1f, "y", 1f, "time", TimeDecreaseFactor * 0.1f));

        MoveObjectToPositionForSwipe(startBlock._Candy, endBlock, 0.2f, 0f);
        MoveObjectToPositionForSwipe(endBlock._Candy, startBlock, 0.2f, 0f);

        // The references are exchanged right after the moves are started, not after they finish,
        // unlike the swap-power version.
        GameObject _TempCandy = startBlock._Candy;
        startBlock._Candy = endBlock._Candy;
        endBlock._Candy = _TempCandy;

        yield return new WaitForSeconds(TimeDecreaseFactor * 0f);

        if (!affectedBlockTemp.Contains(startBlock))
        {
            affectedBlockTemp.Add(startBlock);
        }
        if (!affectedBlockTemp.Contains(endBlock))
        {
            affectedBlockTemp.Add(endBlock);
        }
        if (!affectedColumns.Contains(startBlock._ColumnID))
        {
            affectedColumns.Add(startBlock._ColumnID);
        }
        if (!affectedColumns.Contains(endBlock._ColumnID))
        {
            affectedColumns.Add(endBlock._ColumnID);
        }
        yield return new WaitForSeconds(TimeDecreaseFactor * 0.7f);
        yield return StartCoroutine(UpdateMatchBlocks(0, false, 0, 0, false, true, false));
        yield return StartCoroutine(CheckAllAffectedColumns(false));
        // finishMoveCalled is cleared just before CheckMatchingAutoUpdatedBlocks runs.
        finishMoveCalled = false;
        yield return StartCoroutine(CheckMatchingAutoUpdatedBlocks(false));
    }

    /// <summary>
    /// Advances a tutorial by one step when Constants.showHelp is set. Because the chain is
    /// else-if, only the first matching stage in this order moves on, even if several help
    /// sequences are mid-stage.
    /// </summary>
    public void SwipeThisCandys()
    {
        if (Constants.showHelp) {
            if (helpMatch3Stage == 1) {
                helpMatch3Stage = 2;
                GetComponent<HelpMatch3> ().finish1Start2 ();
            } else if (helpMatch3Stage == 2) {
                helpMatch3Stage = 3;
                GetComponent<HelpMatch3> ().finish2Start3 ();
            } else if (helpMatch8Stage == 1) {
                helpMatch8Stage = 2;
                GetComponent<HelpMatch8> ().finish1Start2 ();
            } else if (helpMatch8Stage == 3) {
                helpMatch8Stage = 4;
                GetComponent<HelpMatch8> ().finish3Start4 ();
            } else if (helpMatchHonyCombStage == 1) {
                helpMatchHonyCombStage = 2;
                GetComponent<HelpMatchHonyComb> ().finish1Start2 ();
            } else if (helpMatchHonyCombStage == 2) {
                helpMatchHonyCombStage = 3;
                GetComponent<HelpMatchHonyComb> ().finish2Start3 ();
            } else if (helpMatchJellyStage == 1) {
                helpMatchJellyStage = 2;
                GetComponent<HelpMatchJelly> ().finish1Start2 ();
            } else if (helpSurprisePowerStage == 1) {
                helpSurprisePowerStage = 2;
                GetComponent<HelpSurprisePower> ().finish1Start2 ();
            } else if (helpSurprisePowerStage == 2) {
                helpSurprisePowerStage = 3;
                GetComponent<HelpSurprisePower> ().finish2Start3 ();
            }else if (helpMatch5Stage == 1) {
                // helpMatch5Stage goes from 1 straight to 3, and the stage-6 branch sets it to 0.
                // No branch matches 0, so later swipes leave that sequence alone.
                helpMatch5Stage = 3;
                GetComponent<HelpMatch5> ().finish1Start2 ();
            } else if (helpMatch5Stage == 3) {
                helpMatch5Stage = 4;
                GetComponent<HelpMatch5> ().finish3Start4 ();
            } else if (helpMatch5Stage ==6) {
                helpMatch5Stage = 0;
                GetComponent<HelpMatch5> ().finish4Start5 ();
            } else if (helpMatchCatPathStage == 1) {
                helpMatchCatPathStage = 2;
                GetComponent<HelpMatchCatPath> ().finish2Start3 ();
            } else if (helpMatchCatPathStage == 2) {
                helpMatchCatPathStage = 3;
                GetComponent<HelpMatchCatPath> ().finish3Start4 ();
            } else if (helpMatchCatPathStage == 3) {
                helpMatchCatPathStage = 0;
                GetComponent<HelpMatchCatPath> ().finish3Start4 ();
            }else if (helpMatchBossStage == 1) {
                helpMatchBossStage = 2;
                GetComponent<HelpMatchBoss> ().finish1Start2 ();
            }  else if (helpMatchBoss2Stage == 1) {
                helpMatchBoss2Stage = 2;
                GetComponent<HelpMatchBoss2> ().finish1Start2 ();
            }  else if (helpMatchBoss3Stage == 1) {
                helpMatchBoss3Stage = 2;
                GetComponent<HelpMatchBoss3> ().finish1Start2 ();
            }  else if (helpMatchBoss3Stage == 2) {
                helpMatchBoss3Stage = 3;
                GetComponent<HelpMatchBoss3> ().finish2Start3 ();
            }else if (helpMatchBoxCoinStage == 1) {
                helpMatchBoxCoinStage = 2;
                GetComponent<HelpMatchBoxCoin> ().finish1Start2 ();
            }else if (helpMatchBoxCoinStage == 2) {
                helpMatchBoxCoinStage = 3;
                GetComponent<HelpMatchBoxCoin> ().finish2Start3 ();
            }else if (helpMatchBoxCoinStage == 3) {
                helpMatchBoxCoinStage = 0;
                GetComponent<HelpMatchBoxCoin> ().finish3Start4 ();
            }else if (helpMatchRabbitStage == 1) {
                helpMatchRabbitStage = 2;
                GetComponent<HelpMatchRabbit> ().finish1Start2 ();
            }else  if (helpMatchBirdStage == 1) {
                helpMatchBirdStage = 2;
                GetComponent<HelpMatchBird> ().finish1Start2 ();
            }else  if (helpMatchBirdStage == 2) {
                helpMatchBirdStage = 3;
                GetComponent<HelpMatchBird> ().finish2Start3 ();
            } else  if (helpMatchBirdStage == 4) {
                helpMatchBirdStage = 0;
                GetComponent<HelpMatchBird> ().finish4Start5 ();
            } else  if (helpMatchPowerCombStage == 1) {
                helpMatchPowerCombStage = 0;
                GetComponent<HelpMatchPowerComb> ().finish1Start2 ();
            } else  if (helpGummyRabbitStage == 1) {
                helpGummyRabbitStage = 2;
                GetComponent<HelpGummyRabbit> ().finish1Start2 ();
            } else  if (helpMatchWrapperStage == 1) {
                helpMatchWrapperStage = 2;
                GetComponent<HelpMatchWrapper> ().finish1Start2 ();
            }else if (helpGummyRabbitStage == 2) {
                helpGummyRabbitStage = 0;
                GetComponent<HelpGummyRabbit> ().finish2Start3 ();
            } else if (helpMatchJamStage == 1) {
                helpMatchJamStage = 2;
                GetComponent<HelpMatchJam> ().finish1Start2 ();
            }else  if (helpMatchRokCandyStage == 2) {
                helpMatchRokCandyStage = 0;
                GetComponent<HelpMatchRokCandy> ().finish2Start3 ();
            } else  if (helpMatchRokCandyStage == 1) {
                helpMatchRokCandyStage = 2;
                GetComponent<HelpMatchRokCandy> ().finish1Start2 ();
            } else  if (helpMatchTwoRokCandyStage == 2) {
                helpMatchTwoRokCandyStage = 0;
                GetComponent<HelpMatchTwoRokCandy> ().finish2Start3 ();
            } else  if (helpMatchTwoRokCandyStage == 1) {
                helpMatchTwoRokCandyStage = 2;
                GetComponent<HelpMatchTwoRokCandy> ().finish1Start2 ();
            } else if (helpMatchMoldStage == 1) {
                helpMatchMoldStage = 2;
                GetComponent<HelpMatchMold> ().finish1Start2 ();
            } else if (helpMatchMoldStage == 2) {
                helpMatchMoldStage = 3;
                GetComponent<HelpMatchMold> ().finish2Start3 ();
            }
        }
    }
}
