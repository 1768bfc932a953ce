/*
 * Plays the Spine animations of the caged rabbit and cat, always setting both skeletons to the
 * same clip, and clears the top panel's clouds after a blast. Awake keeps one static instance and
 * destroys the whole object of any later copy. Start must run before any animation call, since it
 * fetches the two skeletons that SetAnimation uses. Each mood method plays a one-shot pose, then
 * queues its looping clip behind it.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;

	// The rabbit and the cat caught in the cage of the cage mode levels (prefab "Rabbit_cat_cage"); the cat is the first child.
	public class RabbitCat_Cage_AnimationController : MonoBehaviour {
		private SkeletonAnimation RabbitSkeletonAnimation;
		private SkeletonAnimation CatSkeletonAnimation;
		public static RabbitCat_Cage_AnimationController instance = null;

		public void Awake()
		{
			if (instance == null) {
				instance = this;
			} else {
				Destroy (this.gameObject);
				return;
			}
		}

		void Start()
		{
			RabbitSkeletonAnimation = GetComponent<SkeletonAnimation>();
			// Only the rabbit's skeleton is sped up by the game speed factor; the cat's keeps its
			// own timeScale.
			RabbitSkeletonAnimation.timeScale = Time.timeScale * GamePlay.SpeedIncreaseFactor;
			CatSkeletonAnimation = transform.GetChild(0).GetComponent<SkeletonAnimation>();
			SetAnimation("Cage_Idle", true);
		}

		void SetAnimation(string animationName, bool loop, string nextLoopAnimation = null)
		{
			foreach (SkeletonAnimation skeletonAnimation in new SkeletonAnimation[] { RabbitSkeletonAnimation, CatSkeletonAnimation })
			{
				// Clearing the track first drops any loop queued by an earlier call, so the new
				// pose starts at once.
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, animationName, loop);
				if (nextLoopAnimation != null)
					skeletonAnimation.state.AddAnimation(0, nextLoopAnimation, true, 0);
			}
		}

		public void StartAfraidAnimation()
		{
			SetAnimation("Cage_Afraid_Pose", false, "Cage_Afraid_Loop");
		}

		public void StartSadAnimation()
		{
			SetAnimation("Cage_Sad_Pose", false, "Cage_Sad_Loop");
		}

		public void RabbitCatHappyAnimation()
		{
			SetAnimation("Cage_Happy_Jump", false, "Cage_Idle");
		}

		public void ClouBlast()
		{
			Transform clouds_back = GamePlayUI.instance.TopPanel.transform.Find("cloudBack");
			Transform clouds_blast = ParticleSpawner.ParticlePool.Spawn("cloud_blast");
			clouds_blast.position = new Vector3(clouds_back.position.x, clouds_back.position.y, -5);
			// The clouds are hidden a moment after the blast particle spawns, the wait scaled by
			// the game's time factor.
			Invoke("disableClouds", 0.1f * GamePlay.TimeDecreaseFactor);
		}

		void disableClouds()
		{
			GamePlayUI.instance.TopPanel.transform.Find("cloudFront").gameObject.SetActive(false);
			GamePlayUI.instance.TopPanel.transform.Find("cloudBack").gameObject.SetActive(false);
		}

		// Out of the broken cage, the two fly away up.
		IEnumerator StartFlyAnimation()
		{
			SetAnimation("Scared_From_Boss_Fly_Pose", false, "Scared_From_Boss_Fly_Loop");
			yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
			iTween.MoveTo(gameObject, iTween.Hash("y", transform.localPosition.y + 1200f, "time", GamePlay.TimeDecreaseFactor * 1.5f,
				"easeType", iTween.EaseType.easeInCubic, "ignoretimescale", false, "isLocal", true));
		}
	}
