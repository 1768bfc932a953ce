/*
 * Drives a pointing-hand hint. A child named "hand" is shown and switched between a pressed and a
 * lifted sprite. It is moved with iTween to act out a tap or a swipe across board cells, and a
 * "ring" child marks the tap. Each routine is a coroutine that the caller starts on this
 * component, and each one starts itself again at its end, so the hint replays until its stop
 * condition is met. Every delay is multiplied by GamePlay.TimeDecreaseFactor, so that factor
 * stretches or shrinks the whole sequence. All routines share the hand field, and clearing it is
 * what ends the list-based loops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only one instance is kept, and it can be reached through the static instance field.
/// </summary>
public class handParentAnim : MonoBehaviour
{

    public Sprite handDownSprite;
    public Sprite handUpSprite;
    /// <summary>
    /// Counts the rounds HandAnim has played. Only HandAnim touches it and it only grows, so a
    /// later start of HandAnim continues from the old total.
    /// </summary>
    int count = 0;
    GameObject hand;
    /// <summary>
    /// Holds the first handParentAnim to wake up; any later one destroys its own GameObject in
    /// Awake.
    /// </summary>
    public static handParentAnim instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
    }

    /// <summary>
    /// Plays a tap hint in place: press, lift, a small diagonal nudge and back, then the ring is
    /// hidden. One round waits 0.5 + 0.3 + 0.7 + 0.8 = 2.3 × TimeDecreaseFactor. The bm argument is
    /// only handed on to the next round.
    /// </summary>
    public IEnumerator HandAnim(Transform bm)
    {
        hand = transform.Find("hand").gameObject;
        hand.SetActive(true);
        hand.GetComponent<SpriteRenderer>().sprite = handDownSprite;
        hand.transform.Find("ring").gameObject.SetActive(true);
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
        hand.GetComponent<SpriteRenderer>().sprite = handUpSprite;
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
        // The coordinates are local, so the nudge of 0.3 right and 0.3 down is relative to the
        // hand's parent. This move finishes within the following wait, and the next move reads the
        // new position and subtracts the same offsets, so the hand ends where it started.
        iTween.MoveTo(hand, iTween.Hash("x", hand.transform.localPosition.x + 0.3f, "y", (hand.transform.localPosition.y - 0.3f), "time", GamePlay.TimeDecreaseFactor * 0.2f, "easeType", iTween.EaseType.linear, "isLocal", true));
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.7f);
        iTween.MoveTo(hand, iTween.Hash("x", hand.transform.localPosition.x - 0.3f, "y", (hand.transform.localPosition.y + 0.3f), "time", GamePlay.TimeDecreaseFactor * 0.2f, "easeType", iTween.EaseType.linear, "isLocal", true));
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.8f);
        hand.transform.Find("ring").gameObject.SetActive(false);
        // Because count is post-incremented, a new round starts while count is 0 to 5, which gives
        // seven rounds in all. With a factor of 1 that is about 16.1 seconds before the object
        // destroys itself.
        if (gameObject != null && count++ < 6)
        {
            StartCoroutine(HandAnim(bm));
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Acts out a swipe. The hand appears on the first cell of blockViewlist, drags to BM's block,
    /// then sweeps through the remaining cells in list order while each of their candies pops. With
    /// an empty list the first placement and the sweep are both skipped.
    /// </summary>
    public IEnumerator HandAnimWithList(List<BlockManager> blockViewlist,BlockManager BM)
    {
        hand = transform.Find("hand").gameObject;
        hand.SetActive(true);
        if (hand != null && blockViewlist.Count > 0)
            if (blockViewlist[0]._Candy != null)
            {
                hand.gameObject.SetActive(true);
                // Every position the hand visits uses this same offset from the cell centre: +0.3
                // on x and -0.3 on y.
                hand.transform.position = new Vector3(blockViewlist[0]._Block.transform.position.x + 0.3f,
                           blockViewlist[0]._Block.transform.position.y - 0.3f, 0);
                // The placement is taken in world space from the block, then z is set to 0 in
                // local space so the hand stays on its parent's plane.
                hand.transform.localPosition = new Vector3(hand.transform.localPosition.x, hand.transform.localPosition.y, 0);
                hand.FadeInAlpha(0.2f, 1);
            }
        float delayTime = 0.15f;
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * delayTime);
        if (hand != null)
        {
            hand.GetComponent<SpriteRenderer>().sprite = handDownSprite;
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
            if (blockViewlist != null && hand != null)
            {
                // This move and the wait after it both last 0.3 × factor, so the hand reaches BM's
                // block just as the sprite switches back to lifted.
                iTween.MoveTo(hand, iTween.Hash("x", BM._Block.position.x + 0.3f, "y", (BM._Block.position.y - 0.3f), "time", GamePlay.TimeDecreaseFactor * 0.3f, "easeType", iTween.EaseType.linear));
            }
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
            if (hand != null)
            {
                hand.GetComponent<SpriteRenderer>().sprite = handUpSprite;
            }
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
            hand.GetComponent<SpriteRenderer>().sprite = handDownSprite;

            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * delayTime);

            int i = 1;

            // Index 0 is skipped because the hand already starts on that cell.
            for (; i < blockViewlist.Count; i++)
            {
                if (blockViewlist[i]._Candy != null)
                {
                    if (hand != null)
                    {
                        // This overload aims at each candy's position, while the single-list
                        // overload aims at each block.
                        iTween.MoveTo(hand, iTween.Hash("x", blockViewlist[i]._Candy.transform.position.x + 0.3f, "y", (blockViewlist[i]._Candy.transform.position.y - 0.3f), "time", GamePlay.TimeDecreaseFactor * delayTime, "easeType", iTween.EaseType.linear));

                    }
                }

                yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * delayTime);
                if (blockViewlist[i]._Candy != null)
                {
                    // The two tweens make a pop. The first scales to 1.2 over delayTime, and the
                    // second returns to 1 after a delay of delayTime, so each candy pulses for 0.3
                    // × factor in total.
                    iTween.ScaleTo(blockViewlist[i]._Candy, iTween.Hash("x", 1.2f, "y", 1.2f, "time", GamePlay.TimeDecreaseFactor * delayTime));
                    iTween.ScaleTo(blockViewlist[i]._Candy, iTween.Hash("x", 1f, "y", 1f, "delay", GamePlay.TimeDecreaseFactor * delayTime, "time", GamePlay.TimeDecreaseFactor * delayTime));
                }
            }
            if (hand != null)
            {
                hand.GetComponent<SpriteRenderer>().sprite = handUpSprite;
            }

            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.35f);
            if (hand != null)
            {
                hand.gameObject.FadeOutAlpha(0.3f, 0, false);

            }

            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
            // The loop ends when MatchIndicator holds a BlackBgHelpMatchHint: the hand is cleared
            // and that object is destroyed. While there is no such object, the routine starts
            // again with the same arguments.
            if (MatchIndicator.instance != null && MatchIndicator.instance.BlackBgHelpMatchHint != null)
            {
                hand = null;
                Destroy(MatchIndicator.instance.BlackBgHelpMatchHint);
            }
            if (hand != null)
            {
                StartCoroutine(HandAnimWithList(blockViewlist, BM));
            }
        }
    }
    /// <summary>
    /// Plays the same swipe hint without the drag to a separate target. The hand starts on the
    /// first cell and sweeps straight through the rest, aiming at each cell's block instead of its
    /// candy.
    /// </summary>
    public IEnumerator HandAnimWithList(List<BlockManager> blockViewlist)
    {
        hand = transform.Find("hand").gameObject;
        hand.SetActive(true);
        if (hand != null && blockViewlist.Count > 0)
            if (blockViewlist[0]._Candy != null)
            {
                hand.gameObject.SetActive(true);
                hand.transform.position = new Vector3(blockViewlist[0]._Block.transform.position.x + 0.3f,
                           blockViewlist[0]._Block.transform.position.y - 0.3f, 0);
                hand.transform.localPosition = new Vector3(hand.transform.localPosition.x, hand.transform.localPosition.y, 0);
                hand.FadeInAlpha(0.2f, 1);
            }
        float delayTime = 0.15f;
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * delayTime);
        if (hand != null)
        {
            hand.GetComponent<SpriteRenderer>().sprite = handDownSprite;

            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * delayTime);

            int i = 1;

            for (; i < blockViewlist.Count; i++)
            {
                if (blockViewlist[i]._Candy != null)
                {
                    if (hand != null)
                    {
                        iTween.MoveTo(hand, iTween.Hash("x", blockViewlist[i]._Block.transform.position.x + 0.3f, "y", (blockViewlist[i]._Block.transform.position.y - 0.3f), "time", GamePlay.TimeDecreaseFactor * delayTime, "easeType", iTween.EaseType.linear));

                    }
                }

                yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * delayTime);
                if (blockViewlist[i]._Candy != null)
                {
                    iTween.ScaleTo(blockViewlist[i]._Candy, iTween.Hash("x", 1.2f, "y", 1.2f, "time", GamePlay.TimeDecreaseFactor * delayTime));
                    iTween.ScaleTo(blockViewlist[i]._Candy, iTween.Hash("x", 1f, "y", 1f, "delay", GamePlay.TimeDecreaseFactor * delayTime, "time", GamePlay.TimeDecreaseFactor * delayTime));
                }
            }
            if (hand != null)
            {
                hand.GetComponent<SpriteRenderer>().sprite = handUpSprite;
            }

            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.35f);
            if (hand != null)
            {
                hand.gameObject.FadeOutAlpha(0.3f, 0, false);

            }

            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
            if (MatchIndicator.instance != null && MatchIndicator.instance.BlackBgHelpMatchHint != null)
            {
                hand = null;
                Destroy(MatchIndicator.instance.BlackBgHelpMatchHint);
            }
            if (hand != null)
            {
                // The restart goes through the method name, so only the list is passed on.
                StartCoroutine("HandAnimWithList", blockViewlist);
            }
        }
    }

    /// <summary>
    /// Removes the whole hint after afterTime × factor. Destroying the GameObject also stops any of
    /// the looping routines above that are still running on it.
    /// </summary>
    public IEnumerator RemoveHandAnim(float afterTime)
    {
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * afterTime);
        Destroy(this.gameObject);
    }
}
