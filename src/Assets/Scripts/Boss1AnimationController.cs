/*
 * Runs a Spine-animated boss through its entry, idle, hit, dizziness, power and end-of-level
 * animations. Start places the boss and its ship for the current orientation and starts
 * moveBossUP, which pauses play and flies the ship along an iTween path; BossUPComplete then
 * starts the jump onto the cloud. Other components call the public methods, which each start a
 * one-shot animation on track 0. Boss1AnimationsCompleteCallbacks chains the next animation
 * whenever one finishes, steered by shared counters and flags. A separate crystal power object is
 * created, shown, thrown and destroyed by BoosPowerThrow, onCrystlePowerShow,
 * onBossThrowCrystlePower and destroyCrystlePower.
 */
using System;
using System.Collections;
using LannoLin.Controllers;
using Spine;
using Spine.Unity;
using UnityEngine;

public class Boss1AnimationController : MonoBehaviour
{
	/// <summary>
	/// The first instance becomes the static instance; any later one destroys its own GameObject,
	/// so only one controller drives the boss.
	/// </summary>
	public void Awake()
	{
		if (Boss1AnimationController.instance == null)
		{
			Boss1AnimationController.instance = this;
		}
		else
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void Start()
	{
		this.CurrentAudioSource = base.GetComponent<AudioSource>();
		this.skeletonAnimation = base.GetComponent<SkeletonAnimation>();
		// Starts the skeleton at the global time scale times GamePlay.SpeedIncreaseFactor, so with
		// a time scale of 1 and a factor of 2 the entry plays at double speed; the completion
		// handler sets it back to 1 once Boss1Entry is true.
		this.skeletonAnimation.timeScale = UnityEngine.Time.timeScale * GamePlay.SpeedIncreaseFactor;
		// The ship is looked up by its path under TopPanel; if it isn't there, the next line
		// throws and the rest of Start never runs.
		this.BossShip = GamePlayUI.instance.TopPanel.transform.Find("BossContainer/BossShip");
		this.BossShip.gameObject.SetActive(true);
		// Both branches give the boss the same position and looping idle; only the ship
		// container's start point differs, (1015, -175) in landscape-left and (815, -375)
		// otherwise.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			base.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, -150f, -650f);
			this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Idle", true);
			this.BossShip.parent.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(1015f, -175f, 0f);
			this.BossShip.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 0f, -600f);
		}
		else
		{
			base.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, -150f, -650f);
			this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Idle", true);
			this.BossShip.parent.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(815f, -375f, 0f);
			this.BossShip.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 0f, -600f);
		}
		// Started by name, so StopCoroutine("moveBossUP") could stop it.
		base.StartCoroutine("moveBossUP");
		// Unsubscribed in OnDestroy, which needs skeletonAnimation set by Start.
		this.skeletonAnimation.state.Complete += this.Boss1AnimationsCompleteCallbacks;
		this.cloudFront = GamePlayUI.instance.TopPanel.transform.Find("cloudFront");
		this.cloudBack = GamePlayUI.instance.TopPanel.transform.Find("cloudBack");
		// The front cloud stays at sorting order 0 during the ship entry; BossUPComplete raises it
		// to 1 and OnDestroy sets it back to 0.
		this.cloudFront.gameObject.GetComponent<Canvas>().sortingOrder = 0;
	}

	public void OnPowerClick()
	{
		// Skips the afraid reaction while the boss is dizzy, holding or taking power, or being
		// shocked. The state's string form is compared with animation names here and throughout.
		if (!this.skeletonAnimation.state.ToString().Contains("Boss_Blue_Dizziness") && !this.skeletonAnimation.state.ToString().Equals("Boss_Blue_Play_With_Power") && !this.skeletonAnimation.state.ToString().Equals("Boss_Blue_Take_Power_From_Back_Side") && !this.skeletonAnimation.state.ToString().Equals("Boss_Blue_Hit_By_Thunder_Shock"))
		{
			this.skeletonAnimation.state.ClearTracks();
			this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Afraid_Pose", false);
			// Queued with zero delay, so the afraid loop starts as soon as the one-shot pose ends.
			this.skeletonAnimation.state.AddAnimation(0, "Boss_Blue_Afraid_Loop", true, 0f);
			GamePlaySounds.instance.transform.audio_playOneShot(GamePlaySounds.instance.BossShocking);
		}
	}

	public void OnPowerComplete()
	{
		// Only undoes the afraid reaction that OnPowerClick started; the queued idle follows the
		// reverse animation.
		if (this.skeletonAnimation.state.ToString().Contains("Boss_Blue_Afraid"))
		{
			this.skeletonAnimation.state.ClearTracks();
			this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Afraid_Reverse", false);
			this.skeletonAnimation.state.AddAnimation(0, "Boss_Blue_Idle", true, 0f);
		}
	}

	private IEnumerator moveBossUP()
	{
		// With help on screen the wait is 0.5 s and the flight 3 s (scaled by TimeDecreaseFactor);
		// otherwise it is 1 s and 4 s. With a factor of 1 and no help, the ship appears after 1 s
		// and lands 4 s later.
		float BossShipUPTime = 4f;
		if (GamePlayUI.instance.isHelpOnScreen)
		{
			yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
			BossShipUPTime = 3f;
		}
		else
		{
			yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1f);
		}
		// Play stays paused through the flight; the completion handler clears this once
		// Boss_Blue_Jump_On_Cloud finishes.
		GamePlayUI.instance.isGamePaused = true;
		if (AudioManager.isSoundEnabled)
		{
			GamePlayUI.instance.GetComponent<AudioSource>().PlayOneShot(GamePlaySounds.instance.ShipEntry);
		}
		base.StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.ShipFanVoice, 1.5f));
		base.StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.ShipVoiceLoop, 1.5f));
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			// Moves the ship's parent container, not the ship. When the path ends, iTween calls
			// BossUPComplete on this GameObject. With ignoretimescale false, the flight follows
			// Time.timeScale.
			iTween.MoveTo(this.BossShip.parent.gameObject, iTween.Hash(new object[]
			{
				"path",
				iTweenPath.GetPath("BossShipPathL"),
				"time",
				GamePlay.TimeDecreaseFactor * BossShipUPTime,
				"easeType",
				iTween.EaseType.linear,
				"oncompletetarget",
				base.gameObject,
				"oncomplete",
				"BossUPComplete",
				"ignoretimescale",
				false,
				"isLocal",
				false
			}));
		}
		else
		{
			iTween.MoveTo(this.BossShip.parent.gameObject, iTween.Hash(new object[]
			{
				"path",
				iTweenPath.GetPath("BossShipPath"),
				"time",
				GamePlay.TimeDecreaseFactor * BossShipUPTime,
				"easeType",
				iTween.EaseType.linear,
				"oncompletetarget",
				base.gameObject,
				"oncomplete",
				"BossUPComplete",
				"ignoretimescale",
				false,
				"isLocal",
				false
			}));
		}
		yield break;
	}

	/// <summary>
	/// Each call counts one hit in Boss1_Hit_DizzinessFlag after a 1.1 s scaled delay, unless
	/// BossStuntsFlag is 2, which Boss1Dizziness sets. The completion handler subtracts one per
	/// finished hit pose or loop. With two quick hits, the counter goes 0→1 (Hit_Pose starts) and
	/// then 2. When the pose ends it drops to 1 and Hit_Loop plays; when the loop ends it drops to
	/// 0 and Hit_Reverse plays, after which idle resumes and the counter is reset.
	/// </summary>
	public IEnumerator Boss1_Hit_Dizziness()
	{
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1.1f);
		if (GamePlay.instance.BossStuntsFlag != 2)
		{
			// While the boss holds power, hits use the with-power animations, and the crystal
			// object is hidden in favour of the skeleton's ball slots.
			if (this.BoosPowerThrowFlag && (this.skeletonAnimation.state.ToString().Equals("Boss_Blue_Play_With_Power") || this.skeletonAnimation.state.ToString().Equals("Boss_Blue_Hit_Pose_With_Power") || this.skeletonAnimation.state.ToString().Equals("Boss_Blue_Take_Power_From_Back_Side")))
			{
				this.Boss1_Hit_DizzinessFlag++;
				// If the with-power hit pose is already playing, only the count rises, so the pose
				// isn't restarted.
				if (!this.skeletonAnimation.state.ToString().Equals("Boss_Blue_Hit_Pose_With_Power"))
				{
					this.skeletonAnimation.state.ClearTracks();
					this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Hit_Pose_With_Power", false);
					this.onCrystlePowerShow(false);
				}
			}
			else if (this.Boss1_Hit_DizzinessFlag == 0 && !this.skeletonAnimation.state.ToString().Equals("Boss_Blue_Hit_Pose") && !this.skeletonAnimation.state.ToString().Equals("Boss_Blue_Power_Throw_Up_Side") && !this.skeletonAnimation.state.ToString().Equals("Boss_Blue_Hit_Loop_With_Power") && !this.skeletonAnimation.state.ToString().Equals("Boss_Blue_Hit_Reverse_With_Power"))
			{
				this.Boss1_Hit_DizzinessFlag++;
				this.skeletonAnimation.state.ClearTracks();
				this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Hit_Pose", false);
			}
			else
			{
				// A hit that arrives mid-reaction only extends it through the counter.
				this.Boss1_Hit_DizzinessFlag++;
			}
		}
		yield break;
	}

	/// <summary>
	/// iTween's path-complete callback. Setting Boss1Entry lets the completion handler start
	/// reacting. setPos and onCloudJump run through Invoke at 0.1 s and 0.5 s scaled by
	/// TimeDecreaseFactor, which lines the landing shake up with the jump animation.
	/// </summary>
	private void BossUPComplete()
	{
		GamePlayUI.instance.BossCharacter.GetComponent<UIRectPosition>().enabled = true;
		iTween.Stop(this.BossShip.gameObject);
		this.BossShip.gameObject.SetActive(false);
		this.Boss1Entry = true;
		base.StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.BossJumpOnCloud, 0f));
		this.skeletonAnimation.state.ClearTracks();
		this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Jump_On_Cloud", false);
		base.Invoke("setPos", 0.1f * GamePlay.TimeDecreaseFactor);
		base.Invoke("onCloudJump", 0.5f * GamePlay.TimeDecreaseFactor);
		this.cloudFront.gameObject.GetComponent<Canvas>().sortingOrder = 1;
	}

	/// <summary>
	/// Shakes the two clouds in opposite directions for 0.3 scaled seconds and spawns the landing
	/// particles at the back cloud's x and y, at z -5.
	/// </summary>
	private void onCloudJump()
	{
		iTween.ShakePosition(this.cloudFront.gameObject, iTween.Hash(new object[]
		{
			"x",
			0.02f,
			"y",
			0.02f,
			"time",
			GamePlay.TimeDecreaseFactor * 0.3f
		}));
		iTween.ShakePosition(this.cloudBack.gameObject, iTween.Hash(new object[]
		{
			"x",
			-0.02f,
			"y",
			-0.02f,
			"time",
			GamePlay.TimeDecreaseFactor * 0.3f
		}));
		Transform transform = ParticleSpawner.ParticlePool.Spawn("cloud_boss_jump");
		transform.position = new Vector3(this.cloudBack.position.x, this.cloudBack.position.y, -5f);
		// The boss's own UIRectPosition is optional, so it is enabled only when present.
		if (base.transform.GetComponent<UIRectPosition>() != null)
		{
			base.transform.GetComponent<UIRectPosition>().enabled = true;
		}
	}

	/// <summary>
	/// Thunder_ShockCount of 1 blocks Boss1Dizziness and the take-power branch of BoosPowerThrow
	/// until the shock animation completes; the handler then clears it and starts the dizziness.
	/// </summary>
	public void BossThunderShock()
	{
		this.destroyCrystlePower();
		this.Thunder_ShockCount = 1;
		this.skeletonAnimation.state.ClearTracks();
		this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Hit_By_Thunder_Shock", false);
	}

	public void onBossThrowCrystlePower(BlockManager bm)
	{
		// A throw only happens if the current crystal has a crystle_throw_anim child; otherwise
		// any crystal is simply removed.
		if (this.boss_play_crystle_power != null && this.boss_play_crystle_power.transform.Find("crystle_throw_anim") != null)
		{
			base.StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.ThrowDownSide, 0f));
			GamePlay.instance.BossThrowCrystlePowerFlag = true;
			Vector3 v = this.boss_play_crystle_power.transform.position;
			UnityEngine.Object.Destroy(this.boss_play_crystle_power);
			this.boss_play_crystle_power = null;
			// The held crystal is swapped for a throw prefab under the game board. It starts above
			// the old position (x -3, y +7 in landscape-left; x 0, y +5 otherwise) and flies to
			// the target block in 0.4 or 0.7 scaled seconds.
			this.boss_play_crystle_power = (UnityEngine.Object.Instantiate(Resources.Load("GamePlay/boss_throw_crystle_power1")) as GameObject);
			// destroyCrystlePower checks this name to know it is the thrown crystal, and then
			// plays the blast and the laugh.
			this.boss_play_crystle_power.name = "boss_throw_crystle_power1";
			this.boss_play_crystle_power.transform.SetParent(GameProcess.instance.gameBoard.transform);
			if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
			{
				this.boss_play_crystle_power.transform.position = new Vector3(-3f, v.y + 7f, v.z);
				iTween.MoveTo(this.boss_play_crystle_power, iTween.Hash(new object[]
				{
					"x",
					bm._Block.position.x,
					"y",
					bm._Block.position.y,
					"time",
					GamePlay.TimeDecreaseFactor * 0.4f,
					"easeType",
					iTween.EaseType.linear,
					"oncompletetarget",
					base.gameObject,
					"oncomplete",
					"destroyCrystlePower",
					"ignoretimescale",
					false
				}));
			}
			else
			{
				this.boss_play_crystle_power.transform.position = new Vector3(0f, v.y + 5f, v.z);
				iTween.MoveTo(this.boss_play_crystle_power, iTween.Hash(new object[]
				{
					"x",
					bm._Block.position.x,
					"y",
					bm._Block.position.y,
					"time",
					GamePlay.TimeDecreaseFactor * 0.7f,
					"easeType",
					iTween.EaseType.linear,
					"oncompletetarget",
					base.gameObject,
					"oncomplete",
					"destroyCrystlePower",
					"ignoretimescale",
					false
				}));
			}
		}
		else
		{
			this.destroyCrystlePower();
		}
	}

	/// <summary>
	/// Does nothing when no crystal exists. Only the thrown crystal brings the blast sound and the
	/// devil laugh; a held crystal is just removed.
	/// </summary>
	private void destroyCrystlePower()
	{
		if (this.boss_play_crystle_power != null)
		{
			if (this.boss_play_crystle_power.name == "boss_throw_crystle_power1")
			{
				base.StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.CrystalBallBlast, 0f));
				base.StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.Boss1_2AfterThrowLaugh, 0f));
				this.skeletonAnimation.state.ClearTracks();
				this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Devil_Laugh", false);
			}
			UnityEngine.Object.Destroy(this.boss_play_crystle_power);
			// Clearing the field before the failure check matters: Boss1LevelFail calls back into
			// this method, finds the field null and returns, so the recursion ends after one
			// round.
			this.boss_play_crystle_power = null;
			if (this.Boss1LevelFailFlag == 1)
			{
				this.Boss1LevelFail();
			}
		}
	}

	/// <summary>
	/// Runs 0.1 s into the cloud jump. It resets the parent's anchor and puts the boss at its
	/// on-cloud spot; the handler sets the final z once the jump ends.
	/// </summary>
	private void setPos()
	{
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			base.transform.parent.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 0f, 0f);
			base.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-450f, 30f, -650f);
		}
		else
		{
			base.transform.parent.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 0f, 0f);
			base.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 280f, -600f);
		}
	}

	/// <summary>
	/// Fall_Down isn't matched in the completion handler, so no further animation is chained after
	/// it.
	/// </summary>
	public void Boss1LevelComplete()
	{
		this.destroyCrystlePower();
		base.StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.BossFallDown, 0f));
		base.StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.BossHandShaking, 0f));
		this.skeletonAnimation.state.ClearTracks();
		this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Fall_Down", false);
		base.StartCoroutine("onCloudBlast");
	}

	/// <summary>
	/// The blast appears 0.1 s into the fall, and both clouds are hidden 0.1 s after that, all
	/// scaled by TimeDecreaseFactor.
	/// </summary>
	private IEnumerator onCloudBlast()
	{
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);
		Transform cloud_boss_jump = ParticleSpawner.ParticlePool.Spawn("cloud_blast");
		cloud_boss_jump.position = new Vector3(this.cloudBack.position.x, this.cloudBack.position.y, -5f);
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);
		this.cloudFront.gameObject.SetActive(false);
		this.cloudBack.gameObject.SetActive(false);
		yield break;
	}

	/// <summary>
	/// Ignored while a thunder shock plays. BossStuntsFlag 2 makes Boss1_Hit_Dizziness drop hits.
	/// The dizziness pose leads to a loop that continues until Boss1DizzinessEnd.
	/// </summary>
	public void Boss1Dizziness()
	{
		if (this.Thunder_ShockCount == 0)
		{
			GamePlay.instance.BossStuntsFlag = 2;
			this.destroyCrystlePower();
			this.Thunder_ShockCount = 0;
			this.skeletonAnimation.state.ClearTracks();
			this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Dizziness_Pose", false);
		}
	}

	/// <summary>
	/// Skipped during a thunder shock. The reverse animation returns to idle through the handler,
	/// and drip particles spawn 1 unit above the boss at z -7.25.
	/// </summary>
	public void Boss1DizzinessEnd()
	{
		if (!this.skeletonAnimation.state.ToString().Equals("Boss_Blue_Hit_By_Thunder_Shock"))
		{
			// Uses this object's own AudioSource, which cuts off any clip it is already playing.
			this.PlayClip(GamePlaySounds.instance.BossMouth);
			this.skeletonAnimation.state.ClearTracks();
			this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Dizziness_Reverse", false);
			Transform transform = ParticleSpawner.ParticlePool.Spawn("boss_face_drops");
			transform.position = new Vector3(base.transform.position.x, base.transform.position.y + 1f, -7.25f);
		}
	}

	/// <summary>
	/// The flag stays set. If a shock is playing, only the flag changes, and the handler calls this
	/// again when the shock ends. From then on, every third idle loop alternates the laugh and the
	/// happy jump.
	/// </summary>
	public void Boss1LevelFail()
	{
		this.Boss1LevelFailFlag = 1;
		if (!this.skeletonAnimation.state.ToString().Equals("Boss_Blue_Hit_By_Thunder_Shock"))
		{
			base.StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.Boss1_2LevelFail, 1f));
			this.destroyCrystlePower();
			this.skeletonAnimation.state.ClearTracks();
			this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Happy_Jump", false);
		}
	}

	/// <summary>
	/// Runs in two phases. With false, it records that power is being taken and creates a hidden
	/// crystal, which is revealed when the take-power animation ends; during a shock only the flag
	/// changes. With true, it clears that flag and, if a crystal exists or the help tutorial is at
	/// boss stage 2, swaps in the throw prefab and plays the up-throw at time scale 1.5. The next
	/// completion resets the scale to 1.
	/// </summary>
	public void BoosPowerThrow(bool PowerThrowFlag = false)
	{
		if (PowerThrowFlag)
		{
			this.BoosPowerThrowFlag = false;
			if (this.boss_play_crystle_power != null || (Constants.showHelp && GamePlay.instance.helpMatchBossStage == 2))
			{
				if (this.boss_play_crystle_power != null)
				{
					// Any earlier crystal is destroyed before a new one is made, so only one
					// exists at a time.
					UnityEngine.Object.Destroy(this.boss_play_crystle_power);
				}
				this.boss_play_crystle_power = (UnityEngine.Object.Instantiate(Resources.Load("GamePlay/boss_throw_crystle_power")) as GameObject);
				this.boss_play_crystle_power.transform.SetParent(GamePlayUI.instance.TopPanel.transform);
				if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
				{
					this.boss_play_crystle_power.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-545f, 150f, -600f);
				}
				else
				{
					this.boss_play_crystle_power.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-95f, 405f, -600f);
				}
				this.boss_play_crystle_power.transform.localScale = Vector3.one;
				base.StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.ThrowUpSide, 1f));
				base.StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.BossMakePower, 0f));
				this.skeletonAnimation.state.ClearTracks();
				this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Power_Throw_Up_Side", false);
				this.skeletonAnimation.timeScale = 1.5f;
			}
		}
		else
		{
			this.BoosPowerThrowFlag = true;
			if (this.Thunder_ShockCount == 0)
			{
				this.skeletonAnimation.state.ClearTracks();
				this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Take_Power_From_Back_Side", false);
				if (this.boss_play_crystle_power != null)
				{
					UnityEngine.Object.Destroy(this.boss_play_crystle_power);
				}
				this.boss_play_crystle_power = (UnityEngine.Object.Instantiate(Resources.Load("GamePlay/boss_play_crystle_power")) as GameObject);
				this.boss_play_crystle_power.transform.SetParent(GamePlayUI.instance.TopPanel.transform);
				if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
				{
					this.boss_play_crystle_power.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-550f, 140f, -600f);
				}
				else
				{
					this.boss_play_crystle_power.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-100f, 400f, -600f);
				}
				this.boss_play_crystle_power.transform.localScale = Vector3.one;
				// Kept hidden until onCrystlePowerShow(true), so the skeleton's ball and the
				// object are never seen together.
				this.boss_play_crystle_power.SetActive(false);
			}
		}
	}

	private void OnDestroy()
	{
		if (this.boss_play_crystle_power != null)
		{
			UnityEngine.Object.Destroy(this.boss_play_crystle_power);
		}
		this.cloudFront.gameObject.GetComponent<Canvas>().sortingOrder = 0;
		this.skeletonAnimation.state.Complete -= this.Boss1AnimationsCompleteCallbacks;
	}

	/// <summary>
	/// Completion events before Boss1Entry are ignored. Every later completion first sets the time
	/// scale back to 1, undoing Start's scaling and the 1.5 from a power throw.
	/// </summary>
	private void Boss1AnimationsCompleteCallbacks(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		if (this.Boss1Entry)
		{
			this.skeletonAnimation.timeScale = 1f;
			if (state.ToString().Equals("Boss_Blue_Jump_On_Cloud"))
			{
				if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
				{
					base.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-450f, 30f, -600f);
				}
				else
				{
					base.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 280f, -600f);
				}
				// The boss is placed for good, bossObj is shown and play is unpaused, ending the
				// entry sequence.
				GamePlayUI.instance.TopPanel.transform.Find("bossObj").gameObject.SetActive(true);
				base.StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.Boss1_2Laugh, 0f));
				GamePlayUI.instance.isGamePaused = false;
				this.skeletonAnimation.state.ClearTracks();
				this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Devil_Laugh", false);
				return;
			}
			// Each of these one-shot animations ends in idle. The ball slots are made opaque
			// again, and the hit and shock counters are cleared.
			if (state.ToString().Equals("Boss_Blue_Devil_Laugh") || state.ToString().Equals("Boss_Blue_Idle_Eye_Blink") || state.ToString().Equals("Boss_Blue_Idle_Eye_Movement") || state.ToString().Equals("Boss_Blue_Happy_Jump") || state.ToString().Equals("Boss_Blue_Dizziness_Reverse") || state.ToString().Equals("Boss_Blue_Power_Throw_Up_Side") || state.ToString().Equals("Boss_Blue_Hit_Reverse"))
			{
				this.skeletonAnimation.Skeleton.Slots.Find((Slot obj) => obj.Data.name == "Ball_Front").SetColor(new Color(1f, 1f, 1f, 1f));
				this.skeletonAnimation.Skeleton.Slots.Find((Slot obj) => obj.Data.name == "Ball_Center").SetColor(new Color(1f, 1f, 1f, 1f));
				this.skeletonAnimation.Skeleton.Slots.Find((Slot obj) => obj.Data.name == "Ball_Back").SetColor(new Color(1f, 1f, 1f, 1f));
				this.Boss1_Hit_DizzinessFlag = 0;
				this.Thunder_ShockCount = 0;
				this.skeletonAnimation.state.ClearTracks();
				this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Idle", true);
				return;
			}
			// A looping idle fires a completion each cycle, and BossIdleCount counts them. Every
			// 3rd cycle plays the failure alternation or an eye blink; every 5th plays eye
			// movement only if idle is still current. At 3, 6 and 9 the boss blinks, at 5 and 10
			// it moves its eyes, and at 15 only the blink plays, because the second check sees the
			// animation just set.
			if (state.ToString().Equals("Boss_Blue_Idle"))
			{
				this.BossIdleCount++;
				if (this.BossIdleCount % 3 == 0)
				{
					if (this.Boss1LevelFailFlag == 1)
					{
						this.Boss1LevelFailFlag = 2;
						this.skeletonAnimation.state.ClearTracks();
						this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Devil_Laugh", false);
					}
					else if (this.Boss1LevelFailFlag == 2)
					{
						this.Boss1LevelFailFlag = 1;
						this.skeletonAnimation.state.ClearTracks();
						this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Happy_Jump", false);
					}
					else
					{
						this.skeletonAnimation.state.ClearTracks();
						this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Idle_Eye_Blink", false);
					}
				}
				if (this.BossIdleCount % 5 == 0 && state.ToString().Equals("Boss_Blue_Idle"))
				{
					base.StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.BossEyeMovement, 0f));
					this.skeletonAnimation.state.ClearTracks();
					this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Idle_Eye_Movement", false);
					return;
				}
			}
			else
			{
				// The dizziness loop keeps running; only Boss1DizzinessEnd or a shock ends it.
				if (state.ToString().Equals("Boss_Blue_Dizziness_Loop"))
				{
					return;
				}
				// Clearing the counter first lets Boss1Dizziness run, and dropping
				// BoosPowerThrowFlag makes later hits use the plain animations. A pending failure
				// then resumes.
				if (state.ToString().Equals("Boss_Blue_Hit_By_Thunder_Shock"))
				{
					this.Thunder_ShockCount = 0;
					this.BoosPowerThrowFlag = false;
					this.Boss1Dizziness();
					GamePlay.instance.BossDizzinessFlag = 2;
					if (this.Boss1LevelFailFlag == 1)
					{
						this.Boss1LevelFail();
						return;
					}
				}
				else if (state.ToString().Equals("Boss_Blue_Dizziness_Pose"))
				{
					this.PlayClip(GamePlaySounds.instance.BossDizzinessPose);
					this.skeletonAnimation.state.ClearTracks();
					this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Dizziness_Loop", true);
					return;
				}
				else if (state.ToString().Equals("Boss_Blue_Hit_Pose"))
				{
					// Hit pose done: if no hits are left, reverse to idle, otherwise keep looping.
					this.Boss1_Hit_DizzinessFlag--;
					if (this.Boss1_Hit_DizzinessFlag <= 0)
					{
						this.skeletonAnimation.state.ClearTracks();
						this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Hit_Reverse", false);
						return;
					}
					this.skeletonAnimation.state.ClearTracks();
					this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Hit_Loop", true);
					return;
				}
				else if (state.ToString().Equals("Boss_Blue_Hit_Pose_With_Power"))
				{
					this.Boss1_Hit_DizzinessFlag--;
					if (this.Boss1_Hit_DizzinessFlag <= 0)
					{
						this.skeletonAnimation.state.ClearTracks();
						this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Hit_Reverse_With_Power", false);
						return;
					}
					this.skeletonAnimation.state.ClearTracks();
					this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Hit_Loop_With_Power", true);
					return;
				}
				else if (state.ToString().Equals("Boss_Blue_Hit_Reverse_With_Power"))
				{
					this.onCrystlePowerShow(true);
					this.skeletonAnimation.state.ClearTracks();
					this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Play_With_Power", true);
					return;
				}
				else if (state.ToString().Equals("Boss_Blue_Hit_Loop_With_Power"))
				{
					// The loop keeps playing while hits remain; each finished cycle uses up one.
					this.Boss1_Hit_DizzinessFlag--;
					if (this.Boss1_Hit_DizzinessFlag <= 0)
					{
						this.skeletonAnimation.state.ClearTracks();
						this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Hit_Reverse_With_Power", false);
						return;
					}
				}
				else if (state.ToString().Equals("Boss_Blue_Hit_Loop"))
				{
					this.Boss1_Hit_DizzinessFlag--;
					if (this.Boss1_Hit_DizzinessFlag <= 0)
					{
						this.skeletonAnimation.state.ClearTracks();
						this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Hit_Reverse", false);
						return;
					}
				}
				else if (state.ToString().Equals("Boss_Blue_Take_Power_From_Back_Side"))
				{
					// Taking power finished: the crystal object is revealed and the skeleton's
					// ball slots are hidden.
					this.skeletonAnimation.state.ClearTracks();
					this.skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Play_With_Power", true);
					this.onCrystlePowerShow(true);
				}
			}
		}
	}

	/// <summary>
	/// true shows the crystal object and sets the three Ball slots to alpha 0; false hides the
	/// object and makes the slots opaque. Either way, only one version of the ball is visible.
	/// </summary>
	private void onCrystlePowerShow(bool flag = true)
	{
		if (flag)
		{
			if (this.boss_play_crystle_power != null)
			{
				this.boss_play_crystle_power.SetActive(true);
			}
			this.skeletonAnimation.Skeleton.Slots.Find((Slot obj) => obj.Data.name == "Ball_Front").SetColor(new Color(1f, 1f, 1f, 0f));
			this.skeletonAnimation.Skeleton.Slots.Find((Slot obj) => obj.Data.name == "Ball_Center").SetColor(new Color(1f, 1f, 1f, 0f));
			this.skeletonAnimation.Skeleton.Slots.Find((Slot obj) => obj.Data.name == "Ball_Back").SetColor(new Color(1f, 1f, 1f, 0f));
			return;
		}
		if (this.boss_play_crystle_power != null)
		{
			this.boss_play_crystle_power.SetActive(false);
		}
		this.skeletonAnimation.Skeleton.Slots.Find((Slot obj) => obj.Data.name == "Ball_Front").SetColor(new Color(1f, 1f, 1f, 1f));
		this.skeletonAnimation.Skeleton.Slots.Find((Slot obj) => obj.Data.name == "Ball_Center").SetColor(new Color(1f, 1f, 1f, 1f));
		this.skeletonAnimation.Skeleton.Slots.Find((Slot obj) => obj.Data.name == "Ball_Back").SetColor(new Color(1f, 1f, 1f, 1f));
	}

	/// <summary>
	/// Does nothing while sound is disabled; otherwise it replaces whatever this AudioSource is
	/// playing.
	/// </summary>
	private void PlayClip(AudioClip CurrentClip)
	{
		if (AudioManager.isSoundEnabled)
		{
			if (this.CurrentAudioSource.isPlaying)
			{
				this.CurrentAudioSource.Stop();
			}
			this.CurrentAudioSource.clip = CurrentClip;
			this.CurrentAudioSource.Play();
		}
	}

	/// <summary>
	/// Same as PlayClip after a delay scaled by TimeDecreaseFactor; with sound disabled it returns
	/// without waiting.
	/// </summary>
	private IEnumerator DelayedPlayClip(AudioClip CurrentClip, float Delay)
	{
		if (AudioManager.isSoundEnabled)
		{
			yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * Delay);
			if (this.CurrentAudioSource.isPlaying)
			{
				this.CurrentAudioSource.Stop();
			}
			this.CurrentAudioSource.clip = CurrentClip;
			this.CurrentAudioSource.Play();
		}
		yield break;
	}

	public static Boss1AnimationController instance = null;

	/// <summary>
	/// Start overwrites this with the SkeletonAnimation on this object.
	/// </summary>
	public SkeletonAnimation skeletonAnimation;

	[HideInInspector]
	public bool Boss1Entry;

	[HideInInspector]
	public int Boss1LevelFailFlag;

	private Transform BossShip;

	/// <summary>
	/// Counts idle loop completions; only its remainders modulo 3 and 5 are used.
	/// </summary>
	private int BossIdleCount;

	/// <summary>
	/// The single crystal instance: the held prefab, the up-throw prefab, or the thrown one named
	/// boss_throw_crystle_power1.
	/// </summary>
	private GameObject boss_play_crystle_power;

	private AudioSource CurrentAudioSource;

	private Transform cloudFront;

	private Transform cloudBack;

	/// <summary>
	/// Pending hit reactions, raised per hit and lowered per finished hit pose or loop.
	/// </summary>
	public int Boss1_Hit_DizzinessFlag;

	/// <summary>
	/// 1 while the thunder shock animation plays, otherwise 0.
	/// </summary>
	private int Thunder_ShockCount;

	/// <summary>
	/// True after BoosPowerThrow(false), until a throw or the end of a shock; it selects the
	/// with-power hit animations.
	/// </summary>
	private bool BoosPowerThrowFlag;
}
