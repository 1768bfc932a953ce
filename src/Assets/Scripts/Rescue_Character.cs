/*
 * Drives Spine animations for a rescue character that is a fairy, a cat (isCatMode) or a rabbit
 * with a child cat (isCaremalMode). Start caches the SkeletonAnimation and hooks its events. In
 * cat or rabbit mode it also pops the object in with a bounce and starts the idle animations. The
 * Complete handlers then cycle idle breathing with a pointing-at-mouth animation and a sound,
 * while the public boss-mode methods switch to entry, happy or sad animations.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using LannoLin.Controllers;
public class Rescue_character : MonoBehaviour {

	private Spine.Unity.SkeletonAnimation fairyanimationcontroller;
	private Spine.Unity.SkeletonAnimation catAnimationController;

	public bool isCatMode;
	public bool isCaremalMode;

	/// <summary>
	/// Counts Complete events in cat mode; every third one triggers the pointing animation.
	/// </summary>
	private int CatIdealCount;

	/// <summary>
	/// Set by StartFairyIntroForBoss so the Complete handler follows the entry animation with its
	/// loop; nothing resets it.
	/// </summary>
	private bool FairyEntry = false;

	// Use this for initialization
	void Start () 
	{
		fairyanimationcontroller = GetComponent<Spine.Unity.SkeletonAnimation>();
		fairyanimationcontroller.state.Complete += Fairyanimationcontroller_state_Complete;
        fairyanimationcontroller.state.Start += Fairyanimationcontroller_state_Start;

		if (isCatMode || isCaremalMode) {
			// The y scale is reused for all three axes of the tween, so the object ends uniformly
			// scaled at that value, growing from zero after a delay of 0.8 times
			// GamePlay.TimeDecreaseFactor.
			float LocalScale = transform.localScale.y;
			transform.localScale = Vector3.zero;
			iTween.ScaleTo (gameObject, iTween.Hash ("Delay", GamePlay.TimeDecreaseFactor * 0.8, "x", LocalScale, "z", LocalScale, "y", LocalScale, "time", GamePlay.TimeDecreaseFactor * 1f, "EaseType", iTween.EaseType.easeOutBounce));

			if (isCatMode) {
				// The AudioSource added here is what the Complete handlers fetch with GetComponent
				// to play the pointing sound.
				gameObject.AddComponent<AudioSource> ();

				fairyanimationcontroller.state.ClearTracks ();
				fairyanimationcontroller.state.SetAnimation (0, "Cat_Idle_Pointing_Mouth_For_Feeding", false);
			} else if (isCaremalMode) {
				gameObject.AddComponent<AudioSource> ();

				fairyanimationcontroller.state.ClearTracks ();
				fairyanimationcontroller.state.SetAnimation (0, "Rabbit_Idle_Breathing", true);

				// Rabbit mode expects the first child to carry the cat's SkeletonAnimation; its
				// Complete event gets its own handler.
				catAnimationController = transform.GetChild (0).GetComponent<Spine.Unity.SkeletonAnimation> ();
				catAnimationController.state.ClearTracks ();
				catAnimationController.state.SetAnimation (0, "Cat_Idle_Breathing_Eye_Blink", true);

				catAnimationController.state.Complete += CatAnimationController_state_Complete;
			}
		}
	}

	void CatAnimationController_state_Complete (Spine.AnimationState state, int trackIndex, int loopCount)
	{
		// When the looping breathing animation reports loop count 3, the cat plays the pointing
		// animation once with a sound; when that completes, breathing restarts as a fresh loop, so
		// the cycle repeats.
		if (state.ToString ().Equals ("Cat_Idle_Breathing_Eye_Blink") && loopCount == 3) {

			if (LannoLin.Controllers.AudioManager.isSoundEnabled) {
				GetComponent<AudioSource> ().PlayOneShot (GamePlaySounds.instance.CatPointingMouthForFeed);
			}
			state.ClearTracks ();
			state.SetAnimation (0, "Cat_Idle_Pointing_Mouth_For_Feeding", false);

		} else if (state.ToString ().Equals ("Cat_Idle_Pointing_Mouth_For_Feeding")) {
			state.ClearTracks ();
			state.SetAnimation (0, "Cat_Idle_Breathing_Eye_Blink", true);
		}
	}

	void Fairyanimationcontroller_state_Start(Spine.AnimationState state, int trackIndex)
	{

	}

	void Fairyanimationcontroller_state_Complete(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		if (FairyEntry) {
			if(state.ToString().Equals("Fairy_Out_Of_Moves_Entry"))
			{
				state.ClearTracks();
				state.SetAnimation(0,"Fairy_Out_Of_Moves_Loop",true);
			}
		}

		// Cat mode plays single non-looping animations, so each fires Complete once: completions 1
		// and 2 queue breathing, 3 queues pointing, 4 and 5 breathing, 6 pointing, and so on.
		if (isCatMode) {
			CatIdealCount++;

			if (CatIdealCount % 3 == 0) {

				if (LannoLin.Controllers.AudioManager.isSoundEnabled) {
					GetComponent<AudioSource> ().PlayOneShot (GamePlaySounds.instance.CatPointingMouthForFeed);
				}

				fairyanimationcontroller.state.ClearTracks();
				fairyanimationcontroller.state.SetAnimation(0,"Cat_Idle_Pointing_Mouth_For_Feeding",false);
			}else
			{
				fairyanimationcontroller.state.ClearTracks();
				fairyanimationcontroller.state.SetAnimation(0,"Cat_Idle_Breathing_Eye_Blink",false);
			}
		}

		// Same cycle as the child cat's handler, applied to the rabbit on this object with the
		// PointingMouth sound.
		if (isCaremalMode) {
			if (state.ToString ().Equals ("Rabbit_Idle_Breathing") && loopCount == 3) {

				if (LannoLin.Controllers.AudioManager.isSoundEnabled) {
					GetComponent<AudioSource> ().PlayOneShot (GamePlaySounds.instance.PointingMouth);
				}
				fairyanimationcontroller.state.ClearTracks ();
				fairyanimationcontroller.state.SetAnimation (0, "Rabbit_Idle_Pointing_Mouth", false);
			} else if (state.ToString ().Equals ("Rabbit_Idle_Pointing_Mouth")) {

                fairyanimationcontroller.state.ClearTracks ();
                fairyanimationcontroller.state.SetAnimation (0, "Rabbit_Idle_Breathing", true);
			}
		}
	}

	// if the move is out of bound the Fairy needs to say sorry
	public void StartFairyIntroForBoss()
	{
		// Clearing track 0 first stops whatever idle animation is running before the entry plays
		// once.
		fairyanimationcontroller.state.ClearTracks();
		fairyanimationcontroller.state.SetAnimation(0,"Fairy_Out_Of_Moves_Entry",false);

		FairyEntry = true;
	}

	//If the levels completed from the show the fairy start to play the happy animations

	public void StartFairyHappyForBossMode()
	{
		//Start happy Animations
		if (isCatMode) {
			fairyanimationcontroller.state.ClearTracks ();
			fairyanimationcontroller.state.SetAnimation (0, "Cat_Excited_Jump", true);
		} else if (isCaremalMode) {
			fairyanimationcontroller.state.ClearTracks ();
			fairyanimationcontroller.state.SetAnimation (0, "Rabbit_Flying_Loop", true);
			// catAnimationController is only assigned in Start for rabbit mode, so this branch
			// needs Start to have run first.
			catAnimationController.state.ClearTracks ();
			catAnimationController.state.SetAnimation (0, "Cat_Excited_Jump", true);
		} else {
			fairyanimationcontroller.state.ClearTracks ();
			fairyanimationcontroller.state.SetAnimation (0, "Fairy_Out_Of_Moves_Happy", false);
			// Queued with zero delay, the looping happy animation follows the one-shot happy
			// animation on track 0.
			fairyanimationcontroller.state.AddAnimation (0, "Fairy_Out_Of_Moves_Happy_Loop", true, 0);
		}

	}

	//if the Level failed start to play the fairy sad animations

	public void StartFairySadForBossMode()
	{
		if (isCatMode) 
		{
			fairyanimationcontroller.state.ClearTracks();
			fairyanimationcontroller.state.SetAnimation(0,"Cat_Sad_Pose",false);
			fairyanimationcontroller.state.AddAnimation(0,"Cat_Sad_Loop",true,0);
		}
		else if (isCaremalMode) 
		{
			fairyanimationcontroller.state.ClearTracks();
			fairyanimationcontroller.state.SetAnimation(0,"Rabbit_Sad",false);
			catAnimationController.state.ClearTracks();
			catAnimationController.state.SetAnimation(0,"Cat_Sad_Pose",false);
			catAnimationController.state.AddAnimation(0,"Cat_Sad_Loop",true,0);
		}
		else
		{
			fairyanimationcontroller.state.ClearTracks();
			fairyanimationcontroller.state.SetAnimation(0,"Fairy_Out_Of_Moves_Sad_Pose",false);
			fairyanimationcontroller.state.AddAnimation(0,"Fairy_Out_Of_Moves_Sad_Loop",true,0);
		}
	}

	void OnDestroy()
	{
		fairyanimationcontroller.state.Complete-=Fairyanimationcontroller_state_Complete;
        fairyanimationcontroller.state.Start -= Fairyanimationcontroller_state_Start;
		// The cat handler was only subscribed in rabbit mode, so only then is it removed.
		if (isCaremalMode) {
			catAnimationController.state.Complete -= CatAnimationController_state_Complete;
		}
	}
}
