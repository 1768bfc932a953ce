/*
 * Drives the orange boss's Spine skeleton and its crystal-power props through one level, from the
 * ship's entry until the level is won or lost. Start places the boss and the ship for the current
 * orientation, then moveBossUP runs the intro. The intro pauses play, moves the ship along a path,
 * and calls BossUPComplete, which sets Boss2Entry. From then on Boss2AnimationsCompleteCallbacks
 * chains each finished animation to the next one, using the shared hit, thunder and failure
 * counters. Outside calls such as hits, power clicks, power throws, thunder, dizziness, level
 * complete and level fail interrupt track 0 and set those counters, and the chain carries on from
 * there.
 */
using System;
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LannoLin.Controllers;

/// <summary>
/// Single-instance component on the boss object. All animation runs on track 0, and every branch
/// checks the text form of the animation state against animation names.
/// </summary>
public class Boss2AnimationController : MonoBehaviour
{
	//Singleton static variable
	public static Boss2AnimationController instance = null;
	
	//Skelton variable
	public Spine.Unity.SkeletonAnimation skeletonAnimation;

	//Other public variables
	[HideInInspector]
	public bool Boss2Entry;
	/// <summary>
	/// Failure state: 0 means not failed, 1 means failed with the happy jump next, 2 means the
	/// devil laugh next. The idle branch of the callback flips it between 1 and 2.
	/// </summary>
	[HideInInspector]
	public int Boss2LevelFailFlag;

	/// <summary>
	/// Ship child found under the top panel's BossContainer. The path tween moves its parent, not
	/// the ship itself.
	/// </summary>
	private Transform BossShip;
	
	//Private variables
	private int BossIdleCount;
	/// <summary>
	/// The one crystal prop the boss owns at a time: held, thrown up, or thrown down. It is
	/// destroyed before any replacement is created.
	/// </summary>
	private GameObject boss_play_crystle_power;
	/// <summary>
	/// Single source used by the private PlayClip, so a new boss voice clip cuts off the previous
	/// one.
	/// </summary>
	private AudioSource CurrentAudioSource;
	/// <summary>
	/// Front cloud canvas: its sorting order is 0 before landing and 1 after BossUPComplete, and it
	/// is reset to 0 in OnDestroy.
	/// </summary>
	private Transform cloudFront;
	private Transform cloudBack;
    /// <summary>
    /// Count of hits still to be shown. Each hit adds one, each completed hit pose or loop takes
    /// one off, and when it reaches 0 or less the reverse plays.
    /// </summary>
    public int Boss2_Hit_DizzinessFlag;
	/// <summary>
	/// Set to 1 while the thunder shock animation plays; it blocks Boss2Dizziness and the
	/// take-power branch of BoosPowerThrow until that animation completes.
	/// </summary>
	private int Thunder_ShockCount;
	/// <summary>
	/// True from a take-power call until the next throw or thunder completion. While true,
	/// Boss2_Hit_Dizziness uses the with-power hit animations.
	/// </summary>
	private bool BoosPowerThrowFlag;
	
	//Awake function
	public void Awake()
	{
		//Check if instance is already exist
		if (instance == null)
		{
			//Singleton instance
			instance = this;
		}
		else
		{
			//Destroy gameobject
			Destroy(gameObject);
			// The early return leaves the duplicate doing nothing more in Awake.
			return;
		}
	}

    //Start function
	void Start()
	{
		// Timescale is the game timescale times the speed factor. The complete callback sets it
		// back to 1 only after Boss2Entry is set, so the intro idle runs at this speed.
		skeletonAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();
		skeletonAnimation.timeScale = Time.timeScale * GamePlay.SpeedIncreaseFactor;
		CurrentAudioSource = GetComponent<AudioSource>();
		// The ship is shown here and hidden again in BossUPComplete after its path ends.
		BossShip = GamePlayUI.instance.TopPanel.transform.Find("BossContainer/BossShip");
		BossShip.gameObject.SetActive(true);
		// Both orientations use the same boss position and idle animation; only the ship container
		// position differs.
		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0,-150,-650);
			skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Idle", true);
			BossShip.parent.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(1015,-175,0);
			BossShip.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0,0,-600);
		}
		else
		{
			transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0,-150,-650);
			skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Idle", true);
			BossShip.parent.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(815,-375,0);
			BossShip.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0,0,-600);
		}
		// Started by name, as a string, so it could be stopped by the same name.
		StartCoroutine("moveBossUP");
		// The subscription drives the whole animation chain and is removed in OnDestroy.
		skeletonAnimation.state.Complete += Boss2AnimationsCompleteCallbacks;

		cloudFront = GamePlayUI.instance.TopPanel.transform.Find("cloudFront");
		cloudBack = GamePlayUI.instance.TopPanel.transform.Find("cloudBack");
		// Starts at 0 and is raised to 1 on landing.
		cloudFront.gameObject.GetComponent<Canvas>().sortingOrder = 0;
	}

	/// <summary>
	/// Plays the afraid pose with a queued looping afraid animation. It is skipped during any
	/// dizziness animation (matched with Contains, so pose, loop and reverse), while holding or
	/// taking power, and during the thunder shock.
	/// </summary>
	public void OnPowerClick()
	{
		if(!skeletonAnimation.state.ToString().Contains("Boss_Orange_Dizziness"))
		{
			if(!skeletonAnimation.state.ToString().Equals("Boss_Orange_Play_With_Power"))
			{
				if(!skeletonAnimation.state.ToString().Equals("Boss_Orange_Take_Power_From_Back_Side"))
				{
					if(!skeletonAnimation.state.ToString().Equals("Boss_Orange_Hit_By_Thunder_Shock"))
					{
						// The loop is queued with delay 0, so it starts once the one-shot pose
						// ends. The afraid animations have no branch in the complete callback, so
						// the queue alone carries them on.
						skeletonAnimation.state.ClearTracks();
						skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Afraid_Pose", false);
						skeletonAnimation.state.AddAnimation(0, "Boss_Orange_Afraid_Loop", true, 0);
						GamePlaySounds.instance.transform.audio_playOneShot(GamePlaySounds.instance.BossShocking);
					}
				}
			}
		}
	}

	/// <summary>
	/// Contains matches the afraid pose, loop and reverse. The reverse then runs with a looping
	/// idle queued after it.
	/// </summary>
	public void OnPowerComplete()
	{
		if(skeletonAnimation.state.ToString().Contains("Boss_Orange_Afraid"))
		{
			skeletonAnimation.state.ClearTracks();
			skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Afraid_Reverse", false);
			skeletonAnimation.state.AddAnimation(0, "Boss_Orange_Idle", true, 0);
		}
	}
	
	//Intro animation of the boss
	private IEnumerator moveBossUP()
	{
		// Total intro flight time before scaling. With help on screen the wait drops from 1 to 0.5
		// and the flight from 4 to 3; for example, with a factor of 1 that is 3.5 seconds instead
		// of 5.
		float BossShipUPTime = 4;
		if(GamePlayUI.instance.isHelpOnScreen)
		{
			yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
			BossShipUPTime = 3;
		}
		else
		{
			yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1f);
		}
		// Play stays paused until the jump-on-cloud animation completes, and the callback unpauses
		// it there.
		GamePlayUI.instance.isGamePaused = true;
		if(AudioManager.isSoundEnabled)
		{
			GamePlayUI.instance.GetComponent<AudioSource>().PlayOneShot(GamePlaySounds.instance.ShipEntry);
		}
		StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.ShipFanVoice, 1.5f));
		StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.ShipVoiceLoop, 1.5f));
		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			// The tween calls BossUPComplete on this object by name when the path ends. The
			// landscape and portrait calls differ only in the path used.
			iTween.MoveTo(BossShip.parent.gameObject,iTween.Hash("path", iTweenPath.GetPath("BossShipPathL"),"time",GamePlay.TimeDecreaseFactor * BossShipUPTime,"easeType",iTween.EaseType.linear,"oncompletetarget",gameObject,"oncomplete","BossUPComplete","ignoretimescale",false,"isLocal",false));
		}
		else
		{
			iTween.MoveTo(BossShip.parent.gameObject,iTween.Hash("path", iTweenPath.GetPath("BossShipPath"),"time",GamePlay.TimeDecreaseFactor * BossShipUPTime,"easeType",iTween.EaseType.linear,"oncompletetarget",gameObject,"oncomplete","BossUPComplete","ignoretimescale",false,"isLocal",false));
		}
	}

    /// <summary>
    /// Hit reaction, run as a coroutine after a delay of 1.1 times the scaled time. It does nothing
    /// while BossStuntsFlag is 2, which Boss2Dizziness sets.
    /// </summary>
    public IEnumerator Boss2_Hit_Dizziness()
    {
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1.1f);
        // While the boss holds power, the with-power hit is used and the coroutine ends, so the
        // plain-hit check below is skipped.
        if (GamePlay.instance.BossStuntsFlag != 2)
        {
            if (BoosPowerThrowFlag)
            {
                if (skeletonAnimation.state.ToString().Equals("Boss_Orange_Play_With_Power") || skeletonAnimation.state.ToString().Equals("Boss_Orange_Hit_Pose_With_Power"))
                {
					// A hit during a hit-with-power pose only adds to the count, and the pose is
					// not restarted. Otherwise it switches to the hit pose and hides the separate
					// crystal so the skeleton's own ball shows.
					Boss2_Hit_DizzinessFlag ++;
					if(!skeletonAnimation.state.ToString().Equals("Boss_Orange_Hit_Pose_With_Power"))
					{
						skeletonAnimation.state.ClearTracks();
						skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Hit_Pose_With_Power", false);
						onCrystlePowerShow(false);
					}
					yield break;
                }
                else if (skeletonAnimation.state.ToString().Equals("Boss_Orange_Take_Power_From_Back_Side"))
                {
                    Boss2_Hit_DizzinessFlag ++;
					if(!skeletonAnimation.state.ToString().Equals("Boss_Orange_Hit_Pose_With_Power"))
					{
						skeletonAnimation.state.ClearTracks();
						skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Hit_Pose_With_Power", false);
						onCrystlePowerShow(false);
					}
					yield break;
                }
            }
            // A new hit pose starts only from a count of 0 and outside the hit and throw
            // animations. Example: two hits during idle raise the count to 2. When the pose
            // completes it drops to 1 and Hit_Loop plays; after one loop it is 0, Hit_Reverse
            // plays, and then idle resets the count.
            if ((Boss2_Hit_DizzinessFlag == 0) 
			&& (!(skeletonAnimation.state.ToString().Equals("Boss_Orange_Hit_Pose"))) 
			&& (!(skeletonAnimation.state.ToString().Equals("Boss_Orange_Power_Throw_Up_Side"))) 
			&& (!(skeletonAnimation.state.ToString().Equals("Boss_Orange_Hit_Loop_With_Power"))) 
			&& (!(skeletonAnimation.state.ToString().Equals("Boss_Orange_Hit_Reverse_With_Power"))))
            {
                Boss2_Hit_DizzinessFlag++;
                skeletonAnimation.state.ClearTracks();
                skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Hit_Pose", false);
            }
            else
            {
                // Hits during an ongoing reaction lengthen it by one more loop.
                Boss2_Hit_DizzinessFlag++;
            }
        }
    }

	//After entry complete
	private void BossUPComplete()
	{
		// Boss2Entry must be set before the jump animation completes, or the complete callback
		// ignores it and the chain never starts.
		iTween.Stop(BossShip.gameObject);
		BossShip.gameObject.SetActive(false);
		Boss2Entry = true;
		StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.BossJumpOnCloud, 0));
		skeletonAnimation.state.ClearTracks();
		skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Jump_On_Cloud", false);
		// Both are delayed by the scaled time: the position is fixed at 0.1 and the cloud reacts
		// at 0.5.
		Invoke("setPos", 0.1f * GamePlay.TimeDecreaseFactor);
		Invoke("onCloudJump", 0.5f * GamePlay.TimeDecreaseFactor);
		// The front cloud sorts above canvases at order 0 once the boss has landed.
		cloudFront.gameObject.GetComponent<Canvas>().sortingOrder = 1;
	}

	/// <summary>
	/// Shakes the two clouds in opposite directions for 0.3 of scaled time and spawns the landing
	/// particle at the back cloud's x and y.
	/// </summary>
	private void onCloudJump()
	{
		iTween.ShakePosition(cloudFront.gameObject, iTween.Hash("x",0.02f, "y", 0.02f, "time",GamePlay.TimeDecreaseFactor * 0.3f));
		iTween.ShakePosition(cloudBack.gameObject, iTween.Hash("x",-0.02f, "y", -0.02f, "time",GamePlay.TimeDecreaseFactor * 0.3f));
		Transform cloud_boss_jump = ParticleSpawner.ParticlePool.Spawn("cloud_boss_jump");
		cloud_boss_jump.position = new Vector3(cloudBack.position.x,cloudBack.position.y,-5);
		// The rect-position component is switched on only if the object has one.
		if(transform.GetComponent<UIRectPosition>() != null)
		{
			transform.GetComponent<UIRectPosition>().enabled = true;
		}
	}

	//Thunder shock callback
	public void BossThunderShock()
	{
		// Removes any crystal first. If the level has already failed, destroyCrystlePower may play
		// the fail animation, but this method then overrides it with the shock.
		destroyCrystlePower();
		// The shock's completion resets this to 0 and then starts dizziness.
		Thunder_ShockCount = 1;
		skeletonAnimation.state.ClearTracks();
		skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Hit_By_Thunder_Shock", false);
	}

	//When boss throw crystle power
	public void onBossThrowCrystlePower(BlockManager bm)
	{
		// Only a thrown-up crystal that has a "crystle_throw_anim" child turns into a thrown-down
		// one; any other crystal is just removed.
		if(boss_play_crystle_power != null)
		{
			if(boss_play_crystle_power.transform.Find("crystle_throw_anim") != null)
			{
				StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.ThrowDownSide, 0));
				GamePlay.instance.BossThrowCrystlePowerFlag = true;
				Vector3 vector3 = boss_play_crystle_power.transform.position;
				Destroy(boss_play_crystle_power);
				boss_play_crystle_power = null;
				// The new crystal takes this explicit name so that destroyCrystlePower knows it is
				// a thrown-down one and plays the blast.
				boss_play_crystle_power = (GameObject)Instantiate(Resources.Load("GamePlay/boss_throw_crystle_power1"));
				boss_play_crystle_power.name = "boss_throw_crystle_power1";
				boss_play_crystle_power.transform.SetParent(GameProcess.instance.gameBoard.transform);
				if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
				{
					// It starts at a fixed x, above the old crystal's position, and flies linearly
					// to the target block. Landscape uses x -3, y +7 and 0.4 of scaled time;
					// portrait uses x 0, y +5 and 0.7.
					boss_play_crystle_power.transform.position = new Vector3(-3,vector3.y + 7,vector3.z);
					iTween.MoveTo(boss_play_crystle_power,iTween.Hash("x",bm._Block.position.x, "y", bm._Block.position.y, "time",GamePlay.TimeDecreaseFactor * 0.4f, "easeType", iTween.EaseType.linear, "oncompletetarget",gameObject,"oncomplete","destroyCrystlePower","ignoretimescale",false));
				}
				else
				{
					boss_play_crystle_power.transform.position = new Vector3(0,vector3.y + 5,vector3.z);
					iTween.MoveTo(boss_play_crystle_power,iTween.Hash("x",bm._Block.position.x, "y", bm._Block.position.y, "time",GamePlay.TimeDecreaseFactor * 0.7f, "easeType", iTween.EaseType.linear, "oncompletetarget",gameObject,"oncomplete","destroyCrystlePower","ignoretimescale",false));
				}
			}
			else
			{
				destroyCrystlePower();			
			}
		}
		else
		{
			destroyCrystlePower();
		}
	}

	/// <summary>
	/// Removes the current crystal. A thrown-down crystal also plays the blast and laugh and
	/// switches the boss to the devil laugh.
	/// </summary>
	private void destroyCrystlePower()
	{
		if(boss_play_crystle_power != null)
		{
			if(boss_play_crystle_power.name == "boss_throw_crystle_power1")
			{
				StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.CrystalBallBlast, 0));
				StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.Boss1_2AfterThrowLaugh, 0));
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Devil_Laugh", false);
			}
			Destroy(boss_play_crystle_power);
			// Nulling before the fail check lets Boss2LevelFail call back here without looping,
			// because the inner call finds null and returns.
			boss_play_crystle_power = null;
			// The fail animation is played here, after the crystal is gone, so a failure during a
			// throw ends with the happy jump and not the devil laugh.
			if (Boss2LevelFailFlag == 1) {
				Boss2LevelFail ();
			}
		}
	}
	/// <summary>
	/// Resets the parent's anchored position and sets the boss's landing spot for the orientation.
	/// The jump's completion sets the same spot again; only the z value differs in landscape.
	/// </summary>
	private void setPos()
	{
		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			transform.parent.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0,0,0);
			transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-450,30,-650);
		}
		else
		{
			transform.parent.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0,0,0);
			transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0,280,-600);
		}
	}

	//when boss level complete
	public void Boss2LevelComplete()
	{
		// Removes the crystal, plays the fall sounds and the fall animation, and then bursts the
		// clouds. The fall animation has no branch in the callback, so no further animation is
		// chained after it.
		destroyCrystlePower();
		StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.BossFallDown, 0));
		StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.BossHandShaking, 0));
		skeletonAnimation.state.ClearTracks();
		skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Fall_Down", false);
		// Started by name; the two 0.1 waits put the cloud blast particle before the clouds are
		// hidden.
		StartCoroutine("onCloudBlast");
	}

	/// <summary>
	/// Spawns the blast particle at the back cloud's position, then hides both clouds.
	/// </summary>
	private IEnumerator onCloudBlast()
	{
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);
		Transform cloud_boss_jump = ParticleSpawner.ParticlePool.Spawn("cloud_blast");
		cloud_boss_jump.position = new Vector3(cloudBack.position.x,cloudBack.position.y,-5);
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);
		cloudFront.gameObject.SetActive(false);
		cloudBack.gameObject.SetActive(false);
	}

	//When boss got dizziness
	public void Boss2Dizziness()
	{
        // Ignored while a thunder shock is playing. The shock's own completion sets the count back
        // to 0 and calls this method again.
        if(Thunder_ShockCount == 0)
        {
            GamePlay.instance.BossStuntsFlag = 2;
            destroyCrystlePower();
            Thunder_ShockCount = 0;
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Dizziness_Pose", false);
        }
	}

	//When boss dizziness get over
	public void Boss2DizzinessEnd()
	{
		// Plays the dizziness reverse with a sound and a face-drops particle just above the boss,
		// unless the thunder shock is playing.
		if(!skeletonAnimation.state.ToString().Equals("Boss_Orange_Hit_By_Thunder_Shock"))
		{
			PlayClip(GamePlaySounds.instance.BossMouth);
			skeletonAnimation.state.ClearTracks();
			skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Dizziness_Reverse", false);
			Transform boss_face_drops = ParticleSpawner.ParticlePool.Spawn("boss_face_drops");
			boss_face_drops.position = new Vector3(transform.position.x,transform.position.y + 1,-7.25f);
		}
	}

    /// <summary>
    /// Can run twice in a row: destroyCrystlePower calls back here while the flag is 1. Each run
    /// ends on the happy jump unless the thunder shock is playing.
    /// </summary>
    public void Boss2LevelFail()
	{
		// Set before the checks, so a shock that completes later still leads back here through the
		// callback.
		Boss2LevelFailFlag = 1;
		if(!skeletonAnimation.state.ToString().Equals("Boss_Orange_Hit_By_Thunder_Shock"))
		{
			StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.Boss1_2LevelFail,1f));
			destroyCrystlePower();
			skeletonAnimation.state.ClearTracks();
			skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Happy_Jump", false);
		}
	}
	//Boss power animation on power throw
	public void BoosPowerThrow(bool PowerThrowFlag = false)
	{
        // true throws the held crystal up; false makes the boss take a new crystal from behind.
        if (PowerThrowFlag)
        {
            // Cleared first, so hits from now on use the plain hit animations.
            BoosPowerThrowFlag = false;
            // The throw needs an existing crystal, except during the help match at boss stage 2,
            // where one is created anyway.
            if (boss_play_crystle_power != null || (Constants.showHelp && GamePlay.instance.helpMatchBoss2Stage == 2))
            {
                if(boss_play_crystle_power != null)
                {
                    Destroy(boss_play_crystle_power);
                }
                // Unity names this instance with a "(Clone)" suffix, so destroyCrystlePower does
                // not treat it as a thrown-down crystal.
                boss_play_crystle_power = (GameObject)Instantiate(Resources.Load("GamePlay/boss_throw_crystle_power"));
                boss_play_crystle_power.transform.SetParent(GamePlayUI.instance.TopPanel.transform);
                if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                {
                    boss_play_crystle_power.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-545,150,-600);
                }
                else
                {
                    boss_play_crystle_power.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-95,405,-600);
                }
                boss_play_crystle_power.transform.localScale = Vector3.one;
                StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.ThrowUpSide, 1f));
                StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.BossMakePower, 0f));
				skeletonAnimation.state.ClearTracks();
                skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Power_Throw_Up_Side", false);
                // Throw speed; any animation completion after entry sets the timescale back to 1.
                skeletonAnimation.timeScale = 1.5f;
            }
        }
        else
        {
            // Set even when a thunder shock blocks the animation below.
            BoosPowerThrowFlag = true;
            if(Thunder_ShockCount == 0)
            {
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Take_Power_From_Back_Side", false);
                if (boss_play_crystle_power != null)
                {
                    Destroy(boss_play_crystle_power);
                }
                // Created hidden. It appears only when the take-power animation completes and
                // onCrystlePowerShow(true) runs.
                boss_play_crystle_power = (GameObject)Instantiate(Resources.Load("GamePlay/boss_play_crystle_power"));
                boss_play_crystle_power.transform.SetParent(GamePlayUI.instance.TopPanel.transform);
                if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                {
                    boss_play_crystle_power.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-550,140,-600);
                }
                else
                {
                    boss_play_crystle_power.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-100,400,-600);
                }
                boss_play_crystle_power.transform.localScale = Vector3.one;
                boss_play_crystle_power.SetActive(false);
			}
        }
	}

	//When boss destroyed
	private void OnDestroy()
	{
		// Removes any leftover crystal, restores the front cloud's sorting order and unsubscribes
		// from the skeleton's Complete event.
		if(boss_play_crystle_power != null)
		{
			Destroy(boss_play_crystle_power);
		}
		cloudFront.gameObject.GetComponent<Canvas>().sortingOrder = 0;
		skeletonAnimation.state.Complete -= Boss2AnimationsCompleteCallbacks;
	}

	//Skeleton animation complete callback
	private void Boss2AnimationsCompleteCallbacks(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		// Every completion before Boss2Entry is ignored, including idle loops during the intro.
		if(Boss2Entry)
		{
		// Resets any throw speed or start speed for whatever comes next.
		skeletonAnimation.timeScale = 1;
	        
			// Landing ends the intro: the boss is repositioned, bossObj is shown, play is
			// unpaused, and the laugh starts.
			if (state.ToString().Equals("Boss_Orange_Jump_On_Cloud"))
			{
				if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
				{
					transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-450,30,-600);
				}
				else
				{
					transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0,280,-600);
				}
				GamePlayUI.instance.TopPanel.transform.Find("bossObj").gameObject.SetActive(true);
				StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.Boss1_2Laugh, 0f));
				// Undoes the pause set in moveBossUP.
				GamePlayUI.instance.isGamePaused = false;
	            skeletonAnimation.state.ClearTracks();
	            skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Devil_Laugh", false);
			}
			else if ((state.ToString().Equals("Boss_Orange_Devil_Laugh"))|| 
				state.ToString().Equals("Boss_Orange_Idle_Eye_Blink") ||
				state.ToString().Equals("Boss_Orange_Idle_Eye_Movement") ||
				state.ToString().Equals("Boss_Orange_Happy_Jump") ||
				state.ToString().Equals("Boss_Orange_Dizziness_Reverse") ||
				state.ToString().Equals("Boss_Orange_Power_Throw_Up_Side") ||
				state.ToString().Equals("Boss_Orange_Hit_Reverse"))
			{
				// Returning to idle makes the three ball slots opaque again and clears the hit and
				// thunder counters.
				skeletonAnimation.Skeleton.Slots.Find(obj=>obj.Data.name == "Ball_Front").SetColor(new Color(1,1,1,1));
				skeletonAnimation.Skeleton.Slots.Find(obj=>obj.Data.name == "Ball_Center").SetColor(new Color(1,1,1,1));
				skeletonAnimation.Skeleton.Slots.Find(obj=>obj.Data.name == "Ball_Back").SetColor(new Color(1,1,1,1));
				Boss2_Hit_DizzinessFlag = 0;
				Thunder_ShockCount = 0;
				skeletonAnimation.state.ClearTracks();
			    skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Idle", true);
			}
            else if (state.ToString().Equals("Boss_Orange_Idle"))
            {
                // Complete fires on every loop of the looping idle, so this counts idle cycles.
                BossIdleCount ++;
                // Every third cycle replaces idle. After a fail it alternates between laugh and
                // happy jump (1 becomes 2 and plays the laugh, 2 becomes 1 and plays the jump);
                // otherwise it plays an eye blink.
                if (BossIdleCount % 3 == 0)
                {
					if (Boss2LevelFailFlag == 1)
					{
						Boss2LevelFailFlag = 2;
						skeletonAnimation.state.ClearTracks();
			            skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Devil_Laugh", false);
					}
					else if (Boss2LevelFailFlag == 2)
					{
						Boss2LevelFailFlag = 1;
						skeletonAnimation.state.ClearTracks();
			            skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Happy_Jump", false);
					}
					else
					{
			            skeletonAnimation.state.ClearTracks();
			            skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Idle_Eye_Blink", false);
					}
                }
                // The state check skips eye movement when the rule above has already switched
                // animations. Example: cycle 15 plays the blink, cycle 10 plays eye movement.
                if (BossIdleCount % 5 == 0 && state.ToString().Equals("Boss_Orange_Idle"))
                {
					StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.BossEyeMovement, 0));
                    skeletonAnimation.state.ClearTracks();
                    skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Idle_Eye_Movement", false);
                }
            }
			else if (state.ToString().Equals("Boss_Orange_Hit_By_Thunder_Shock"))
			{
				// Clears the shock so that Boss2Dizziness is allowed to start.
				Thunder_ShockCount = 0;
				BoosPowerThrowFlag = false;
				// Dizziness also sets BossStuntsFlag to 2, which blocks Boss2_Hit_Dizziness until
				// that flag changes.
				Boss2Dizziness();
				GamePlay.instance.BossDizzinessFlag = 2;
				if (Boss2LevelFailFlag == 1) {
					Boss2LevelFail ();
				}
			}
			else if (state.ToString().Equals("Boss_Orange_Dizziness_Pose"))
			{
				PlayClip(GamePlaySounds.instance.BossDizzinessPose);
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Dizziness_Loop", true);
			}
			else if (state.ToString().Equals("Boss_Orange_Hit_Pose"))
			{
				// The hit pose uses up one pending hit; any that remain continue as a looping hit,
				// or else the reverse plays.
				Boss2_Hit_DizzinessFlag --;
				if(Boss2_Hit_DizzinessFlag <= 0)
				{
					skeletonAnimation.state.ClearTracks();
					skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Hit_Reverse", false);
				}
				else
				{
					skeletonAnimation.state.ClearTracks();
					skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Hit_Loop", true);	
				}
			}
			else if (state.ToString().Equals("Boss_Orange_Hit_Pose_With_Power"))
			{
				Boss2_Hit_DizzinessFlag --;
				if(Boss2_Hit_DizzinessFlag <= 0)
				{
					skeletonAnimation.state.ClearTracks();
					skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Hit_Reverse_With_Power", false);
				}
				else
				{
					skeletonAnimation.state.ClearTracks();
					skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Hit_Loop_With_Power", true);	
				}
			}
			else if (state.ToString().Equals("Boss_Orange_Hit_Reverse_With_Power"))
			{
				// After the with-power reverse, the crystal prop is shown again and replaces the
				// skeleton's ball.
				onCrystlePowerShow(true);
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Play_With_Power", true);
			}
			else if (state.ToString().Equals("Boss_Orange_Hit_Loop_With_Power"))
			{
				// Each loop of the with-power hit uses up one hit; at 0 or less the reverse plays.
				Boss2_Hit_DizzinessFlag --;
				if(Boss2_Hit_DizzinessFlag <= 0)
				{
					skeletonAnimation.state.ClearTracks();
					skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Hit_Reverse_With_Power", false);
				}
			}
			else if (state.ToString().Equals("Boss_Orange_Hit_Loop") || state.ToString().Equals("Boss_Orange_Hit_Heavy_Loop"))
			{
				Boss2_Hit_DizzinessFlag --;
				if(Boss2_Hit_DizzinessFlag <= 0)
				{
					skeletonAnimation.state.ClearTracks();
					skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Hit_Reverse", false);
				}
			}
			else if (state.ToString().Equals("Boss_Orange_Take_Power_From_Back_Side"))
			{
				// Finishing the take-power animation shows the hidden crystal made in
				// BoosPowerThrow and starts the looping play-with-power.
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "Boss_Orange_Play_With_Power", true);
                onCrystlePowerShow(true);
			}
		}
	}

	/// <summary>
	/// true shows the crystal prop and makes the three ball slots transparent; false hides the prop
	/// and makes the slots opaque, so only one ball is visible at a time.
	/// </summary>
	private void onCrystlePowerShow(bool flag = true)
	{
        if (flag)
        {
            if (boss_play_crystle_power != null)
            {
                boss_play_crystle_power.SetActive(true);
            }
            skeletonAnimation.Skeleton.Slots.Find(obj => obj.Data.name == "Ball_Front").SetColor(new Color(1, 1, 1, 0));
            skeletonAnimation.Skeleton.Slots.Find(obj => obj.Data.name == "Ball_Center").SetColor(new Color(1, 1, 1, 0));
            skeletonAnimation.Skeleton.Slots.Find(obj => obj.Data.name == "Ball_Back").SetColor(new Color(1, 1, 1, 0));
        }
        else
        {
            if (boss_play_crystle_power != null)
            {
                boss_play_crystle_power.SetActive(false);
            }
            skeletonAnimation.Skeleton.Slots.Find(obj => obj.Data.name == "Ball_Front").SetColor(new Color(1, 1, 1, 1));
            skeletonAnimation.Skeleton.Slots.Find(obj => obj.Data.name == "Ball_Center").SetColor(new Color(1, 1, 1, 1));
            skeletonAnimation.Skeleton.Slots.Find(obj => obj.Data.name == "Ball_Back").SetColor(new Color(1, 1, 1, 1));
        }
    }

    //play audio
    private void PlayClip(AudioClip CurrentClip)
    {
        // Nothing plays when sound is off. Otherwise any clip playing is stopped before the new
        // one starts, because this source holds only one clip.
        if (AudioManager.isSoundEnabled)
        {
            if (CurrentAudioSource.isPlaying)
            {
                CurrentAudioSource.Stop();
            }
            CurrentAudioSource.clip = CurrentClip;
            CurrentAudioSource.Play();
        }
    }

    //play audio with some delay
    IEnumerator DelayedPlayClip(AudioClip CurrentClip, float Delay)
    {
        // The sound setting is checked once, before the scaled delay; the clip then replaces
        // whatever this source is playing.
        if (AudioManager.isSoundEnabled)
        {
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * Delay);
            if (CurrentAudioSource.isPlaying)
            {
                CurrentAudioSource.Stop();
            }
            CurrentAudioSource.clip = CurrentClip;
            CurrentAudioSource.Play();
        }
    }
}
