/*
 * Drives a fish Spine skeleton between a looping idle and two one-shot jumps. Start sets the
 * playback speed, hooks the completion callback and starts the idle loop. Every fifth completed
 * idle loop plays a jump sound and switches to a jump, and each finished jump returns to idle.
 * OnDestroy unhooks the callback.
 */
using UnityEngine;
using System;
using Spine.Unity;

	public class FishAnimationController: MonoBehaviour {
		private SkeletonAnimation skeletonAnimation;
		// Use this for initialization
		void Start ()
		{
			skeletonAnimation = this.GetComponent<SkeletonAnimation>();
			skeletonAnimation.timeScale = Time.timeScale * GamePlay.SpeedIncreaseFactor;
			skeletonAnimation.state.Complete += FishAnimationsCompleteCallbacks;
			skeletonAnimation.state.ClearTracks();
			skeletonAnimation.state.SetAnimation(0, "Fish_Idle", true);
		}
		
		private void OnDestroy()
		{
			if (skeletonAnimation)
			{
				skeletonAnimation.state.Complete -= FishAnimationsCompleteCallbacks;
			}
		}

		/// <summary>
		/// Picks the next jump: 0 plays Fish_Jump and 1 plays Fish_Jump_New, and each switch flips
		/// it, so the two jumps alternate.
		/// </summary>
		int randomNo;
		int Fishcount = 0;
		private void FishAnimationsCompleteCallbacks (Spine.AnimationState state, int trackIndex, int loopCount)
		{
			if (state.ToString().Equals("Fish_Idle"))
			{
				Fishcount++;
				// Example: idle completions 5, 10 and 15 play Fish_Jump, Fish_Jump_New and
				// Fish_Jump. Every other count keeps idling.
				if (Fishcount%5 == 0)
				{
					if (randomNo == 0)
					{
						if (GamePlay.instance != null)
							StartCoroutine (GamePlay.instance.PlayClip (GamePlaySounds.instance.FishJumpOnPlate, 1.2f));
						skeletonAnimation.state.ClearTracks();
						skeletonAnimation.state.SetAnimation(0, "Fish_Jump", false);
						randomNo = 1;
					}
					else if (randomNo == 1)
					{
						if (GamePlay.instance != null)
							StartCoroutine (GamePlay.instance.PlayClip (GamePlaySounds.instance.FishJumpOnPlate, 1.2f));
						skeletonAnimation.state.ClearTracks();
						skeletonAnimation.state.SetAnimation(0, "Fish_Jump_New", false);
						randomNo = 0;
					}
				}
				
			}
			else if (state.ToString().Equals("Fish_Jump") || state.ToString().Equals("Fish_Jump_New"))
			{
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "Fish_Idle", true);
			}
		}
	}
