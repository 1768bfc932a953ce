/*
 * Dims the board for a tutorial hint, lifts the highlighted blocks above the dimmed layer and
 * loops a pointing-hand animation over them. BlackBgBlock and ViewCandyBlock show each chosen
 * block's overlay and raise its renderers through ChangeSortingLayers, which stores every touched
 * transform's earlier sorting order in ChangedObj. BlackBgBlockDisable hides the overlays and
 * calls ResetLayerChange, which puts those orders back and empties the map. The HandAnim
 * coroutines move the hand, swap its pressed and released sprites, set its particle trail through
 * setEmissionCount, and restart themselves while hand is non-null. An orientation handler,
 * subscribed in OnEnable and removed in OnDisable, moves a sibling help box between two stored
 * positions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlackBgHelp : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake; any later copy destroys its own GameObject.
    /// </summary>
    public static BlackBgHelp instance;
    /// <summary>
    /// Pressed-finger sprite; the released sprite is read from the hand image in Start.
    /// </summary>
    public Sprite handDownSprite;
    Sprite handUpSprite;
    public GameObject hand;
    /// <summary>
    /// Hidden from the Inspector and zero until assigned; HandleOnOrientationChanged applies these
    /// to the sibling HelpBox1 clone.
    /// </summary>
    [HideInInspector]
    public Vector2 PortraitPosition = Vector2.zero, LandScapePosition = Vector2.zero;
    [HideInInspector]
    public Vector3 introPortraitPosition = Vector3.zero, introLandScapePosition = Vector3.zero;
    [HideInInspector]
    public Vector2 PortraitTagPosition = Vector2.zero, LandScapeTagPosition = Vector2.zero;
    BlockManager handPosition;
    /// <summary>
    /// Set true once HandAnim(List) parents the hand to the only block in its list, so later loops
    /// skip placing and fading in the hand again.
    /// </summary>
    public bool handActiveSelf;
    GameObject handImage;
    /// <summary>
    /// Levels that dim the whole screen with the BlackBg child instead of dimming block by block.
    /// </summary>
    List<int> LevelsToExclude = new List<int>() { 0 };
    /// <summary>
    /// Each transform raised by ChangeSortingLayers, mapped to its sorting order from before the
    /// change, so ResetLayerChange can restore it.
    /// </summary>
    Dictionary<Transform, int> ChangedObj = new Dictionary<Transform, int>();

    private void OnEnable()
    {
        // Called with no argument, so both trail emitters start at rate zero.
        setEmissionCount();
        // Starts the hand image fading toward alpha zero, so the hand stays hidden until a
        // HandAnim fades it in.
        ExtentionMenthods.FadeOutAlpha(hand.transform.Find("handImage").gameObject, 0.1f, 0f, false);
        // Static event; OnDisable unsubscribes so a disabled instance no longer reacts to it.
        OrientationDetector.OnOrientationChanged += HandleOnOrientationChanged;
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Destroys the whole GameObject of the duplicate, not just this component.
            Destroy(gameObject);
        }
    }
    public void HandleOnOrientationChanged(ScreenOrientation obj)
    {
        // Only LandscapeLeft counts as landscape; every other orientation takes the portrait
        // branch.
        if (obj == ScreenOrientation.LandscapeLeft)
        {
            if (transform.parent.Find("HelpBox1(Clone)") != null)
            {
                transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                // Nothing happens in landscape if no HelpBox1 clone is a sibling, and the rotation
                // is then also left as it is.
                transform.parent.Find("HelpBox1(Clone)").GetComponent<RectTransform>().anchoredPosition = LandScapePosition;
            }
        }
        else // ScreenOrientation.Portrait
        {
            transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            if (transform.parent.Find("HelpBox1(Clone)") != null)
            {
                transform.parent.Find("HelpBox1(Clone)").GetComponent<RectTransform>().anchoredPosition = PortraitPosition;
            }
        }
    }

    private void OnDisable()
    {
        // The hand is deactivated and then destroyed, so a later enable of this object has no hand
        // to animate.
        if (hand != null)
        {
            hand.gameObject.SetActive(false);
        }
        if (hand != null)
        {
            Destroy(hand);
        }
        // Stopping by name only reaches coroutines that were started by name, as HandAnim(List)
        // restarts itself.
        StopCoroutine("HandAnim");
        OrientationDetector.OnOrientationChanged -= HandleOnOrientationChanged;
    }

    void Start()
    {
        // Caches the sprite the hand image has at start as the released pose that the animations
        // swap back to.
        handUpSprite = hand.transform.Find("handImage").GetComponent<SpriteRenderer>().sprite;
        // Forces a fixed offset and scale on the RectTransform, overriding whatever the parent
        // gave it.
        GetComponent<RectTransform>().anchoredPosition3D = new Vector3(30, 0, 0);
        GetComponent<RectTransform>().localScale = new Vector3(113.6f, 113.6f, 113.6f);
    }

    public void BlackBgBlock(List<BlockManager> blockViewlist)
    {
        // On an excluded level the full-screen BlackBg sprite is enabled and no block is changed.
        if (LevelsToExclude.Contains(UserProfile.CurrentLevel))
        {
            if (transform.Find("BlackBg") != null && transform.Find("BlackBg").GetComponent<SpriteRenderer>() != null)
            {
                transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
            }
        }
        else
        {
            // Blocks of type 0 or 1 are skipped. Other blocks outside the list lose collider input
            // if they carry an overlay. Those in the list are lifted above it.
            foreach (BlockManager block in GamePlay.instance.totalUsebleBlockList)
            {
                // A block outside the list that has no overlay keeps its collider enabled.
                if (block._BlockType != 1 && block._BlockType != 0 && !blockViewlist.Contains(block))
                {
                    if (block._Block.Find("BlackBgBlock(Clone)"))
                    {
                        block._Block.GetComponent<PolygonCollider2D>().enabled = false;
                    }
                }
                else if (block._BlockType != 1 && block._BlockType != 0 && blockViewlist.Contains(block))
                {
                    // No null check here, so every listed block of another type must carry a
                    // BlackBgBlock clone child.
                    block._Block.Find("BlackBgBlock(Clone)").gameObject.SetActive(true);
                    colorAnim(block._Block.Find("BlackBgBlock(Clone)").gameObject);
                    if (block._Candy != null)
                    {
                        // The candy's own order is set directly; ChangeSortingLayers records only
                        // its children, so the candy itself is not restored by ResetLayerChange.
                        block._Candy.GetComponent<tk2dSprite>().SortingOrder = 3;
                        ChangeSortingLayers(block._Candy.transform,3);
                    }
                    if (block._Block.Find("root") != null)
                    {
                        ChangeSortingLayers(block._Block.Find("root"), 3);
                    }
                    if (block._Block.Find("goalpath") != null)
                    {
                        // Goal paths go one order lower than the candy and root (2 against 3), so
                        // they stay under them while still above the overlay.
                        ChangeSortingLayers(block._Block.Find("goalpath"), 2);
                    }
                    if (block._Block.Find("princess") != null)
                    {
                        ChangeSortingLayers(block._Block.Find("princess"), 3);
                    }

                }
            }
        }
    }
    public void ViewCandyBlock(BlockManager b)
    {
        // Lifts a single block like BlackBgBlock does, but also disables that block's own
        // collider, and does nothing if it has no overlay child.
        if (b._Block.Find("BlackBgBlock(Clone)"))
        {
            b._Block.Find("BlackBgBlock(Clone)").gameObject.SetActive(true);
            colorAnim(b._Block.Find("BlackBgBlock(Clone)").gameObject);
            if (b._Candy != null)
            {
                b._Candy.GetComponent<tk2dSprite>().SortingOrder = 3;
                ChangeSortingLayers(b._Candy.transform, 3);
            }
            if (b._Block.Find("root") != null)
            {
                ChangeSortingLayers(b._Block.Find("root"), 3);
            }
            if (b._Block.Find("goalpath") != null)
            {
                ChangeSortingLayers(b._Block.Find("goalpath"), 2);
            }
            if (b._Block.Find("princess") != null)
            {
                ChangeSortingLayers(b._Block.Find("princess"), 3);
            }
            b._Block.GetComponent<PolygonCollider2D>().enabled = false;
        }

    }

    void colorAnim(GameObject go)
    {
        // Tweens alpha from 0 to 1 over TimeDecreaseFactor * 0.3 seconds, for example 0.3 s when
        // the factor is 1; RGB is forced to white each update.
        iTween.ValueTo(go, iTween.Hash("from", 0f, "to", 1f, "time", GamePlay.TimeDecreaseFactor * 0.3f, "easetype", "linear",
                                       "onupdate", (System.Action<object>)((newVal) =>
                                       {
                                           go.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, (float)newVal);
                                       })));
    }
    /// <summary>
    /// Walks the subtree recursively and sets each renderer's order to LayerToChange, recording the
    /// old value first. Dictionary.Add throws on a transform already recorded, so ResetLayerChange
    /// must run before the same objects are raised again.
    /// </summary>
    public void ChangeSortingLayers(Transform obj, int LayerToChange)
    {
        // The root itself is recorded only when named princess or goalpath; other roots are left
        // for the caller to handle, as the candy is.
        if (obj.name == "princess")
        {
            if (obj.GetComponent<tk2dSprite>() != null)
            {
                ChangedObj.Add(obj, obj.GetComponent<tk2dSprite>().SortingOrder);
                obj.GetComponent<tk2dSprite>().SortingOrder = LayerToChange;

            }
        }
        if (obj.name == "goalpath")
        {
            if (obj.GetComponent<tk2dSprite>() != null)
            {
                ChangedObj.Add(obj, obj.GetComponent<tk2dSprite>().SortingOrder);
                obj.GetComponent<tk2dSprite>().SortingOrder = LayerToChange;
            }
        }

        // The first matching renderer type wins, in the same order ResetLayerChange uses to write
        // the value back.
        foreach (Transform child in obj)
        {
            if (child.GetComponent<ParticleSystem>() != null)
            {
                ChangedObj.Add(child, child.GetComponent<ParticleSystemRenderer>().sortingOrder);
                child.GetComponent<ParticleSystemRenderer>().sortingOrder = LayerToChange;
            }
            else if (child.GetComponent<SpriteRenderer>() != null)
            {
                if (child.name == "JamObj")
                {
                    ChangedObj.Add(child, child.GetComponent<SpriteRenderer>().sortingOrder);
                    // Jam sprites sit one order below the rest, for example 2 when LayerToChange
                    // is 3, so the block's other sprites draw over them.
                    child.GetComponent<SpriteRenderer>().sortingOrder = LayerToChange - 1;

                }
                else
                {
                    ChangedObj.Add(child, child.GetComponent<SpriteRenderer>().sortingOrder);
                    child.GetComponent<SpriteRenderer>().sortingOrder = LayerToChange;
                }
            }
            else if (child.GetComponent<tk2dSprite>() != null)
            {
                if (child.name == "Jelly_Inner")
                {
                    ChangedObj.Add(child, child.GetComponent<tk2dSprite>().SortingOrder);
                    // Jelly inner sprites are kept one order below their siblings, like JamObj.
                    child.GetComponent<tk2dSprite>().SortingOrder = LayerToChange - 1;
                }
                else
                {
                    ChangedObj.Add(child, child.GetComponent<tk2dSprite>().SortingOrder);
                    child.GetComponent<tk2dSprite>().SortingOrder = LayerToChange;
                }
            }

            else if (child.GetComponent<TextMesh>() != null)
            {
                // TextMesh and Spine skeletons draw through their MeshRenderer, so its
                // sortingOrder is the value saved and changed.
                ChangedObj.Add(child, child.GetComponent<MeshRenderer>().sortingOrder);
                child.GetComponent<MeshRenderer>().sortingOrder = LayerToChange;
            }
            else if (child.GetComponent<Spine.Unity.SkeletonAnimation>() != null)
            {
                ChangedObj.Add(child, child.GetComponent<MeshRenderer>().sortingOrder);
                child.GetComponent<MeshRenderer>().sortingOrder = LayerToChange;
            }

            if (child.childCount > 0)
            {
                ChangeSortingLayers(child, LayerToChange);
            }
        }
    }

    public void ResetLayerChange()
    {
        if (ChangedObj.Count > 0)
        {
            foreach (KeyValuePair<Transform, int> entry in ChangedObj)
            {
                // Unity's overloaded null check skips transforms destroyed since they were
                // recorded.
                if (entry.Key != null)
                {
                    if (entry.Key.GetComponent<ParticleSystem>() != null)
                    {
                        entry.Key.GetComponent<ParticleSystemRenderer>().sortingOrder = entry.Value;
                    }
                    else if (entry.Key.GetComponent<SpriteRenderer>() != null)
                    {
                        entry.Key.GetComponent<SpriteRenderer>().sortingOrder = entry.Value;
                    }
                    else if (entry.Key.GetComponent<tk2dSprite>() != null)
                    {
                        entry.Key.GetComponent<tk2dSprite>().SortingOrder = entry.Value;
                    }
                    else if (entry.Key.GetComponent<TextMesh>() != null)
                    {
                        entry.Key.GetComponent<MeshRenderer>().sortingOrder = entry.Value;
                    }
                    else if (entry.Key.GetComponent<Spine.Unity.SkeletonAnimation>() != null)
                    {
                        entry.Key.GetComponent<MeshRenderer>().sortingOrder = entry.Value;
                    }
                }
            }
            // Clearing after the restore lets the same objects be raised again without duplicate
            // keys.
            ChangedObj.Clear();
        }
    }

    /// <summary>
    /// Blocks of type 0 or 1 and blocks without an overlay are left untouched.
    /// </summary>
    public void BlackBgBlockDisable()
    {
        foreach (BlockManager block in GamePlay.instance.totalUsebleBlockList)
        {
            if (block._BlockType != 1 && block._BlockType != 0 && block._Block.Find("BlackBgBlock(Clone)"))
            {
                block._Block.Find("BlackBgBlock(Clone)").gameObject.SetActive(false);
                    if (block._Candy != null)
                    {
                        // The candy's order was set directly in BlackBgBlock, so it is reset here
                        // to 0 rather than taken from ChangedObj.
                        block._Candy.GetComponent<tk2dSprite>().SortingOrder = 0;
                    }
                // The first call restores every recorded object and empties ChangedObj, so later
                // passes of this loop find nothing to do.
                ResetLayerChange();
                block._Block.GetComponent<PolygonCollider2D>().enabled = true;
            }
        }
    }

    public IEnumerator candyHighlight(GameObject candy1, GameObject candy2)
    {
        // Waits a short delay, then pulses both candies between their scale and 0.8 in a ping-pong
        // loop that runs until stopCandyHighlight stops it.
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);
        iTween.ScaleTo(candy1, iTween.Hash("x", 0.8f, "y", 0.8f, "time", GamePlay.TimeDecreaseFactor * 0.5f, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.linear));
        iTween.ScaleTo(candy2, iTween.Hash("x", 0.8f, "y", 0.8f, "time", GamePlay.TimeDecreaseFactor * 0.5f, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.linear));
    }

    public void stopCandyHighlight(GameObject candy1, GameObject candy2)
    {
        if (candy1 != null)
        {
            iTween.Stop(candy1);
            // Stopping the tween leaves the candy at whatever scale it had reached, so the scale
            // is put back to one.
            candy1.transform.localScale = Vector3.one;
        }
        if (candy2 != null)
        {
            iTween.Stop(candy2);
            candy2.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// One loop with factor 1 and three blocks: 0.25 wait, press, 0.25, two 0.25 sweeps, 0.35, 0.5,
    /// 1.5 and 0.5, about 3.85 s before it restarts itself.
    /// </summary>
    public IEnumerator HandAnim(List<BlockManager> blockViewlist)
    {
        // Initial placement is skipped once handActiveSelf is true or when the first listed block
        // has no candy.
        if (hand != null && (handActiveSelf == false) )
        {
            if (blockViewlist.Count > 0)
            {
                if (blockViewlist[0]._Candy != null)
                {
                    hand.gameObject.SetActive(true);
                    if (blockViewlist.Count == 1)
                    {
                        handActiveSelf = true;
                        // Parenting to the single block lets the hand follow that block, and
                        // handActiveSelf stops later loops from moving it again.
                        hand.transform.SetParent(blockViewlist[0]._Block);

                    }
                    hand.transform.position = new Vector3(blockViewlist[0]._Candy.transform.position.x, blockViewlist[0]._Candy.transform.position.y, 0f);
                    hand.transform.localPosition = new Vector3(hand.transform.localPosition.x, hand.transform.localPosition.y, 0f);
                    // handImage is assigned only in this placement branch, so the later steps
                    // depend on one earlier pass having set it.
                    handImage = hand.transform.Find("handImage").gameObject;
                    ExtentionMenthods.FadeInAlpha(handImage, 0.2f, 1f);
                }
            }
        }

        var delayTime = 0.25f;
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * delayTime);
        if (hand != null)
        {
            if (blockViewlist.Count == 1)
            {
                hand.transform.Find("handImage").GetComponent<SpriteRenderer>().sprite = handDownSprite;
            }
            if (blockViewlist.Count <= 1)
            {
                // A single target shows the tap ring; a longer list shows the trail particles
                // instead.
                hand.transform.Find("handImage/ring").gameObject.SetActive(true);
            }
            else
            {
                setEmissionCount(40);
            }

            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * delayTime);

            // Starts at index 1 because the hand already sits on the first candy; each later candy
            // gets a move, then a pulse to 1.2 and back to 1.0.
            for (int i = 1; i < blockViewlist.Count; i++)
            {
                if (blockViewlist[i]._Candy != null && hand != null)
                {
                    iTween.MoveTo(hand, iTween.Hash("x", blockViewlist[i]._Candy.transform.position.x, "y", blockViewlist[i]._Candy.transform.position.y, "time", GamePlay.TimeDecreaseFactor * delayTime, "easeType", iTween.EaseType.linear));
                }
                yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * delayTime);
                if (blockViewlist[i]._Candy != null)
                {
                    iTween.ScaleTo((blockViewlist[i]._Candy), iTween.Hash("x", 1.2f, "y", 1.2f, "time", GamePlay.TimeDecreaseFactor * delayTime));
                    // The second tween is delayed by one step, so the candy grows and then shrinks
                    // back within two steps.
                    iTween.ScaleTo((blockViewlist[i]._Candy), iTween.Hash("x", 1.0f, "y", 1.0f, "delay", GamePlay.TimeDecreaseFactor * delayTime, "time", GamePlay.TimeDecreaseFactor * delayTime));

                }
            }

            if (hand != null)
            {
                if (blockViewlist.Count == 1)
                {
                    // For a single target the image is nudged 0.3 right and 0.3 down in local
                    // space; the matching move at the end of the loop returns it.
                    iTween.MoveTo(handImage, iTween.Hash("x", handImage.transform.localPosition.x + 0.3f, "y", handImage.transform.localPosition.y - 0.3f, "time", GamePlay.TimeDecreaseFactor * delayTime, "easeType", iTween.EaseType.linear, "isLocal", true));
                }
                handImage.GetComponent<SpriteRenderer>().sprite = handUpSprite;
            }

            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.35f);
            // Only multi-block hints fade the hand out between loops; a single target keeps the
            // hand visible.
            if (hand != null && blockViewlist.Count > 1)//Fade out hand Image
            {
                ExtentionMenthods.FadeOutAlpha(handImage, 0.3f, 0f, false);
                setEmissionCount(0);
            }
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);

            if (MatchIndicator.instance != null && MatchIndicator.instance.BlackBgHelpMatchHint != null)
            {
                hand = null;//Reset hand in off time
                Destroy(MatchIndicator.instance.BlackBgHelpMatchHint);
            }
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1.5f);
            if (blockViewlist.Count == 1)
            {
                if (hand != null)
                {
                    iTween.MoveTo(handImage, iTween.Hash("x", handImage.transform.localPosition.x - 0.3f, "y", handImage.transform.localPosition.y + 0.3f, "time", GamePlay.TimeDecreaseFactor * delayTime, "easeType", iTween.EaseType.linear, "isLocal", true));
                }
            }
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
            // Restarting by name keeps the loop reachable by the StopCoroutine call in OnDisable;
            // it ends once hand is cleared or this object is inactive.
            if (hand != null && blockViewlist != null && gameObject.activeSelf)
            {
                StartCoroutine("HandAnim", blockViewlist);
            }
        }

    }

    /// <summary>
    /// Taps at one world point. The parameter is a position despite its name, and the hand keeps
    /// its own z while it is placed there.
    /// </summary>
    public IEnumerator HandAnim(Vector3 blockViewlist)
    {
        hand.transform.position = new Vector3(blockViewlist.x, blockViewlist.y, hand.transform.position.z);
        hand.transform.localPosition = new Vector3(hand.transform.localPosition.x, hand.transform.localPosition.y, 0f);
        ExtentionMenthods.FadeInAlpha(hand.transform.Find("handImage").gameObject, 0.3f, 1f);
        setEmissionCount(40);
        // One loop with factor 1 takes 0.3 + 0.3 + 0.3 + 0.5 + 2 = 3.4 s before it restarts.
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
        if (hand != null)
        {
            hand.gameObject.SetActive(true);
            hand.transform.Find("handImage").GetComponent<SpriteRenderer>().sprite = handDownSprite;
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
            if (hand != null)
            {
                // The target equals the point the hand was placed at, so the move holds the hand
                // still while it is pressed.
                iTween.MoveTo(hand, iTween.Hash("x", blockViewlist.x, "y", blockViewlist.y, "time", GamePlay.TimeDecreaseFactor * 0.3f, "easeType", iTween.EaseType.linear));
            }
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
            if (hand != null)
            {
                hand.transform.Find("handImage").GetComponent<SpriteRenderer>().sprite = handUpSprite;
                setEmissionCount(0);
            }
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
            if (hand != null)
            {
                ExtentionMenthods.FadeOutAlpha(hand.transform.Find("handImage").gameObject, 0.3f, 0f, false);
                setEmissionCount(0);
            }
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 2f);
            if (hand != null)
            {
                StartCoroutine(HandAnim(blockViewlist));
            }
        }
    }

    /// <summary>
    /// Presses on the first candy, drags the hand to BM's block, releases, presses again and sweeps
    /// the remaining candies, looping every cycle.
    /// </summary>
    public IEnumerator HandAnim(List<BlockManager> blockViewlist, BlockManager BM)
    {

        // Unlike the one-argument list version, this has no handActiveSelf guard, so every loop
        // re-places the hand on the first candy.
        if (hand != null)
        {
            if (blockViewlist.Count > 0)
            {
                if (blockViewlist[0]._Candy != null)
                {
                    hand.gameObject.SetActive(true);
                    hand.transform.position = new Vector3(blockViewlist[0]._Candy.transform.position.x, blockViewlist[0]._Candy.transform.position.y, 0f);

                    hand.transform.localPosition = new Vector3(hand.transform.localPosition.x, hand.transform.localPosition.y, 0f);

                    ExtentionMenthods.FadeInAlpha(hand.transform.Find("handImage").gameObject, 0.2f, 1f);
                }
            }
        }

        var delayTime = 0.25f;
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * delayTime);
        if (hand != null)
        {
            if (blockViewlist.Count == 1)
            {
                hand.transform.Find("handImage").GetComponent<SpriteRenderer>().sprite = handDownSprite;
            }

            // The trail runs at 40 for the drag toward BM and stops again when the hand is
            // released.
            setEmissionCount(40);
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);

            if (blockViewlist != null && hand != null)
            {
                // Moves to the block's own position rather than a candy's, so BM need not carry a
                // candy.
                iTween.MoveTo(hand, iTween.Hash("x", BM._Block.position.x, "y", BM._Block.position.y, "time", GamePlay.TimeDecreaseFactor * 0.3f, "easeType", iTween.EaseType.linear));
            }
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
            if (hand != null)
            {//To normal state
                hand.transform.Find("handImage").GetComponent<SpriteRenderer>().sprite = handUpSprite;
                setEmissionCount();
            }
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
            hand.transform.Find("handImage").GetComponent<SpriteRenderer>().sprite = handDownSprite;
            setEmissionCount(40);
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * delayTime);

            // Starts at index 1, as in HandAnim(List); each later candy is visited and pulsed in
            // turn.
            for (int i = 1; i < blockViewlist.Count; i++)
            {
                if (blockViewlist[i]._Candy != null && hand != null)
                {
                    iTween.MoveTo(hand, iTween.Hash("x", blockViewlist[i]._Candy.transform.position.x, "y", blockViewlist[i]._Candy.transform.position.y, "time", GamePlay.TimeDecreaseFactor * delayTime, "easeType", iTween.EaseType.linear));
                }
                yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * delayTime);
                if (blockViewlist[i]._Candy != null)
                {
                    iTween.ScaleTo((blockViewlist[i]._Candy), iTween.Hash("x", 1.2f, "y", 1.2f, "time", GamePlay.TimeDecreaseFactor * delayTime));
                    iTween.ScaleTo((blockViewlist[i]._Candy), iTween.Hash("x", 1.0f, "y", 1.0f, "delay", GamePlay.TimeDecreaseFactor * delayTime, "time", GamePlay.TimeDecreaseFactor * delayTime));
                }
            }

            if (hand != null)
            {
                hand.transform.Find("handImage").GetComponent<SpriteRenderer>().sprite = handUpSprite;//To normal state
            }

            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.35f);
            if (hand != null)//Fade out hand Image
            {
                ExtentionMenthods.FadeOutAlpha(hand.transform.Find("handImage").gameObject, 0.3f, 0f, false);
                setEmissionCount();
            }
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
            if (MatchIndicator.instance != null && MatchIndicator.instance.BlackBgHelpMatchHint != null)
            {
                // Once the hint object exists, clearing hand makes every later check fail, so this
                // loop does not restart.
                hand = null;//Reset hand in off time
                Destroy(MatchIndicator.instance.BlackBgHelpMatchHint);
            }
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 2f);
            if (hand != null)
            {
                StartCoroutine(HandAnim(blockViewlist, BM));
            }
        }
    }

    /// <summary>
    /// The emission module reached through the local variable still drives the live particle
    /// system, so setting rate here changes the trail. Stars emit at 5 whenever the trail is on and
    /// at 0 when it is off; both child paths must exist under handImage.
    /// </summary>
    private void setEmissionCount(int emissionRate = 0)
    {
        var HandEmit = hand.transform.Find("handImage/trail").GetComponent<ParticleSystem>().emission;
        HandEmit.rate = emissionRate;
        var HandEmit1 = hand.transform.Find("handImage/trail/stars").GetComponent<ParticleSystem>().emission;
        HandEmit1.rate = emissionRate == 0 ? 0 : 5;
    }
}
