/*
 * Destroys the candy on one board block as a coroutine and, for special candies, spreads the
 * destruction to other blocks by calling itself again on each target. It first checks the block
 * and candy and records the candy in destroyedObject so the same candy is not handled twice. It
 * then awards a base score, may play splash effects, and branches on the candy's tag parsed as an
 * integer. Tags 1, 2, 37 and 38 destroy a line, 3 and 27 a square, 4 every block from
 * GetAllSameTypedObject, and 20 a line of kind 6. Other tags clear the block, change counters or
 * mark the candy for later handling. Every cleared block's column goes into affectedColumns. Game
 * state shared with the rest of GamePlay includes destroyedObject, affectedColumns, the counters
 * and the score.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class GamePlay : MonoBehaviour
{

    /// <summary>
    /// Runs to completion only when driven by StartCoroutine. specialCase 1 shrinks a tag 3 blast
    /// from a 5-wide to a 3-wide square and is passed on to the calls made by the tag 3, 20 and 27
    /// branches. isCandyPowerCase is overwritten with the tag inside the power branches, so the
    /// caller's value matters only to the checks made before that point. With delay true, each
    /// recursive call is awaited, so a chain clears one block after another. RainbowAnim skips the
    /// short wait for plain candies and adds a wait before a tag 3 blast.
    /// </summary>
    IEnumerator DestroyThisCandy(BlockManager b, int specialCase = 0, bool fromFunction = false, int isCandyPowerCase = 0, bool delay = true, bool RainbowAnim = false)
    {
        // All three guards must pass or the coroutine ends at once with no effect. The block must
        // exist and not be in preDowngradedBlocks, it must hold a candy, and that candy must not
        // already be in destroyedObject.
        if (b != null && !preDowngradedBlocks.Contains(b))
            if (b._Candy != null)
                if (!destroyedObject.Contains(b._Candy))
                {
                    // Recording the candy before the first yield makes any other call that reaches
                    // the same candy stop at the guard above. The power branches remove their own
                    // candy from this list again before each recursive call, unless
                    // isCandyPowerCaseBlock holds the block and the matching case is set.
                    destroyedObject.Add(b._Candy);
                    // Every candy that passes the guards earns this base score before any
                    // tag-specific score: 50 while onfireStartForScore is set, 25 otherwise. The
                    // zero position and the "-1" colour go to AddScore in place of a block
                    // position and a colour digit.
                    if (onfireStartForScore)
                    {
                        int score = 50;
                        AddScore(score, new Vector3(), "-1");
                    }
                    else
                    {
                        int score = 25;
                        AddScore(score, new Vector3(), "-1");
                    }

                    // If the block carries the tap-hint child and the hint controller exists, the
                    // hint is removed by starting its RemoveHandAnim coroutine by name.
                    if (b._Block.Find("handParentTapHint") != null)
                        if (handParentAnim.instance != null)
                            handParentAnim.instance.StartCoroutine("RemoveHandAnim", 0.0f);

                    // This local reference outlives b._Candy. Many branches set the block's candy
                    // to null and then still need the object for recycling, recolouring or
                    // re-enabling its renderer.
                    GameObject _Candy = b._Candy;

                    bool doAnim = false;
                    // The colour number is the single character at index 6 of the candy's name.
                    // For example, "Candy_3" gives 3, and so does "Candy_3,Chocolate" after the
                    // tag 4 rename. int.Parse throws if that character is not a digit, or
                    // Substring throws if the name is shorter than seven characters.
                    int candyNo = int.Parse(b._Candy.name.Substring(6, 1));
                    // doAnim becomes true only when every condition holds. The tag must be outside
                    // all the listed values and outside 1 to 4, which the Clamp comparison tests.
                    // The colour, minus one, must not be in orderNo, and the colour must not be in
                    // ColorToDisplayForBoss. Example: a tag "0" candy of colour 2 with orderNo
                    // lacking 1 and no boss colour 2 gets doAnim true. If orderNo contains 1,
                    // doAnim is false and the collect path below is used instead. The tag must
                    // parse as an integer here.
                    if (b._Candy.tag != "32" && b._Candy.tag != "23" && b._Candy.tag != "29" && b._Candy.tag != "17" && b._Candy.tag != "16" && b._Candy.tag != "18" && b._Candy.tag != "19" && b._Candy.tag != "8" && b._Candy.tag != "12" && b._Candy.tag != "13" && b._Candy.tag != "15" && b._Candy.tag != "35" && b._Candy.tag != "36" && b._Candy.tag != "26" && b._Candy.tag != "30" && b._Candy.tag != "28" && b._Candy.tag != "10" && b._Candy.tag != "45" && int.Parse(b._Candy.tag) != Mathf.Clamp(int.Parse(b._Candy.tag), 1, 4) && b._Candy.tag != "27" && b._Candy.tag != "37" && b._Candy.tag != "38" && !orderNo.Contains(candyNo - 1) && !ColorToDisplayForBoss.Contains(candyNo))
                    {
                        doAnim = true;
                    }
                    if (doAnim)
                    {
                        // A type-46 block whose inner sprite's parent has a JamObj child also gets
                        // a pooled caramel ring.
                        if (b._BlockType == 46 && b._BlockInnerSprite.gameObject.transform.parent.Find("JamObj"))
                        {
                            // The ring is parented to the block, set to local depth -2.5, and then
                            // moved in world space to the candy's x and y while keeping that
                            // depth.
                            Transform jamRing = ParticleSpawner.ParticlePool.Spawn("Caramel_shine_ring");
                            jamRing.SetParent(b._Block);
                            if (jamRing != null)
                            {
                                jamRing.localPosition = new Vector3(0, 0, -2.5f);
                                jamRing.position = new Vector3(b._Candy.transform.position.x, b._Candy.transform.position.y, jamRing.position.z);
                            }
                        }
                        // Outside tag "3", a colour-specific splash is spawned, for example
                        // "splash_2" for colour 2, and placed over the candy the same way as the
                        // ring.
                        if (b._Candy.tag != "3")
                        {
                            Transform splash = ParticleSpawner.ParticlePool.Spawn("splash_" + candyNo + "");

                            splash.SetParent(b._Block);
                            if (splash != null)
                            {
                                splash.localPosition = new Vector3(0, 0, -0.5f);
                                splash.position = new Vector3(b._Candy.transform.position.x, b._Candy.transform.position.y, splash.position.z);
                            }
                        }

                        // The candy's basic particle child is switched on and moved up to the
                        // candy's parent. This lets it keep playing after the candy itself is
                        // hidden or recycled.
                        Transform particle = b._Candy.transform.Find("CandyBasicParticle");
                        if (particle != null)
                        {
                            particle.gameObject.SetActive(true);
                            particle.SetParent(b._Candy.transform.parent);
                        }
                    }


                    // The first UpdateCandyCounter call, with the extra true argument, is made for
                    // every candy reaching this point. Several power branches call
                    // UpdateCandyCounter again without it, along with UpdateNewCandyCounter.
                    if (b._Candy != null)
                    {
                        UpdateCandyCounter(b, true);
                        bool fromTearGift = false;
                        // fromTearGift is set only for tags 1 to 4, 37 and 38 whose candy has a
                        // fromGiftTear child. Together with onfireStartForScore, it selects the
                        // doubled scores in the branches for tags 1 to 4, 37 and 38.
                        List<string> canBeFromTear = new List<string>() { "1", "2", "3", "4", "37", "38" };
                        if (canBeFromTear.Contains(b._Candy.tag) && b._Candy.transform.Find("fromGiftTear") != null)
                        {
                            fromTearGift = true;
                        }
                        // For these tags, the fairy and rabbit controllers, when present, play a
                        // happy jump, but only while the game is neither over nor complete.
                        if (b._Candy.tag == "1" || b._Candy.tag == "2" || b._Candy.tag == "37" || b._Candy.tag == "38" || b._Candy.tag == "3")
                        {
                            if (FairyAnimationController.instance != null && !gameOver && !gameComplete)
                            {
                                FairyAnimationController.instance.FairyHappyJump();
                            }

                            if (RabbitAnimationController.instance != null && !gameOver && !gameComplete)
                            {
                                RabbitAnimationController.instance.RabbitHappyJump();
                            }
                        }

                        // The tag is parsed again as an integer to choose the branch. A tag with
                        // no matching case, such as 5, gets only the base score and counter update
                        // above and leaves the candy on the block.
                        switch (int.Parse(b._Candy.tag))
                        {
                            // Plain candy. Blocks in LastCandyBlocks are skipped entirely here, so
                            // their candy stays in place.
                            case 0:
                                {
                                    if (!LastCandyBlocks.Contains(b))
                                    {
                                        // The name is captured before any yield so that delayCall2
                                        // can still receive it if the candy is gone after the
                                        // wait.
                                        string candyName = b._Candy.name;
                                        // The collect path runs for candies that got no splash
                                        // (doAnim false), such as order or boss colours, and only
                                        // if the candy is not in completedHoneyComb.
                                        if (!completedHoneyComb.Contains(b._Candy) && !doAnim)
                                        {
                                            
                                            // A short wait of 0.06 scaled by TimeDecreaseFactor
                                            // staggers plain collects. The wait is skipped during
                                            // a rainbow animation.
                                            if (!RainbowAnim)
                                            {
                                                yield return new WaitForSeconds(TimeDecreaseFactor * 0.06f);
                                            }
                                            // The candy is checked again because it may have been
                                            // cleared during the wait. It is then hidden and
                                            // collectAnim is started, while the object itself is
                                            // recycled below.
                                            if (b._Candy != null)
                                            {
                                                b._Candy.GetComponent<Renderer>().enabled = false;
                                            }
                                            StartCoroutine(collectAnim(b));
                                        }
                                        // delayCall gets the current candy name when the candy is
                                        // still present. Otherwise delayCall2 gets the name
                                        // captured before the wait.
                                        if (b != null && b._Candy != null)
                                        {
                                            StartCoroutine(delayCall(b._Candy.name));
                                        }
                                        else
                                        {
                                            StartCoroutine(delayCall2(candyName));
                                        }
                                        // Clearing the block's candy leaves it empty. Block types
                                        // 42, 43 and 46 move to 44, 45 and 47; any other type is
                                        // kept.
                                        b._Candy = null;
                                        if (b._BlockType == 42)
                                            b._BlockType = 44;
                                        else if (b._BlockType == 43)
                                            b._BlockType = 45;
                                        else if (b._BlockType == 46)
                                            b._BlockType = 47;


                                        // The saved reference is recycled, with doAnim telling
                                        // RecycleThisCandy whether the splash path was taken.
                                        if (_Candy != null)
                                        {
                                            StartCoroutine(RecycleThisCandy(_Candy, doAnim));
                                        }
                                        // The column is recorded once so later column processing
                                        // knows this column lost a candy.
                                        if (!affectedColumns.Contains(b._ColumnID))
                                        {
                                            affectedColumns.Add(b._ColumnID);
                                        }
                                    }
                                    break;
                                }

                            // Line-clearing candy. stripeCounter and the fire bar advance. The
                            // score is 300 with a gift or fire bonus and 150 otherwise, tagged
                            // with the candy's colour digit.
                            case 1:
                                {
                                    stripeCounter++;
                                    onFireBarFill(1, b);
                                    if (fromTearGift || onfireStartForScore)
                                    {
                                        AddScore(300, b._Block.position, b._Candy.name.Substring(6, 1));
                                    }
                                    else
                                    {
                                        AddScore(150, b._Block.position, b._Candy.name.Substring(6, 1));
                                    }

                                    UpdateCandyCounter(b);
                                    UpdateNewCandyCounter(b);
                                    StartCoroutine(PlayClip(GamePlaySounds.instance.StripeBlastClip5));
                                    // isCandyPowerCase takes the tag before the loop, so the check
                                    // inside compares against 1.
                                    isCandyPowerCase = int.Parse(b._Candy.tag);
                                    // GetEntireLineByBlock receives the tag as the line kind. Each
                                    // returned block is destroyed recursively.
                                    foreach (var block in GetEntireLineByBlock(b, int.Parse(b._Candy.tag)))
                                    {
                                        // Unless this block is registered in isCandyPowerCaseBlock
                                        // for case 1, the stripe's own candy is removed from
                                        // destroyedObject before each call. If the line includes b
                                        // itself, that removal lets the recursive call on b pass
                                        // the guard.
                                        if (isCandyPowerCaseBlock.Contains(b) && isCandyPowerCase == 1)
                                        { }
                                        else
                                            destroyedObject.Remove(b._Candy);

                                        // With delay, each recursive call finishes, including any
                                        // chain it sets off, before the next block in the line
                                        // starts. Without delay, all calls start in the same
                                        // frame.
                                        if (delay)
                                            yield return StartCoroutine(DestroyThisCandy(block));
                                        else
                                            StartCoroutine(DestroyThisCandy(block));

                                        // Every block in the line adds its column once.
                                        if (!affectedColumns.Contains(block._ColumnID))
                                        {
                                            affectedColumns.Add(block._ColumnID);
                                        }
                                    }

                                    break;
                                }
                            // Same flow as the tag 1 branch, with 2 as the fire bar value, the
                            // line kind and the isCandyPowerCase value.
                            case 2:
                                {
                                    stripeCounter++;
                                    onFireBarFill(2, b);
                                    if (fromTearGift || onfireStartForScore)
                                    {
                                        AddScore(300, b._Block.position, b._Candy.name.Substring(6, 1));
                                    }
                                    else
                                    {
                                        AddScore(150, b._Block.position, b._Candy.name.Substring(6, 1));
                                    }

                                    UpdateCandyCounter(b);
                                    UpdateNewCandyCounter(b);
                                    isCandyPowerCase = int.Parse(b._Candy.tag);
                                    StartCoroutine(PlayClip(GamePlaySounds.instance.StripeBlastClip5));
                                    // The line kind passed here is 2, taken from the tag.
                                    foreach (var block in GetEntireLineByBlock(b, int.Parse(b._Candy.tag)))
                                    {
                                        // Removal from destroyedObject is skipped only for a block
                                        // registered in isCandyPowerCaseBlock while
                                        // isCandyPowerCase is 2.
                                        if (isCandyPowerCaseBlock.Contains(b) && isCandyPowerCase == 2)
                                        { }
                                        else
                                            destroyedObject.Remove(b._Candy);

                                        // delay again chooses between a one-by-one ripple and
                                        // starting every call at once.
                                        if (delay)
                                            yield return StartCoroutine(DestroyThisCandy(block));
                                        else
                                            StartCoroutine(DestroyThisCandy(block));

                                        if (!affectedColumns.Contains(block._ColumnID))
                                        {
                                            affectedColumns.Add(block._ColumnID);
                                        }
                                    }

                                    break;
                                }
                            // Same flow as the tag 1 and 2 branches, with 37 as the fire bar
                            // value, line kind and isCandyPowerCase value.
                            case 37: // shadow stripe h
                                {
                                    stripeCounter++;
                                    onFireBarFill(37, b);
                                    if (fromTearGift || onfireStartForScore)
                                    {
                                        AddScore(300, b._Block.position, b._Candy.name.Substring(6, 1));
                                    }
                                    else
                                    {
                                        AddScore(150, b._Block.position, b._Candy.name.Substring(6, 1));
                                    }

                                    UpdateCandyCounter(b);
                                    UpdateNewCandyCounter(b);
                                    StartCoroutine(PlayClip(GamePlaySounds.instance.StripeBlastClip5));
                                    isCandyPowerCase = int.Parse(b._Candy.tag);

                                    // GetEntireLineByBlock receives 37 as the line kind.
                                    foreach (var block in GetEntireLineByBlock(b, int.Parse(b._Candy.tag)))
                                    {
                                        if (isCandyPowerCaseBlock.Contains(b) && isCandyPowerCase == 37)
                                        { }
                                        else
                                            destroyedObject.Remove(b._Candy);

                                        // With delay, each recursive destruction is awaited in
                                        // turn.
                                        if (delay)
                                            yield return StartCoroutine(DestroyThisCandy(block));
                                        else
                                            StartCoroutine(DestroyThisCandy(block));

                                        if (!affectedColumns.Contains(block._ColumnID))
                                        {
                                            affectedColumns.Add(block._ColumnID);
                                        }
                                    }

                                    break;
                                }
                            // Same flow again, with 38 as the fire bar value, line kind and
                            // isCandyPowerCase value.
                            case 38: // shadow stripe v
                                {
                                    stripeCounter++;
                                    onFireBarFill(38, b);
                                    if (fromTearGift || onfireStartForScore)
                                    {
                                        AddScore(300, b._Block.position, b._Candy.name.Substring(6, 1));
                                    }
                                    else
                                    {
                                        AddScore(150, b._Block.position, b._Candy.name.Substring(6, 1));
                                    }

                                    UpdateCandyCounter(b);
                                    UpdateNewCandyCounter(b);
                                    StartCoroutine(PlayClip(GamePlaySounds.instance.StripeBlastClip5));
                                    isCandyPowerCase = int.Parse(b._Candy.tag);

                                    // GetEntireLineByBlock receives 38 as the line kind.
                                    foreach (var block in GetEntireLineByBlock(b, int.Parse(b._Candy.tag)))
                                    {
                                        if (isCandyPowerCaseBlock.Contains(b) && isCandyPowerCase == 38)
                                        { }
                                        else
                                            destroyedObject.Remove(b._Candy);

                                        // With delay, each recursive destruction is awaited in
                                        // turn.
                                        if (delay)
                                            yield return StartCoroutine(DestroyThisCandy(block));
                                        else
                                            StartCoroutine(DestroyThisCandy(block));

                                        if (!affectedColumns.Contains(block._ColumnID))
                                        {
                                            affectedColumns.Add(block._ColumnID);
                                        }
                                    }

                                    break;
                                }
                            // Area blast. wrapBlast and wrapCounter advance. The score is 500 with
                            // a gift or fire bonus and 250 otherwise.
                            case 3:
                                {
                                    wrapBlast++;
                                    wrapCounter++;
                                    onFireBarFill(3, b);
                                    if (fromTearGift || onfireStartForScore)
                                    {
                                        AddScore(500, b._Block.position, b._Candy.name.Substring(6, 1));
                                    }
                                    else
                                    {
                                        AddScore(250, b._Block.position, b._Candy.name.Substring(6, 1));
                                    }
                                    UpdateCandyCounter(b);
                                    UpdateNewCandyCounter(b);

                                    // The blast covers a 5-wide square, or a 3-wide one when
                                    // specialCase is 1. The smaller size also skips the particle
                                    // and wait block below.
                                    int matrixSize = 5;
                                    if (specialCase == 1)
                                        matrixSize = 3;
                                    // The blast sound plays only while WrapBlastSoundCheck is set.
                                    // The flag is cleared here and EnableWrapBlastSound is started
                                    // by name, so several blasts in a row do not each play the
                                    // clip.
                                    if (WrapBlastSoundCheck)
                                    {
                                        StartCoroutine(PlayClip(GamePlaySounds.instance.WrapBlastClip));
                                        WrapBlastSoundCheck = false;
                                        StartCoroutine("EnableWrapBlastSound");
                                    }
                                    // The candy is removed from bombContainer if it is listed
                                    // there.
                                    if (bombContainer.Contains(b._Candy))
                                    {
                                        bombContainer.Remove(b._Candy);
                                    }
                                    // The blast effect and its 0.1 scaled wait run only for a
                                    // delayed 5-wide blast.
                                    if (delay == true && matrixSize == 5)
                                    {
                                        string no = b._Candy.name.Substring(6, 1);
                                        string soda_blast_Name = "soda_blast_";
                                        // Below 30 bombs, every blast spawns an effect, using the
                                        // "soda_blast_low_" prefix once Bombcount exceeds 5. For
                                        // example, Bombcount 12 and colour 3 give
                                        // "soda_blast_low_3". The position is scaled by aspectDiff
                                        // and placed at depth -1.55.
                                        if (Bombcount < 30)
                                        {
                                            if (Bombcount > 5)
                                                soda_blast_Name = "soda_blast_low_";
                                            Transform soda_blast1 = ParticleSpawner.ParticlePool.Spawn(soda_blast_Name + no + "");
                                            soda_blast1.position = new Vector3(b._Block.transform.position.x * aspectDiff, b._Block.transform.position.y * aspectDiff, -1.55f);
                                        }
                                        else if (BombcountAnim % (Bombcount / 7) == 0)
                                        {
                                            Transform soda_blast1 = ParticleSpawner.ParticlePool.Spawn(soda_blast_Name + no + "");
                                            soda_blast1.position = new Vector3(b._Block.transform.position.x * aspectDiff, b._Block.transform.position.y * aspectDiff, -1.55f);
                                        }
                                        yield return new WaitForSeconds(TimeDecreaseFactor * 0.1f);
                                        // BombcountAnim counts the blasts that reached this point,
                                        // which drives the thinning above.
                                        BombcountAnim++;
                                    }
                                    // The candy is checked before reading its tag because it may
                                    // have been cleared during the wait above.
                                    if (b._Candy != null)
                                    {
                                        isCandyPowerCase = int.Parse(b._Candy.tag);
                                    }
                                    // During a rainbow animation, a 0.15 scaled pause comes before
                                    // the area is destroyed.
                                    if (RainbowAnim)
                                    {
                                        yield return new WaitForSeconds(TimeDecreaseFactor * 0.15f);
                                    }
                                    // GetSquareMatrix is asked for the matrixSize square around b,
                                    // and each returned block is destroyed with the same
                                    // specialCase.
                                    foreach (var block in GetSquareMatrix(b, matrixSize, true, true))
                                    {
                                        // As in the line branches, the blast candy stays in
                                        // destroyedObject only when the block is registered for
                                        // case 3.
                                        if (isCandyPowerCaseBlock.Contains(b) && isCandyPowerCase == 3)
                                        { }
                                        else
                                            destroyedObject.Remove(b._Candy);
                                        if (block._Candy != null)
                                        {
                                            // Special candies (tag other than "0") and order or
                                            // boss colours are awaited whatever delay says, so
                                            // their chains finish in turn. Other plain candies are
                                            // started without waiting.
                                            if (block._Candy.tag != "0" || orderNo.Contains(int.Parse(block._Candy.name.Substring(6, 1)) - 1) || ColorToDisplayForBoss.Contains(int.Parse(block._Candy.name.Substring(6, 1))))
                                            {
                                                yield return StartCoroutine(DestroyThisCandy(block, specialCase));
                                            }
                                            else
                                            {
                                                StartCoroutine(DestroyThisCandy(block, specialCase));
                                            }
                                        }
                                        else{
                                            // Empty blocks are still passed on. The call ends at
                                            // its guard, but the column is recorded below.
                                            StartCoroutine(DestroyThisCandy(block, specialCase));
                                        }

                                        if (!affectedColumns.Contains(block._ColumnID))
                                        {
                                            affectedColumns.Add(block._ColumnID);
                                        }
                                    }

                                    break;
                                }
                            // Colour-clearing candy. chocolateCounter and the fire bar advance.
                            // Targets come from GetAllSameTypedObject and are scored and destroyed
                            // in two passes with waits between.
                            case 4:
                                {
                                    chocolateCounter++;
                                    onFireBarFill(4, b);
                                    UpdateCandyCounter(b);
                                    UpdateNewCandyCounter(b);
                                    bool SpreadJamchangedSprite = false;

                                    // bList stores the targets so they can be counted for the
                                    // score before any is destroyed.
                                    List<BlockManager> bList = new List<BlockManager>();
                                    isCandyPowerCase = int.Parse(b._Candy.tag);
                                    // The effects originate 1 unit in front of the candy.
                                    Vector3 butterfliesGenerarion = new Vector3(b._Candy.transform.position.x, b._Candy.transform.position.y, b._Candy.transform.position.z - 1.0f);


                                    // The delayed path hides the candy's mesh, starts the dark
                                    // background animation and the sounds, and waits one scaled
                                    // second before the colour burst.
                                    if (delay)
                                    {
                                        StartCoroutine(BlackBgAnimForButterfly(3, b._Candy.name.Substring(6, 1)));
                                        b._Candy.GetComponent<MeshRenderer>().enabled = false;
                                        tk2dSprite CandySprite = b._Candy.GetComponent<tk2dSprite>();
                                        // Unless the sprite is the main butterfly sprite, the name
                                        // is rebuilt as "Candy_" plus the sprite name's character
                                        // at index 6 plus ",Chocolate". For example, this gives
                                        // "Candy_4,Chocolate" for digit 4. The colour digit
                                        // therefore stays at index 6 for the reads below.
                                        if (CandySprite.CurrentSprite.name != "butterflyMain")
                                            b._Candy.name = "Candy_" + CandySprite.CurrentSprite.name.Substring(6, 1) + ",Chocolate";;
                                        Transform butterBlast = ParticleSpawner.ParticlePool.Spawn("rainbow_single_blast");
                                        butterBlast.transform.position = new Vector3(butterfliesGenerarion.x, butterfliesGenerarion.y, butterfliesGenerarion.z);
                                        butterBlast.transform.localPosition = new Vector3(butterBlast.transform.localPosition.x, butterBlast.transform.localPosition.y, -2.3f);
                                        // Both star sprites come from the "stars_all_clr" sheet
                                        // indexed by colour minus one, so colour 3 uses
                                        // "stars_all_clr_2".
                                        butterBlast.Find("rainbow_ani_testing/rainbow star-ani").GetComponent<SpriteRenderer>().sprite = SpriteLoader.GetSpriteFromSheet("stars_all_clr", ("stars_all_clr_" + (int.Parse(b._Candy.name.Substring(6, 1)) - 1)));
                                        butterBlast.Find("rainbow_ani_testing/blue rainbow star").GetComponent<SpriteRenderer>().sprite = SpriteLoader.GetSpriteFromSheet("stars_all_clr", ("stars_all_clr_" + (int.Parse(b._Candy.name.Substring(6, 1)) - 1)));
                                        StartCoroutine(PlayClip(GamePlaySounds.instance.StarNormalDrag));
                                        StartCoroutine(PlayClip(GamePlaySounds.instance.RainbowTrailEffect, 1));
                                        yield return new WaitForSeconds(TimeDecreaseFactor * 1f);


                                        // After the wait, a colour-specific burst is spawned 5.21
                                        // units further in front of the origin.
                                        Transform butterBlast1 = ParticleSpawner.ParticlePool.Spawn("rainbow_blast_" + b._Candy.name.Substring(6, 1));
                                        butterBlast1.transform.position = new Vector3(butterfliesGenerarion.x, butterfliesGenerarion.y, butterfliesGenerarion.z - 5.21f);
                                    }
                                    // First pass: the flag is set if any target is a type-46 block
                                    // with a JamObj, and in the delayed path a dot is sent from
                                    // the origin to each target's candy. This reads block._Candy,
                                    // so targets are expected to hold a candy.
                                    foreach (var block in GetAllSameTypedObject(b))
                                    {
                                        if (block._BlockType == 46 && block._BlockInnerSprite.gameObject.transform.parent.Find("JamObj"))
                                        {
                                            SpreadJamchangedSprite = true;
                                        }

                                        if (delay)
                                        {
                                            Transform butterDot = ParticleSpawner.ParticlePool.Spawn("rainbow_blast_dots_" + block._Candy.name.Substring(6, 1));
                                            butterDot.transform.position = new Vector3(butterfliesGenerarion.x, butterfliesGenerarion.y, butterfliesGenerarion.z - 0.011f);
                                            butterDot.gameObject.AddComponent<SlerpTest1>().startAnimation(butterDot.transform.position, new Vector3(block._Candy.transform.position.x, block._Candy.transform.position.y, butterDot.transform.position.z));
                                        }

                                        bList.Add(block);
                                    }
                                    // The score is 100 per target, doubled with a gift or fire
                                    // bonus. For example, 12 targets give 1200 or 2400.
                                    if (fromTearGift || onfireStartForScore)
                                    {
                                        AddScore(100 * bList.Count * 2, b._Block.position, b._Candy.name.Substring(6, 1));
                                    }
                                    else
                                    {
                                        AddScore(100 * bList.Count, b._Block.position, b._Candy.name.Substring(6, 1));
                                    }
                                    // A second scaled second lets the dots arrive before the
                                    // targets are destroyed.
                                    if (delay)
                                    {
                                        yield return new WaitForSeconds(TimeDecreaseFactor * 1f);
                                    }
                                    // Second pass: if any target had jam, each type-46 target also
                                    // spreads jam, and then every target is destroyed recursively.
                                    // The calls are awaited one by one when delay is set.
                                    foreach (var block in bList)
                                    {
                                        if (SpreadJamchangedSprite && block._BlockType == 46)
                                        {
                                            StartCoroutine(SpreadJam(null, block, true));
                                        }

                                        // The candy stays in destroyedObject only when the block
                                        // is registered for case 4.
                                        if (isCandyPowerCaseBlock.Contains(b) && isCandyPowerCase == 4)
                                        { }
                                        else
                                            destroyedObject.Remove(b._Candy);

                                        if (delay)
                                            yield return StartCoroutine(DestroyThisCandy(block));
                                        else
                                            StartCoroutine(DestroyThisCandy(block));

                                        if (!affectedColumns.Contains(block._ColumnID))
                                        {
                                            affectedColumns.Add(block._ColumnID);
                                        }
                                    }

                                    break;
                                }


                            // All handling for this tag is delegated to case8, which is given both
                            // the block and the saved candy reference.
                            case 8:
                                {

                                    case8(b, _Candy);
                                    break;
                                }
                            // Counter candy. A TextMesh on the "main" child is decreased by one
                            // per hit, for example "3" becomes "2". At zero or below, the text
                            // object is destroyed and the gift box shake is triggered. The candy
                            // stays on the block in this branch.
                            case 12:
                                {
                                    if (b._Candy.transform.Find("main") != null)
                                    {
                                        GameObject layer_Text = b._Candy.transform.Find("main").transform.gameObject;
                                        TextMesh textMesh = layer_Text.GetComponent<TextMesh>();
                                        textMesh.text =
                                            (int.Parse(textMesh.text) - 1).ToString();
                                        if (int.Parse(textMesh.text) <= 0)
                                        {
                                            Destroy(layer_Text);
                                            // The shake is triggered and the candy added to
                                            // generateSurprisePower only once per candy, even if
                                            // it is hit again.
                                            if (!generateSurprisePower.Contains(b._Candy))
                                            {
                                                b._Candy.transform.Find("Candy_" + b._Candy.name.Substring(6, 1) + "_Selected/gift_box_anim_stripe").GetComponent<Animator>().SetTrigger("giftBoxShake");
                                                generateSurprisePower.Add(b._Candy);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without a counter child, the first hit triggers the
                                        // shake and registers the candy at once.
                                        if (!generateSurprisePower.Contains(b._Candy))
                                        {
                                            b._Candy.transform.Find("Candy_" + b._Candy.name.Substring(6, 1) + "_Selected/gift_box_anim_stripe").GetComponent<Animator>().SetTrigger("giftBoxShake");
                                            generateSurprisePower.Add(b._Candy);
                                        }
                                    }
                                    break;
                                }
                            // The whole destruction for this tag waits for the case45 coroutine to
                            // finish.
                            case 45:
                                {
                                    yield return StartCoroutine(case45(b, _Candy));
                                    break;
                                }
                            // Collectibles. collectibleCounter advances, and the score is 10000
                            // for tag 34 and 5000 for tag 31.
                            case 34:
                            case 31:
                                {
                                    collectibleCounter++;
                                    if (b._Candy.tag == "34")
                                    {
                                        AddScore(10000);
                                    }

                                    else
                                        AddScore(5000);
                                    // When orderNo contains 42 or 54, the candy is hidden, a
                                    // collect animation runs with its sprite id, the object is
                                    // deactivated, and the block is cleared only after a 0.5
                                    // scaled wait.
                                    if (orderNo.Contains(42) || orderNo.Contains(54))
                                    {
                                        b._Candy.GetComponent<Renderer>().enabled = false;
                                        tk2dSprite CandySprite = b._Candy.GetComponent<tk2dSprite>();
                                        StartCoroutine(rockcollectAnim(b, CandySprite.spriteId));
                                        b._Candy.SetActive(false);
                                        yield return new WaitForSeconds(TimeDecreaseFactor * 0.5f);
                                    }

                                    // Clearing, block-type change, recycling and column recording
                                    // match the plain-candy path.
                                    b._Candy = null;
                                    if (b._BlockType == 42)
                                        b._BlockType = 44;
                                    else if (b._BlockType == 43)
                                        b._BlockType = 45;
                                    else if (b._BlockType == 46)
                                        b._BlockType = 47;


                                    if (_Candy != null)
                                        StartCoroutine(RecycleThisCandy(_Candy));
                                    if (!affectedColumns.Contains(b._ColumnID))
                                    {
                                        affectedColumns.Add(b._ColumnID);
                                    }
                                    break;
                                }
                            // The name is cut at its first comma, for example "Candy_2,Chocolate"
                            // becomes "Candy_2", before the candy is recycled. The name must
                            // contain a comma, or Remove receives -1 and throws.
                            case 35:
                                {
                                    b._Candy.name =
                                        b._Candy.name.Remove(b._Candy.name.IndexOf(','));
                                    b._Candy = null;
                                    if (b._BlockType == 42)
                                        b._BlockType = 44;
                                    else if (b._BlockType == 43)
                                        b._BlockType = 45;
                                    else if (b._BlockType == 46)
                                        b._BlockType = 47;
                                    if (_Candy != null)
                                        StartCoroutine(RecycleThisCandy(_Candy));
                                    if (!affectedColumns.Contains(b._ColumnID))
                                    {
                                        affectedColumns.Add(b._ColumnID);
                                    }
                                    break;
                                }

                            // The renderer is re-enabled on both references before recycling, so a
                            // hidden candy is visible again when reused. The block is then cleared
                            // like a plain candy.
                            case 16:
                                {
                                    if (b._Candy != null)
                                        b._Candy.GetComponent<Renderer>().enabled = true;

                                    if (_Candy != null)
                                        _Candy.GetComponent<Renderer>().enabled = true;

                                    b._Candy = null;
                                    if (b._BlockType == 42)
                                        b._BlockType = 44;
                                    else if (b._BlockType == 43)
                                        b._BlockType = 45;
                                    else if (b._BlockType == 46)
                                        b._BlockType = 47;

                                    if (_Candy != null)
                                        StartCoroutine(RecycleThisCandy(_Candy));
                                    if (!affectedColumns.Contains(b._ColumnID))
                                    {
                                        affectedColumns.Add(b._ColumnID);
                                    }
                                    break;

                                }
                            // Only clears the block, changes its type and recycles the candy. No
                            // score or counter beyond the base ones is given.
                            case 17:
                                {
                                    b._Candy = null;
                                    if (b._BlockType == 42)
                                        b._BlockType = 44;
                                    else if (b._BlockType == 43)
                                        b._BlockType = 45;
                                    else if (b._BlockType == 46)
                                        b._BlockType = 47;


                                    if (_Candy != null)
                                        StartCoroutine(RecycleThisCandy(_Candy));
                                    if (!affectedColumns.Contains(b._ColumnID))
                                    {
                                        affectedColumns.Add(b._ColumnID);
                                    }
                                    break;
                                }
                            // Destroys the line of kind 6 around the block regardless of the tag,
                            // awaiting each call when delay is set. This candy's entry in
                            // destroyedObject is removed before each call without any exception,
                            // and this branch adds no score.
                            case 20:
                                {
                                    UpdateCandyCounter(b);
                                    UpdateNewCandyCounter(b);

                                    foreach (var block in GetEntireLineByBlock(b, 6))
                                    {
                                        destroyedObject.Remove(b._Candy);

                                        if (delay)
                                            yield return StartCoroutine(DestroyThisCandy(block, specialCase));
                                        else
                                            StartCoroutine(DestroyThisCandy(block, specialCase));

                                        if (!affectedColumns.Contains(block._ColumnID))
                                        {
                                            affectedColumns.Add(block._ColumnID);
                                        }
                                    }
                                    break;
                                }
                            // objBCounter advances, then the block is cleared and the candy
                            // recycled.
                            case 21:
                                {
                                    objBCounter++;

                                    b._Candy = null;
                                    if (b._BlockType == 42)
                                        b._BlockType = 44;
                                    else if (b._BlockType == 43)
                                        b._BlockType = 45;
                                    else if (b._BlockType == 46)
                                        b._BlockType = 47;


                                    if (_Candy != null)
                                        StartCoroutine(RecycleThisCandy(_Candy));
                                    if (!affectedColumns.Contains(b._ColumnID))
                                    {
                                        affectedColumns.Add(b._ColumnID);
                                    }
                                    break;
                                }
                            // objACounter advances, then the block is cleared and the candy
                            // recycled.
                            case 22:
                                {
                                    objACounter++;

                                    b._Candy = null;
                                    if (b._BlockType == 42)
                                        b._BlockType = 44;
                                    else if (b._BlockType == 43)
                                        b._BlockType = 45;
                                    else if (b._BlockType == 46)
                                        b._BlockType = 47;


                                    if (_Candy != null)
                                        StartCoroutine(RecycleThisCandy(_Candy));
                                    if (!affectedColumns.Contains(b._ColumnID))
                                    {
                                        affectedColumns.Add(b._ColumnID);
                                    }
                                    break;
                                }
                            // The candy's counters are updated. The object is recoloured with
                            // changeCandyColor using the colour from getCandyAsPerProb before it
                            // is recycled.
                            case 24:
                                {
                                    UpdateCandyCounter(b);
                                    UpdateNewCandyCounter(b);
                                    b._Candy = null;
                                    if (b._BlockType == 42)
                                        b._BlockType = 44;
                                    else if (b._BlockType == 43)
                                        b._BlockType = 45;
                                    else if (b._BlockType == 46)
                                        b._BlockType = 47;


                                    if (_Candy != null)
                                    {
                                        changeCandyColor(_Candy, getCandyAsPerProb(), true);
                                        StartCoroutine(RecycleThisCandy(_Candy));
                                    }
                                    if (!affectedColumns.Contains(b._ColumnID))
                                    {
                                        affectedColumns.Add(b._ColumnID);
                                    }
                                    break;
                                }
                            // A 3-wide square blast: wrapCounter and the shared sound gate as in
                            // tag 3, but without score, particles or bombContainer handling. Each
                            // call is awaited only when delay is set.
                            case 27:
                                {
                                    wrapCounter++;
                                    UpdateCandyCounter(b);
                                    UpdateNewCandyCounter(b);
                                    if (WrapBlastSoundCheck)
                                    {
                                        StartCoroutine(PlayClip(GamePlaySounds.instance.WrapBlastClip));
                                        WrapBlastSoundCheck = false;
                                        StartCoroutine("EnableWrapBlastSound");
                                    }

                                    foreach (var block in GetSquareMatrix(b, 3, true, true))
                                    {
                                        // This candy's entry is removed from destroyedObject
                                        // before every call, with no isCandyPowerCaseBlock
                                        // exception.
                                        destroyedObject.Remove(b._Candy);

                                        if (delay)
                                            yield return StartCoroutine(DestroyThisCandy(block, specialCase));
                                        else
                                            StartCoroutine(DestroyThisCandy(block, specialCase));

                                        if (!affectedColumns.Contains(block._ColumnID))
                                        {
                                            affectedColumns.Add(block._ColumnID);
                                        }
                                    }
                                    break;
                                }
                            // Same as tag 24: counters, clearing, recolouring through
                            // getCandyAsPerProb, then recycling.
                            case 28:
                                {
                                    UpdateCandyCounter(b);
                                    UpdateNewCandyCounter(b);

                                    b._Candy = null;
                                    if (b._BlockType == 42)
                                        b._BlockType = 44;
                                    else if (b._BlockType == 43)
                                        b._BlockType = 45;
                                    else if (b._BlockType == 46)
                                        b._BlockType = 47;


                                    if (_Candy != null)
                                    {
                                        changeCandyColor(_Candy, getCandyAsPerProb(), true);
                                        StartCoroutine(RecycleThisCandy(_Candy));
                                    }
                                    if (!affectedColumns.Contains(b._ColumnID))
                                    {
                                        affectedColumns.Add(b._ColumnID);
                                    }
                                    break;
                                }
                            // The sprite scale is reset to 1 before recycling. The block is set
                            // straight to type 46 instead of using the usual type mapping.
                            // CheckAllAffectedColumns is then started at once rather than being
                            // left to the caller.
                            case 30:
                                {
                                    b._Candy.GetComponent<tk2dSprite>().scale = new Vector3(1, 1, 1);
                                    b._Candy = null;
                                    b._BlockType = 46;
                                    if (_Candy != null)
                                        StartCoroutine(RecycleThisCandy(_Candy));
                                    if (!affectedColumns.Contains(b._ColumnID))
                                    {
                                        affectedColumns.Add(b._ColumnID);
                                    }
                                    StartCoroutine(CheckAllAffectedColumns());
                                    break;
                                }
                            // The candy is registered once in spreadPlusDestroy and stays on the
                            // block.
                            case 39:
                                {
                                    if (!spreadPlusDestroy.Contains(b._Candy))
                                    {
                                        spreadPlusDestroy.Add(b._Candy);
                                    }
                                    break;
                                }
                        }
                    }
                }
    }
}
