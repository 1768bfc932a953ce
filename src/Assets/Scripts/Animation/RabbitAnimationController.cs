/*
 * Drives the rabbit character's Spine skeleton, sound and entry flight as a single scene-wide
 * instance. Start places the rabbit by screen orientation and starts a flight along an iTween
 * path. When the flight ends, BossUPComplete sets RabbitEntry, and the completion callback does
 * nothing until that happens. Public methods called by game code set flags (afraid, row left,
 * rescue) and start an animation. RabbitAnimationsCompleteCallbacks then chains follow-up
 * animations by the name of the one that finished. All sounds go through one AudioSource, and each
 * new clip stops the one playing.
 */
using UnityEngine;
using System;
using System.Collections;
using Spine.Unity;
using LannoLin.Controllers;

	public class RabbitAnimationController: MonoBehaviour {
		public SkeletonAnimation skeletonAnimation;
		/// <summary>
		/// Gates RabbitHappyJump. That method clears it, so later calls do nothing until it is set
		/// true again.
		/// </summary>
		[HideInInspector]public bool RabbitHappyJumpAnim =true;
		/// <summary>
		/// While false, the completion callback ignores every finished animation, so no chaining
		/// happens.
		/// </summary>
		[HideInInspector]public bool RabbitEntry;
		/// <summary>
		/// When set and more than three moves have been made, the next idle completion plays one of
		/// three idle variations and clears this flag.
		/// </summary>
		[HideInInspector]public bool RabbitIdleRandomAnimation;
		/// <summary>
		/// Counts completed loops of Rabbit_Idle_Breathing; every third one may swap in a
		/// variation.
		/// </summary>
		private int RabbitIdleCount = 0;
		private bool RabbitAfraidPoseFlag=false;
		private Transform RabbitContainer;
		private AudioSource CurrentAudioSource;
		/// <summary>
		/// Holds RabbitEntry across a power animation so OnPowerComplete can restore it.
		/// </summary>
		private bool RabbitEntryStatus;
		public static RabbitAnimationController instance = null;

		/// <summary>
		/// Cycles 0, 1, 2 to rotate the idle variations: whistling, pointing at the mouth, saying
		/// hi.
		/// </summary>
		private int randomNo;
		/// <summary>
		/// Cleared after the power-generated happy sound and set again by EnableRabbitHappySound,
		/// which limits how often that sound plays.
		/// </summary>
		private bool shouldPlayRabbitSound = true;
		private Transform cloudFront;
		private Transform cloudBack;
		public Transform BallonBlastParticle;
		/// <summary>
		/// Set by RabbitRowLeft. While set, idle loops alternate between an excited jump and foot
		/// tapping instead of the ear/eye idle.
		/// </summary>
		public bool RabbitRowLeftFlag=false;

		public void Awake()
		{
			// Keeps the first instance. Any later one destroys its GameObject, so instance keeps
			// pointing at one rabbit.
			if (instance == null) {
				instance = this;
			} else {
				Destroy (this.gameObject);
				return;
			}
		}
		
		// Use this for initialization
		void Start ()
		{
			CurrentAudioSource = GetComponent<AudioSource> ();
			skeletonAnimation = GetComponent<SkeletonAnimation>();
			// Scales the skeleton's speed by the gameplay factor, relative to the global time
			// scale.
			skeletonAnimation.timeScale = Time.timeScale * GamePlay.SpeedIncreaseFactor;
			RabbitContainer = GamePlayUI.instance.TopPanel.transform.Find("RabbitContainer");
			
			// Both orientations start the same flying loop at the same offset; only the
			// container's start position differs.
			if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
			{
				transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3 (0f, -150f, -600f);
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "Rabbit_Flying_Loop", true);
				
				RabbitContainer.GetComponent<RectTransform>().anchoredPosition3D = new Vector3 (850f, 500f, 0f);
			}
			else 
			{
				transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3 (0f, -150f,-600f);
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "Rabbit_Flying_Loop", true);
				
				RabbitContainer.GetComponent<RectTransform>().anchoredPosition3D = new Vector3 (615f, -375f, 0f);
			}
			// Starts the entry flight. RabbitEntry stays false until the flight finishes, so the
			// callback hooked below does nothing during it.
			StartCoroutine("moveBossUP");
			
			skeletonAnimation.state.Complete += RabbitAnimationsCompleteCallbacks;
			
			skeletonAnimation.state.Event += SkeletonAnimation_state_Event;

			cloudFront = GamePlayUI.instance.TopPanel.transform.Find ("cloudFront");
			cloudBack = GamePlayUI.instance.TopPanel.transform.Find ("cloudBack");
			// Keeps the front cloud at sorting order 0 during the flight; BossUPComplete raises it
			// to 1 after landing.
			cloudFront.gameObject.GetComponent<Canvas> ().sortingOrder = 0;
		}

		void SkeletonAnimation_state_Event (Spine.AnimationState state, int trackIndex, Spine.Event e)
		{
			// The Balloon_Blast event from the skeleton timeline shows the particle object, if one
			// is assigned.
			if (e.Data.name == "Balloon_Blast") {

				if (BallonBlastParticle != null) {

				BallonBlastParticle.gameObject.SetActive (true);
				}
			}
		}
		public void OnPowerClick()
		{
			// Saves and clears RabbitEntry so the callback cannot replace the dance: the pose
			// hands over to the queued looping dance undisturbed.
			RabbitEntryStatus = RabbitEntry;
			RabbitEntry =false;
			skeletonAnimation.state.ClearTracks();
			skeletonAnimation.state.SetAnimation(0, "Rabbit_Dance_Pose", false);
			skeletonAnimation.state.AddAnimation(0, "Rabbit_Dance_Loop", true,0 );
		}

		public void OnPowerComplete()
		{
			// Restores RabbitEntry. The reverse dance then hands over to the queued breathing
			// loop, whose completions drive the idle logic again.
			RabbitEntry = RabbitEntryStatus;
			skeletonAnimation.state.ClearTracks();
			skeletonAnimation.state.SetAnimation(0, "Rabbit_Dance_Reverse", false);
			skeletonAnimation.state.AddAnimation(0, "Rabbit_Idle_Breathing", true,0 );
		}

		private IEnumerator EnableRabbitHappySound() 
		{
			// Re-enables the happy sound after 10 seconds scaled by TimeDecreaseFactor.
			yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor*10);
			shouldPlayRabbitSound=true;
		}

		private IEnumerator moveBossUP()
		{

			float BossShipUPTime=3.2f;

			// Help levels skip the initial wait and fly faster: 2.5 instead of 3.2 seconds, both
			// scaled by TimeDecreaseFactor.
			if(!GamePlayUI.instance.HelpLevelNoList.Contains(UserProfile.CurrentLevel))
			{
				yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*1f);
			}
			else
			{
				BossShipUPTime=2.5f;
			}
			PlayClip(GamePlaySounds.instance.RabbitEntry);
			if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
			{
				// Moves the container along the orientation's path, turned to face the path. At
				// the end, iTween calls BossUPComplete on this object.
				iTween.MoveTo(RabbitContainer.gameObject,iTween.Hash("path",iTweenPath.GetPath("RabbitPathL"),"time", GamePlay.TimeDecreaseFactor*BossShipUPTime, "orienttopath",true,"lookahead",1f,"axis","z","easeType",iTween.EaseType.linear,"oncompletetarget", gameObject,"oncomplete","BossUPComplete","ignoretimescale",false,"isLocal",false));
			}
			else
			{
				iTween.MoveTo(RabbitContainer.gameObject,iTween.Hash("path",iTweenPath.GetPath("RabbitPath"),"time",GamePlay.TimeDecreaseFactor*BossShipUPTime, "orienttopath",true,"lookahead",1f,"axis","z","easeType",iTween.EaseType.linear,"oncompletetarget", gameObject,"oncomplete","BossUPComplete","ignoretimescale",false,"isLocal",false));
			}
		}
		
		void BossUPComplete()
		{
			// From here the completion callback is active. When the landing animation finishes, it
			// leads to breathing.
			RabbitEntry=true;
			skeletonAnimation.state.ClearTracks();
			skeletonAnimation.state.SetAnimation(0, "Rabbit_Landing_After_Flying", false);

			// The container and rabbit are re-placed at 0.1 scaled seconds; the cloud shake and
			// poof follow at 0.5.
			Invoke ("setPos", 0.1f * GamePlay.TimeDecreaseFactor);
			Invoke ("onCloudJump", 0.5f * GamePlay.TimeDecreaseFactor);
			cloudFront.gameObject.GetComponent<Canvas> ().sortingOrder = 1;
		}

		void onCloudJump()
		{
			PlayClip (GamePlaySounds.instance.BossJumpOnCloud);
			// The two clouds shake in opposite directions for 0.3 scaled seconds.
			iTween.ShakePosition(cloudFront.gameObject,iTween.Hash("x",0.02f,"y",0.02f,"time",GamePlay.TimeDecreaseFactor*0.3f));
			iTween.ShakePosition(cloudBack.gameObject,iTween.Hash("x",-0.02f,"y",-0.02f,"time",GamePlay.TimeDecreaseFactor*0.3f));

			var particleCobmoPoof = ParticleSpawner.ParticlePool.Spawn ("cloud_boss_jump");
			// Places the pooled particle at the back cloud, with z fixed at -5.
			particleCobmoPoof.position = new Vector3 (cloudBack.position.x,cloudBack.position.y,-5);
		}

		void setPos()
		{
			// After the path, the container is reset to the origin and the rabbit itself takes its
			// resting offset for the orientation.
			if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
			{
				RabbitContainer.GetComponent<RectTransform>().anchoredPosition3D = new Vector3 (0f, 0f, 0f);
				transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3 (-450f, 25f, -600f);
			}
			else 
			{
				RabbitContainer.GetComponent<RectTransform>().anchoredPosition3D = new Vector3 (0f, 0f, 0f);
				transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3 (0f, 300f,-600f);
			}
		}

		/// <summary>
		/// With true, sets the afraid flag and plays the pose, whose completion leads to an afraid
		/// loop. With false, only clears the flag, so the current afraid loop plays Afraid_Reverse
		/// when it next completes.
		/// </summary>
		public void RabbitAfraidPose(bool flag = true)
		{
			if (flag)
			{
				RabbitAfraidPoseFlag = true;
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "Rabbit_Afraid_Pose", false);
			}
			else
			{
				RabbitAfraidPoseFlag=false;
			}
		}
		
		/// <summary>
		/// Clears row-left mode and plays the dance pose, which the callback chains into the
		/// looping dance.
		/// </summary>
		public void RabbitLevelComplete()
		{
			RabbitRowLeftFlag = false;
			skeletonAnimation.state.ClearTracks();
			skeletonAnimation.state.SetAnimation(0, "Rabbit_Dance_Pose", false);
			StartCoroutine ("onCloudBlast");
		}

		public void RabbitRowLeft()
		{
			// Only the first call while the flag is clear restarts the animation; repeat calls
			// leave it running.
			if (!RabbitRowLeftFlag)
			{
				RabbitRowLeftFlag = true;
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "Rabbit_Excited_Foot_Tapping", false);
			}
		}
		
		private bool RabbitRescueFlag=false;
		/// <summary>
		/// 0 starts the rescue: it stops the sound, sets the rescue flag, plays the fly loop and
		/// lands after one scaled second. 2 ends it: it clears the flag, plays the fly loop and
		/// calls SetRabbitAnimAfterRescue after one scaled second. Any other value only clears
		/// row-left mode.
		/// </summary>
		public void RabbitLevelFail(int reverseAnimation=0)
		{
			RabbitRowLeftFlag = false;
			
			if(reverseAnimation==0)
			{
				if(CurrentAudioSource.isPlaying)
				{
					CurrentAudioSource.Stop ();
				}
				RabbitRescueFlag= true;
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "Rabbit_Flying_Loop", true);

			StartCoroutine ("rabbitGotoRuscue");
				
			}
			else if(reverseAnimation == 2) 
			{
				RabbitRescueFlag=false;
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "Rabbit_Flying_Loop", true);
			

				Invoke ("SetRabbitAnimAfterRescue", 1f*GamePlay.TimeDecreaseFactor);

				
			}
		}
		/// <summary>
		/// Plays the landing and queues the ear/eye idle as a loop on the same track.
		/// </summary>
		public void SetRabbitAnimAfterRescue()
		{

			StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.Exitedjump,0.0f));
			skeletonAnimation.state.ClearTracks();
			skeletonAnimation.state.SetAnimation(0, "Rabbit_Landing_After_Flying", false);
			skeletonAnimation.state.AddAnimation(0, "Rabbit_Idle_Ear_&_Eye_Movement", true,0 );

			
		}

		IEnumerator onCloudBlast()
		{
			yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.1f);

			yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.1f);
		}
		
		/// <summary>
		/// The mouth-open and chewing sounds are skipped during a rescue. The gumball objective
		/// plays chewing gum and other objectives open the mouth; the callback chains each into
		/// eating.
		/// </summary>
		public  void RabbitObjectiveComplete()
		{
			if (!RabbitRescueFlag) {
				StartCoroutine (GamePlay.instance.PlayClip (GamePlaySounds.instance.RabbitMouthOpen, 0f));
			}

			if (GamePlayUI.instance.thisLevelObjective.Equals (ObjectiveMode.Gumball)) {
				if (!RabbitRescueFlag) {
					StartCoroutine (GamePlay.instance.PlayClip (GamePlaySounds.instance.ChewingGumBall, 1f));
				}
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "Rabbit_Eating_ChewingGum", false);
			}
			else
			{
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "Rabbit_Eating_Mouth_Open_Pose", false);
			}
		}

		public void RabbitFlyingLoop()
		{
			skeletonAnimation.state.ClearTracks();
			skeletonAnimation.state.SetAnimation(0, "Rabbit_Flying_Loop", true);	
		}

		/// <summary>
		/// The optional sound plays only when a power was generated and the sound is not in its
		/// cooldown. The jump dance pose then chains to a loop and a reverse.
		/// </summary>
		public void RabbitHappyJump(bool powerGenerated=false)
		{
			if (RabbitHappyJumpAnim) 
			{
				if(powerGenerated && shouldPlayRabbitSound) 
				{
					StartCoroutine(DelayedPlayClip(GamePlaySounds.instance.Rabbit4810Sound,0.4f));
					shouldPlayRabbitSound =false;

					//Turn back the rabbit sound after x seconds
					StartCoroutine("EnableRabbitHappySound");
				}
				RabbitHappyJumpAnim =false;

				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "Rabbit_Jumping_Dance_Pose", false);

			}
		}




		/// <summary>
		/// Resets the front cloud's sorting order and unhooks both handlers from the skeleton
		/// state.
		/// </summary>
		private void OnDestroy()
		{
			cloudFront.gameObject.GetComponent<Canvas> ().sortingOrder = 0;
			skeletonAnimation.state.Complete -= RabbitAnimationsCompleteCallbacks;
			skeletonAnimation.state.Event -= SkeletonAnimation_state_Event;
		}
		
		/// <summary>
		/// Chooses the next animation by the name of the one that finished. Every change clears the
		/// tracks first, so the string compared holds only track 0's animation.
		/// </summary>
		private void RabbitAnimationsCompleteCallbacks (Spine.AnimationState state, int trackIndex, int loopCount)
		{
			if (RabbitEntry)
			{
				// A finished transition or idle variation returns to breathing, unless the afraid
				// flag sends it back to the afraid pose.
				if (state.ToString().Equals("Rabbit_Landing_After_Flying")||state.ToString().Equals("Rabbit_Idle_Ear_&_Eye_Movement") ||
				    state.ToString().Equals("Rabbit_Idle_Foot_Tapping_&_Whistling")  ||
					state.ToString().Equals("Rabbit_Idle_Pointing_Mouth")  ||
					state.ToString().Equals("Rabbit_Idle_Say_Hi") || state.ToString().Equals("Rabbit_Jumping_Dance_Reverse") ||
					state.ToString().Equals("Rabbit_Afraid_Reverse") || state.ToString().Equals("Rabbit_Happy_Jump") ||
					state.ToString().Equals("Rabbit_Excited_Foot_Tapping") || state.ToString().Equals("Rabbit_Excited_Jump"))
				{
					if(RabbitAfraidPoseFlag)
					{
						skeletonAnimation.state.ClearTracks();
						skeletonAnimation.state.SetAnimation(0, "Rabbit_Afraid_Pose", false);
					}
					else
					{
						// During a rescue, the landing leads to pointing at the mouth instead of
						// breathing. The check below stops breathing from also being set in that
						// case.
						if (state.ToString().Equals("Rabbit_Landing_After_Flying") && RabbitRescueFlag){
							skeletonAnimation.state.ClearTracks();
							skeletonAnimation.state.SetAnimation(0, "Rabbit_Idle_Pointing_Mouth", false);
						}

							if ((!RabbitRescueFlag || !state.ToString().Equals("Rabbit_Landing_After_Flying"))) {
							skeletonAnimation.state.ClearTracks ();
							skeletonAnimation.state.SetAnimation (0, "Rabbit_Idle_Breathing", true);
						}

					}
				}
				else if (state.ToString().Equals("Rabbit_Sad_Reverse")||state.ToString().Equals("Rabbit_Eating")||state.ToString().Equals("Rabbit_Eating_ChewingGum"))
				{
					StartCoroutine(DelayedPlayClip(GamePlaySounds.instance.HappyJumpLegsClapping,0.4f));
					skeletonAnimation.state.ClearTracks();
					skeletonAnimation.state.SetAnimation(0, "Rabbit_Happy_Jump", false);
				}
				else if (state.ToString().Equals("Rabbit_Jumping_Dance_Pose"))
				{
					skeletonAnimation.state.ClearTracks();
					skeletonAnimation.state.SetAnimation(0, "Rabbit_Jumping_Dance_Loop", false);
					
				}
				else if (state.ToString().Equals("Rabbit_Jumping_Dance_Loop"))
				{
					
					skeletonAnimation.state.ClearTracks();
					skeletonAnimation.state.SetAnimation(0, "Rabbit_Jumping_Dance_Reverse", false);
				
				}
				else if (state.ToString().Equals("Rabbit_Dance_Pose"))
				{
					
					skeletonAnimation.state.ClearTracks();
					skeletonAnimation.state.SetAnimation(0, "Rabbit_Dance_Loop", true);
				
				}
				else if (state.ToString().Equals("Rabbit_Eating_Mouth_Open_Pose"))
				{
					
					skeletonAnimation.state.ClearTracks();
					skeletonAnimation.state.SetAnimation(0, "Rabbit_Eating_Mouth_Open_Loop", false);
				
				}
				else if (state.ToString().Equals("Rabbit_Eating_Mouth_Open_Loop"))
				{

					
					skeletonAnimation.state.ClearTracks();
					skeletonAnimation.state.SetAnimation(0, "Rabbit_Eating_Mouth_Open_Reverse", false);
				}
				else if (state.ToString().Equals("Rabbit_Jump_For_Flying_Pose"))
				{
					

					skeletonAnimation.state.ClearTracks();
					skeletonAnimation.state.SetAnimation(0, "Rabbit_Flying_Loop", true);
					StartCoroutine ("rabbitGotoRuscue");
					
				}
				else if (state.ToString().Equals("Rabbit_Eating_Mouth_Open_Reverse"))
				{

						StartCoroutine(DelayedPlayClip(GamePlaySounds.instance.RabbitSwellowSound,2f));
						PlayClip (GamePlaySounds.instance.RabbitEatingSound);
						skeletonAnimation.state.ClearTracks();
						skeletonAnimation.state.SetAnimation(0, "Rabbit_Eating", false);
				}
				else if (state.ToString().Equals("Rabbit_Idle_Breathing"))
				{
					if(RabbitAfraidPoseFlag)
					{
						skeletonAnimation.state.ClearTracks();
						skeletonAnimation.state.SetAnimation(0, "Rabbit_Afraid_Pose", false);
					}
					else
					{
					// Example: on completion 3, normal mode plays ear/eye, row-left mode plays the
					// excited jump and a rescue plays pointing. On completion 6, row-left mode
					// plays foot tapping instead. Other counts keep breathing.
					RabbitIdleCount ++;
					
						if(!RabbitRescueFlag && !RabbitRowLeftFlag)
						{
							if(RabbitIdleCount%3 == 0)
							{
								skeletonAnimation.state.ClearTracks();
								skeletonAnimation.state.SetAnimation(0, "Rabbit_Idle_Ear_&_Eye_Movement", false);
							}
						}
						else if(RabbitRowLeftFlag && !RabbitRescueFlag)
						{
							if(RabbitIdleCount%3 == 0)
							{
								if(RabbitIdleCount%6 == 0)
								{
								skeletonAnimation.state.ClearTracks();
								skeletonAnimation.state.SetAnimation(0, "Rabbit_Excited_Foot_Tapping", false);
								}
								else
								{
								skeletonAnimation.state.ClearTracks();
								skeletonAnimation.state.SetAnimation(0, "Rabbit_Excited_Jump", false);
								}
							}
							
						}
						else
						{
							if(RabbitIdleCount%3 == 0)
							{
								PlayClip (GamePlaySounds.instance.PointingMouth);
								skeletonAnimation.state.ClearTracks();
								skeletonAnimation.state.SetAnimation(0, "Rabbit_Idle_Pointing_Mouth", false);
							}
						}
					}
				}
				
				// These checks are separate ifs after the chain, so they also run in the same call
				// and read the state's name again.
				if (state.ToString().Equals("Rabbit_Afraid_Pose"))
				{
				

					// Portrait plays a sound with Afraid_Loop; other orientations use
					// Afraid_Loop_2 without sound.
					if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
					{
						PlayClip (GamePlaySounds.instance.RabbitAfraid5moveLeft);
						skeletonAnimation.state.ClearTracks();
						skeletonAnimation.state.SetAnimation(0, "Rabbit_Afraid_Loop", true);
					}
					else
					{
						skeletonAnimation.state.ClearTracks();
						skeletonAnimation.state.SetAnimation(0, "Rabbit_Afraid_Loop_2", true);
					}					
				}

				if(!RabbitAfraidPoseFlag)
				{
					// Once the flag is cleared, the afraid loop exits through Afraid_Reverse,
					// which the first branch turns into breathing.
					if (state.ToString().Equals("Rabbit_Afraid_Loop")||state.ToString().Equals("Rabbit_Afraid_Loop_2"))
					{
						skeletonAnimation.state.ClearTracks();
						skeletonAnimation.state.SetAnimation(0, "Rabbit_Afraid_Reverse", false);
					}
				}
				
				// Fires once for each time RabbitIdleRandomAnimation is set. If the afraid flag is
				// set, it plays the afraid pose and leaves the request pending.
				if (RabbitIdleRandomAnimation && GamePlayUI.instance.moveCount>3)
				{
					if(state.ToString().Equals("Rabbit_Idle_Breathing") || state.ToString().Equals("Rabbit_Idle_Ear_&_Eye_Movement"))
					{
						if(!RabbitAfraidPoseFlag)
						{
						RabbitIdleRandomAnimation = false;
						if(randomNo==0)
						{
							PlayClip (GamePlaySounds.instance.BlowingWhistle);
							skeletonAnimation.state.ClearTracks();
							skeletonAnimation.state.SetAnimation(0, "Rabbit_Idle_Foot_Tapping_&_Whistling", false);
							randomNo = 1;
						}
						else if(randomNo == 1)
						{
							PlayClip (GamePlaySounds.instance.PointingMouth);
							skeletonAnimation.state.ClearTracks();
							skeletonAnimation.state.SetAnimation(0, "Rabbit_Idle_Pointing_Mouth", false);
							randomNo = 2;
						}
						else
						{
							PlayClip (GamePlaySounds.instance.RabbitSay);
							skeletonAnimation.state.ClearTracks();
							skeletonAnimation.state.SetAnimation(0, "Rabbit_Idle_Say_Hi", false);
							randomNo = 0;
						}
						}
						else
						{
							skeletonAnimation.state.ClearTracks();
							skeletonAnimation.state.SetAnimation(0, "Rabbit_Afraid_Pose", false);
						}
					}
					
				}					
			}
		}

		private IEnumerator rabbitGotoRuscue()
		{
			// The callback handles the landing this plays: with the rescue flag set, it leads to
			// pointing at the mouth.
			yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 1f);
			skeletonAnimation.state.ClearTracks();
			skeletonAnimation.state.SetAnimation(0, "Rabbit_Landing_After_Flying", false);
		}


		private void PlayClip ( AudioClip  CurrentClip ){
			// Nothing plays while sound is disabled, and the eating sound is dropped after game
			// over.
			if( AudioManager.isSoundEnabled){
				if(CurrentAudioSource.isPlaying) {
					CurrentAudioSource.Stop ();
				}
				if (GamePlay.instance.gameOver && CurrentClip== GamePlaySounds.instance.RabbitEatingSound){
					
					
				}
				else{
					CurrentAudioSource.clip = CurrentClip;
					CurrentAudioSource.Play ();
				}
			}
		}
		
		
		/// <summary>
		/// The sound setting is checked before the wait. After the wait, the clapping clip plays
		/// only if the state still names Rabbit_Happy_Jump. The clapping and swallow clips are
		/// dropped after game over, and other clips always play. The current sound is stopped even
		/// when nothing new plays.
		/// </summary>
		private IEnumerator DelayedPlayClip ( AudioClip  CurrentClip, float Delay ){
            if (AudioManager.isSoundEnabled)
            {
                yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * Delay);
                if (CurrentAudioSource.isPlaying)
                {
                    CurrentAudioSource.Stop();
                }
                if (GamePlay.instance.gameOver && (CurrentClip == GamePlaySounds.instance.HappyJumpLegsClapping || CurrentClip == GamePlaySounds.instance.RabbitSwellowSound)) {


                } else {
				if (CurrentClip == GamePlaySounds.instance.HappyJumpLegsClapping && skeletonAnimation.state.ToString().Equals("Rabbit_Happy_Jump")) {
					CurrentAudioSource.clip = CurrentClip;
					CurrentAudioSource.Play ();
				} else if (CurrentClip == GamePlaySounds.instance.RabbitSwellowSound && skeletonAnimation.state.ToString().Equals("Rabbit_Eating")) {
					CurrentAudioSource.clip = CurrentClip;
					CurrentAudioSource.Play ();
				} else if (CurrentClip != GamePlaySounds.instance.HappyJumpLegsClapping) {
					CurrentAudioSource.clip = CurrentClip;
					CurrentAudioSource.Play ();
				}
                }
            }
		}

	}
