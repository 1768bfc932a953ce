/*
 * Drives one cat's Spine animations and keeps only the first instance. Start scales playback by
 * the game speed factor, hooks a completion handler and, after a delay, settles into the idle
 * loop. Callers run CatWalk or CatEatingFish as coroutines, and each switch clears all tracks
 * before setting track 0. CatWalk uses the previous direction code to insert flip clips, and the
 * end of Cat_Eating_Fish starts a looping dance.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;

public class CatForHelpAnimationController : MonoBehaviour
{
	public static CatForHelpAnimationController instance = null;

	private SkeletonAnimation skeletonAnimation;

	/// <summary>
	/// Direction code from the last CatWalk that ran to its end; whether it equals 2 decides if a
	/// flip clip plays first.
	/// </summary>
	private int PriCatWalk;

	/// <summary>
	/// Unscaled seconds a flip clip plays before the walk loop replaces it; with TimeDecreaseFactor
	/// 1 the wait is 0.54 s.
	/// </summary>
	private float dealyCount = 0.54f;

	public void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private IEnumerator Start()
	{
		skeletonAnimation = GetComponent<SkeletonAnimation>();
		skeletonAnimation.timeScale = Time.timeScale * GamePlay.SpeedIncreaseFactor;
		skeletonAnimation.state.Complete += CatAnimationsCompleteCallbacks;
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 2f);
		skeletonAnimation.state.ClearTracks();
		skeletonAnimation.state.SetAnimation(0, "Cat_Idle_Breathing_Eye_Blink", true);
	}

	private void OnDestroy()
	{
		skeletonAnimation.state.Complete -= CatAnimationsCompleteCallbacks;
	}

	public IEnumerator CatEatingFish(GameObject FishCharacter, GameObject CatCharacter)
	{
		skeletonAnimation.state.ClearTracks();
		skeletonAnimation.state.SetAnimation(0, "Cat_Eating_Fish", false);
		// The fish is removed a tenth of TimeDecreaseFactor seconds after eating starts, then the
		// cat is lifted three levels up the hierarchy.
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);
		if (FishCharacter != null)
		{
			UnityEngine.Object.Destroy(FishCharacter);
		}
		if (CatCharacter != null)
		{
			CatCharacter.transform.SetParent(CatCharacter.transform.parent.parent.parent);
		}
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 3f);
	}

	/// <summary>
	/// Codes 0 and 6 give the side walk, 2 the up-side walk, 4 the front walk and other values
	/// idle; a loop restarts only when the state's string differs from the wanted name.
	/// </summary>
	public IEnumerator CatWalk(int i = -1, int side = -1)
	{
		if (i == 0)
		{
			if (PriCatWalk == 2)
			{
				skeletonAnimation.state.ClearTracks();
				// Coming from code 2, the reverse flip plays for dealyCount scaled seconds before
				// the side walk loop.
				skeletonAnimation.state.SetAnimation(0, "Cat_Flip_Back_Side_Reverse", false);
				yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * dealyCount);
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "walk_Side_Fast", true);
			}
			else if (!skeletonAnimation.state.ToString().Equals("walk_Side_Fast"))
			{
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "walk_Side_Fast", true);
			}
		}
		else if (i == 2)
		{
			if (PriCatWalk == i)
			{
				if (!skeletonAnimation.state.ToString().Equals("walk_Up_Side_Fast"))
				{
					skeletonAnimation.state.ClearTracks();
					skeletonAnimation.state.SetAnimation(0, "walk_Up_Side_Fast", true);
				}
			}
			else
			{
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "Cat_Flip_Back_Side", false);
				yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * dealyCount);
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "walk_Up_Side_Fast", true);
			}
		}
		else if (i == 4)
		{
			if (!skeletonAnimation.state.ToString().Equals("walk_Front_Fast"))
			{
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "walk_Front_Fast", true);
			}
		}
		else if (i == 6)
		{
			if (PriCatWalk == 2)
			{
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "Cat_Flip_Back_Side_Reverse", false);
				yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * dealyCount);
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "walk_Side_Fast", true);
			}
			else if (!skeletonAnimation.state.ToString().Equals("walk_Side_Fast"))
			{
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "walk_Side_Fast", true);
			}
		}
		else if (PriCatWalk == 2)
		{
			skeletonAnimation.state.ClearTracks();
			skeletonAnimation.state.SetAnimation(0, "Cat_Flip_Back_Side_Reverse", false);
		}
		else
		{
			skeletonAnimation.state.ClearTracks();
			skeletonAnimation.state.SetAnimation(0, "Cat_Idle_Breathing_Eye_Blink", true);
			yield return null;
		}
		// Set only after any wait, so a coroutine stopped mid-flip leaves the previous code.
		PriCatWalk = i;
	}

	private void CatAnimationsCompleteCallbacks(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		// Cat_Eating_Fish is set without looping, so its completion switches to a looping dance.
		if (state.ToString().Equals("Cat_Eating_Fish"))
		{
			skeletonAnimation.state.ClearTracks();
			skeletonAnimation.state.SetAnimation(0, "Cat_Dance", true);
		}
	}
}
