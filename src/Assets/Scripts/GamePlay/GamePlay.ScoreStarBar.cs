/*
 * Keeps the level score, the three-star progress bar and its star animations in step, and holds a
 * helper that looks for a swap partner along a column. AddScore scales each gain by
 * PowerMultiplier, adds it to levelScore and redraws the label, then calls starBarFill.
 * starBarFill turns levelScore into a bar fill and a star count, tweens the bar, and starts one
 * OnStarAnimation coroutine for each newly earned star. starSet remembers how many stars are
 * already shown, so later calls only animate the difference. Small data holders for candy
 * collection, fire timing, ghost blocks and boundary pairs follow the partial class.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;
using DG.Tweening;
using System.Diagnostics;
using LannoLin;
using LannoLin.Controllers;
using Debug = UnityEngine.Debug;
using System.Globalization;

public partial class GamePlay : MonoBehaviour
{

	/// <summary>
	/// Shared duration for the bar tween, the star-particle tween and the wait before a star lights
	/// up.
	/// </summary>
	public static float TimeDecreaseFactor = 0.77f;
	public static float SpeedIncreaseFactor = 1.3f;

    /// <summary>
    /// Walks from movingObject down (direction 0) or up (any other value) and returns the first
    /// block whose candy passes the filters; returns null once a blocking case ends the walk or the
    /// column runs out.
    /// </summary>
    private BlockManager getBlockToReplaceMovingObj(BlockManager movingObject, int direction)
    {
		// A candy whose tag is in this list never becomes the result, and the walk steps past it.
		List<string> tags = new List<string>(){"10","11","15","18","21","23","24","25","28","29","31","32","33","36"};
		// All three of these tags are also in tags, but they stop the walk outright instead of
		// being skipped.
		List<string> ispawnTag = new List<string>(){"15","21","32"};
		BlockManager otherBlock = null;
		//Few objects wont be able to swap with blocks 
		bool breakIt = false;
        if (direction == 0)
        {
			BlockManager downObj = movingObject._DownAdjacentBlock;
            while (otherBlock == null && downObj != null && !breakIt)
            {
                // Only block types 0 to 2 and 42 to 51 let the walk go on; any other type ends it
                // with null.
                if ((downObj._BlockType >= 0 && downObj._BlockType <= 2) || (downObj._BlockType > 41 && downObj._BlockType < 52))
                {
                    // A stick between this block and the one it was reached from also ends the
                    // walk.
                    if (!MatchIndicator.instance.StickInbetween(downObj._UpAdjacentBlock, downObj))
					{
                        if (downObj._Candy != null ? !ispawnTag.Contains(downObj._Candy.tag) : true)
                        {
                            // Empty blocks and candies with listed tags are passed over, so the
                            // walk continues to the next neighbour.
                            if (downObj._Candy != null && !tags.Contains(downObj._Candy.tag))
                            {
                                otherBlock = downObj;
                            }
                            else downObj = downObj._DownAdjacentBlock;
                        }
                        else breakIt = true;
                    }

                    else breakIt = true;
                }
                else breakIt = true;
            }

        }
        else
        {
			// Mirror of the downward branch, with up and down neighbours swapped.
			BlockManager upObj = movingObject._UpAdjacentBlock;
            while (otherBlock == null && upObj != null && !breakIt)
            {
                if ((upObj._BlockType >= 0 && upObj._BlockType <= 2) || (upObj._BlockType > 41 && upObj._BlockType < 52))
                {
                    if (!MatchIndicator.instance.StickInbetween(upObj._DownAdjacentBlock, upObj))
					{
						if (upObj._Candy != null ? !ispawnTag.Contains(upObj._Candy.tag) : true)
						{
							if (upObj._Candy != null && !tags.Contains(upObj._Candy.tag))
							{
								otherBlock = upObj;
							}
							else upObj = upObj._UpAdjacentBlock;
						}
                        else breakIt = true;
                    }
                    else breakIt = true;
                }
                else breakIt = true;
            }
        }
        return otherBlock;
    }
	
	/// <summary>
	/// The pos and colorId values are only parsed here; the score and bar update do not use them.
	/// </summary>
	public void AddScore(int addition, Vector3 pos = default(Vector3), string colorId = "-1", int count = 0)
    {
		// For example, with PowerMultiplier 2 an addition of 50 adds 100 to levelScore.
		addition *= PowerMultiplier;
		levelScore += addition;
		LevelScoreTxt.text = levelScore.ToString("##,#",CultureInfo.InvariantCulture);
		if (pos != default(Vector3))
		{
			int n = -1;
			int.TryParse(colorId, out n);
        }
		
		starBarFill();
    }

	/// <summary>
	/// The bar is sized against starTarget[2], while the star count compares the score against all
	/// three thresholds.
	/// </summary>
	private void starBarFill()
    {
		float fillamt = 0;
		// Writes 1 back into the array when the third target is 0, so the division below never
		// divides by zero.
		starTarget[2] = starTarget[2] == 0 ? 1 : starTarget[2];
		// Half the third target gives 0.06 + 0.5 / 3.125 = 0.22, and a full target would give
		// 0.38.
		fillamt = 0.06f + ((float)levelScore / (float)starTarget[2]) / 3.125f;
		// Once the third target is reached, the computed value is replaced by a fixed full-bar
		// amount.
		if (levelScore >= starTarget[2])
		{
            starsInLevel = 3;
            fillamt = 0.4402281f;
		}
		else if (levelScore >= starTarget[1])
		{
            // starsInLevel is only ever raised here; a score below every threshold keeps its old
            // value.
            starsInLevel = 2;
		}
		else if (levelScore >= starTarget[0])
		{
			starsInLevel = 1;
		}
		Image scorebarFill = GamePlayUI.instance.ScoreContainer.Find("Star-Bar").Find("barfill").GetComponent<Image>();
		float fA = scorebarFill.fillAmount;
		// iTween calls updateStarBar by name on each step, so renaming that method silently stops
		// the bar moving.
		iTween.ValueTo(gameObject, iTween.Hash("from",fA, "to", fillamt, "time", TimeDecreaseFactor * 1f, "easetype", "linear", "onupdate", "updateStarBar", "onupdatetarget", gameObject));
        // starSet is raised straight away, so a second call made before the animations finish does
        // not start them again.
        if (starSet < starsInLevel)
        {
            // A jump from 0 to 3 stars in one call gives 3, and each missing star is animated
            // together.
            int starsInLoop = starsInLevel - starSet;
            starSet = starsInLevel;
            if (starsInLoop == 1)
            {
                Transform starContainer = GamePlayUI.instance.ScoreContainer.Find("Star-Bar").Find("star-panel-" + starsInLevel);
                // Started by name, so this coroutine can only be matched or stopped by its string
                // name.
                StartCoroutine("OnStarAnimation", starContainer);
                StartCoroutine(PlayClip(GamePlaySounds.instance.starApear, 0f));
            }
            else if (starsInLoop == 2)
            {
                Transform starContainer1 = GamePlayUI.instance.ScoreContainer.Find("Star-Bar").Find("star-panel-" + (starsInLevel - 1));
                // The star-enable check skips panels that are already lit, so a star is never
                // animated twice.
                if (!starContainer1.Find("star-enable").gameObject.activeSelf)
                {
                    StartCoroutine("OnStarAnimation", starContainer1);
                }

                Transform starContainer2 = GamePlayUI.instance.ScoreContainer.Find("Star-Bar").Find("star-panel-" + starsInLevel);
                if (!starContainer2.Find("star-enable").gameObject.activeSelf)
                {
                    StartCoroutine("OnStarAnimation", starContainer2);
                }
                // Two or three new stars still play the sound only once.
                StartCoroutine(PlayClip(GamePlaySounds.instance.starApear, 0f));
            }
            else if (starsInLoop == 3)
            {

                Transform starContainer1 = GamePlayUI.instance.ScoreContainer.Find("Star-Bar").Find("star-panel-" + (starsInLevel - 1));
                if (!starContainer1.Find("star-enable").gameObject.activeSelf)
                {
                    StartCoroutine("OnStarAnimation", starContainer1);
                }

                Transform starContainer2 = GamePlayUI.instance.ScoreContainer.Find("Star-Bar").Find("star-panel-" + (starsInLevel - 2));
                if (!starContainer2.Find("star-enable").gameObject.activeSelf)
                {
                    StartCoroutine("OnStarAnimation", starContainer2);
                }

                Transform starContainer3 = GamePlayUI.instance.ScoreContainer.Find("Star-Bar").Find("star-panel-" + starsInLevel);
                if (!starContainer3.Find("star-enable").gameObject.activeSelf)
                {
                    StartCoroutine("OnStarAnimation", starContainer3);
                }
                StartCoroutine(PlayClip(GamePlaySounds.instance.starApear, 0f));
            }
        }

    }

    /// <summary>
    /// Flies a spawned particle to the star's enabled image, shrinking it from 1 to 0.7, and then
    /// lights the star; if nothing spawns, the star is lit at once.
    /// </summary>
    public IEnumerator OnStarAnimation(Transform StarImage)
    {
        GameObject StarParticle = Singleton<StackManager>.Instance.SpawnPrefabFromResources("GamePlay/StarPaticle", true);
        if (StarParticle != null)
        {

            StarParticle.transform.SetParent(transform);
            StarParticle.transform.localScale = Vector3.one;
            StarParticle.AddComponent<SlerpTest2>().startAnimation(StarParticle.transform.position, StarImage.Find("star-enable").transform.position);
            StarParticle.transform.Find("level_complete_star_trail/trail").GetComponent<TrailRenderer>().sortingOrder = 1;
            iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0.7f, "time", TimeDecreaseFactor * 1f, "easetype", "linear", "onupdate", (System.Action<object>)(newVal =>
            {
                StarParticle.transform.localScale = new Vector3((float)newVal, (float)newVal, 1);
                StarParticle.transform.Find("level_complete_star_trail/trail").GetComponent<TrailRenderer>().startWidth = (float)newVal ;//1 To 0.7
            })));
            // Waits the same time as the shrink tween, so the swap below happens as that tween
            // ends.
            yield return new WaitForSeconds(TimeDecreaseFactor * 1f);
            StarParticle.transform.Find("Star").gameObject.SetActive(false);
            StarParticle.transform.Find("level_complete_star_trail").gameObject.SetActive(false);
            StarParticle.transform.Find("score_star").gameObject.SetActive(true);

            StarImage.Find("star-enable").gameObject.SetActive(true);
            // The particle stays 0.5 s longer so its score_star child can show.
            Destroy(StarParticle, 0.5f);
        }
        else
        {
            StarImage.Find("star-enable").gameObject.SetActive(true);
        }

    }
    /// <summary>
    /// iTween calls this only by name, from starBarFill.
    /// </summary>
    void updateStarBar(float barValue)
    {
        GamePlayUI.instance.ScoreContainer.Find("Star-Bar").Find("barfill").GetComponent<Image>().fillAmount = barValue;
    }
		
}

/// <summary>
/// Carries the objects linked to one collected candy: the small candy, its target, up to two
/// blocks, a count to subtract and an optional blast object.
/// </summary>
public class collectCandyComplete
{
    public GameObject candySmall;
    public Transform targetObj;
    public BlockManager blk;
    public int countToReduce;
    public BlockManager blk2;
	public GameObject ColorBlast;

	
    public collectCandyComplete(GameObject candySmall, Transform ordObj, BlockManager blk = null, int countToReduce = 0, BlockManager blk2 = null, GameObject ColorBlast = null)
    {
        this.candySmall = candySmall;
        this.targetObj = ordObj;
        this.blk = blk;
        this.countToReduce = countToReduce;
        this.blk2 = blk2;
		this.ColorBlast = ColorBlast;
    }
}

/// <summary>
/// Pairs a time with a mode value.
/// </summary>
class OnfireParams
{
    public float time;
    public int mode;

    public OnfireParams(float time, int mode)
    {
        this.time = time;
        this.mode = mode;
    }
}

/// <summary>
/// Holds one BlockManager through a plain get/set property.
/// </summary>
public class GhostBlock
{
    private BlockManager _ghost;

    public BlockManager ghost
    {
        get
        {
            return _ghost;
        }

        set
        {
            _ghost = value;
        }
    }
}

public partial class GetHighrLowerBoundry
{
    private int _LowerBoundry;
    private int _HigherBoundry;

    public int LowerBoundry
    {
        get
        {
            return _LowerBoundry;
        }

        set
        {
            _LowerBoundry = value;
        }
    }

    public int HigherBoundry
    {
        get
        {
            return _HigherBoundry;
        }

        set
        {
            _HigherBoundry = value;
        }
    }
}
