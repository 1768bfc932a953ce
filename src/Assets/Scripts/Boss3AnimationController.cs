/*
 * Runs the pink boss's entrance and reactions, along with its parrot companion or, in cage mode, a
 * dropping cage. Start places the boss ship, either spawns the cage or creates the parrot, and
 * positions everything by screen orientation. It then starts moveBossUP, which tweens the ship
 * along a path and calls BossUPComplete when the tween ends. Without a cage, the boss jumps onto
 * the cloud and timed Invokes bring the parrot in. With a cage, DropCage runs and this object
 * destroys itself. Two Spine Complete handlers act as transition tables that chain animations.
 * Gameplay calls feed them through shared flags, and every delay is scaled by
 * GamePlay.TimeDecreaseFactor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using Spine;
using LannoLin.Controllers;

/// <summary>
/// A single live instance is reachable through the static instance field, which Awake fills.
/// </summary>
public class Boss3AnimationController : MonoBehaviour
{
	//================ PUBLIC VAR ================ //
	public static Boss3AnimationController instance = null;
	/// <summary>
	/// Start overwrites this with the SkeletonAnimation on the same GameObject, so any value set in
	/// the Inspector is replaced.
	/// </summary>
	public SkeletonAnimation skeletonAnimation;
	/// <summary>
	/// Assigned only when cage mode is off, because only then is a parrot created; in cage mode it
	/// stays null.
	/// </summary>
	private SkeletonAnimation skeletonAnimationParrot;
	[HideInInspector]
	public bool Boss3Entry;	
	[HideInInspector]
	public int Boss3LevelFailFlag;
	
	//================ PRIVATE VAR ================ //
	private Transform BossShip;
	/// <summary>
	/// Counts completed Boss_Pink_Idle loops; the %3 and %5 tests in the boss handler pick
	/// variations from it.
	/// </summary>
	private int BossIdleCount = 0;
	/// <summary>
	/// Not random: the idle branch flips it between 0 and 1 so the two parrot idle variants take
	/// turns.
	/// </summary>
	private int randomNo;
	private AudioSource CurrentAudioSource;
	private Transform cloudFront;
	private Transform cloudBack;
	private GameObject ParrotChar;

	/// <summary>
	/// Number of hits still pending. Boss3_Hit_Dizziness increments it and each completed hit pose
	/// or loop decrements it; reaching zero or below plays a reverse. The idle-family completions
	/// reset it to 0.
	/// </summary>
	public int Boss3_Hit_DizzinessFlag = 0;
	/// <summary>
	/// BossThunderShock sets this to 1 and the completion of the shock animation sets it back to 0.
	/// While it is 1, Boss3Dizziness and the upward parrot throw are skipped.
	/// </summary>
	private int Thunder_ShockCount = 0;
	/// <summary>
	/// Set by BossThunderShock and cleared by the next onBossThrowCrystlePower or non-power
	/// BoosPowerThrow, so one thunder shock suppresses exactly one parrot power flight.
	/// </summary>
	private bool Thunder_ShockFlag = false;
	/// <summary>
	/// 0 outside the dizzy flight. Set to 1 when Fly_Up_At_Dizziness_Time ends and increased on
	/// every Fly_Down loop, so that every fifth loop blinks; the Boss_Pink_Dizziness_Reverse
	/// completion resets it.
	/// </summary>
	private int Flying_Eye_BlinkFlag = 0;
	/// <summary>
	/// True while the parrot has been thrown upward by the boss. The power order, ParrotPowerPose,
	/// the level end and the thunder-shock completion clear it.
	/// </summary>
	private bool BoosPowerThrowFlag = false;
	/// <summary>
	/// Stops ParrotUpSideMoveBy from stacking its relative move. ParrotDownSideMoveBy clears it,
	/// and so do the perch branches of the parrot handler, since setParrotPos restores an absolute
	/// position.
	/// </summary>
	public bool ParrotUpSideMoveByFlag = false;
	/// <summary>
	/// One counter shared by the idle, hold and left/right parrot loops, so the loops' %3 and %2
	/// picks interact.
	/// </summary>
	private int parrotIdleCnt = 0;

	//================ FUNCTIONS ================ //
	
	public void Awake()
	{
		// The first instance is kept; a later copy destroys its own GameObject.
		if (instance == null)
			instance = this;
		else
		{
			Destroy (gameObject);
			// Destroy takes effect at the end of the frame, so the return keeps this copy from
			// doing any more work in Awake.
			return;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		skeletonAnimation = GetComponent<SkeletonAnimation> ();
		// Combines the global time scale with the game speed factor; for example, Time.timeScale 1
		// with a factor of 2 plays the skeleton at 2×.
		skeletonAnimation.timeScale = Time.timeScale * GamePlay.SpeedIncreaseFactor;
		// The source used by PlayClip and DelayedPlayClip; starting a new clip on it cuts off the
		// previous one.
		CurrentAudioSource = GetComponent<AudioSource>();
		
		// The ship is looked up by path under TopPanel. If the path is not found, the lines that
		// follow throw.
		BossShip = GamePlayUI.instance.TopPanel.transform.Find ("BossContainer/BossShip");
		BossShip.gameObject.SetActive(true);
		// Baseline sort order; cage mode raises it below, and OnDestroy and DropCage set it back
		// to 0.
		BossShip.GetComponent<Canvas>().sortingOrder = 0;
		
		if(GamePlayUI.instance.IsCageMode)
		{
			// In cage mode the cage is a child of the ship so it rides the entry tween. The sort
			// orders put the cage (5) above the boss mesh (3), which is above the ship (2).
			GameObject cage = Singleton<StackManager>.Instance.SpawnPrefabFromResources ("Prefabs/GamePlay/cage", false);
			cage.name = "cage";
			cage.transform.SetParent(BossShip.transform);
			cage.transform.localScale = Vector3.one;
			RectTransform cage_rectTransform = cage.GetComponent<RectTransform> ();
			cage_rectTransform.anchoredPosition3D = new Vector3 (-53, -545, 0);
			
			// setting layer order :
			GetComponent<MeshRenderer>().sortingOrder = 3;
			cage.GetComponent<Canvas>().sortingOrder = 5;
			BossShip.GetComponent<Canvas>().sortingOrder = 2;
		}
		else
		{
			// The parrot is stored on GamePlayUI as well as locally. Its scale of 15 is the rest
			// size that destroyCrystlePower1 pulses down to 12.5 and back.
			GamePlayUI.instance.ParrotCharacter = (GameObject)Instantiate (Resources.Load ("Parrot"));
			ParrotChar = GamePlayUI.instance.ParrotCharacter;
			ParrotChar.name = "Parrot";
			ParrotChar.transform.SetParent (GamePlayUI.instance.TopPanel.transform.Find ("BossContainer"));
			ParrotChar.transform.localScale = Vector3.one * 15;
			(ParrotChar.transform).GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (50, -20, -650);
			skeletonAnimationParrot = (ParrotChar.transform).GetComponent<SkeletonAnimation>();
		}
		
		// The two orientation branches set the same boss position and animations. They differ only
		// in where BossContainer starts: (1015,-175) in landscape-left and (815,-375) otherwise.
		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			transform.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, -150, -630);
			skeletonAnimation.state.ClearTracks ();
			skeletonAnimation.state.SetAnimation(0, "Boss_Pink_Idle", true);
			
			if(!GamePlayUI.instance.IsCageMode)
			{
				skeletonAnimationParrot.state.ClearTracks ();
				skeletonAnimationParrot.state.SetAnimation(0, "Idle_Animation", true);
				(ParrotChar.transform).GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (50, -90, -650);
				// Subscribed only in non-cage mode; OnDestroy unsubscribes under the same
				// condition.
				skeletonAnimationParrot.state.Complete += ParrotAnimationsCompleteCallbacks;
			}
			
			BossShip.parent.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (1015, -175, 0);
			BossShip.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, 0, -600);
		}
		else{
			transform.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, -150, -630);
			skeletonAnimation.state.ClearTracks ();
			skeletonAnimation.state.SetAnimation (0, "Boss_Pink_Idle", true);
			
			if(!GamePlayUI.instance.IsCageMode)
			{
				skeletonAnimationParrot.state.ClearTracks ();
				skeletonAnimationParrot.state.SetAnimation (0, "Idle_Animation", true);
				(ParrotChar.transform).GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (50, -90, -650);
				skeletonAnimationParrot.state.Complete += ParrotAnimationsCompleteCallbacks;
			}
			
			BossShip.parent.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (815, -375, 0);
			BossShip.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, 0, -600);
		}
		
		// Started by name, so it can be stopped with StopCoroutine("moveBossUP").
		StartCoroutine ("moveBossUP");
		// The boss handler is subscribed in both modes and removed in OnDestroy.
		skeletonAnimation.state.Complete += Boss3AnimationsCompleteCallbacks;
		
		//--- CLOUD :
		cloudFront = GamePlayUI.instance.TopPanel.transform.Find("cloudFront");
		cloudBack = GamePlayUI.instance.TopPanel.transform.Find("cloudBack");
		// The front cloud sorts at 2 in cage mode and 0 otherwise. BossUPComplete then sets it to
		// 1 or 2.
		cloudFront.gameObject.GetComponent<Canvas>().sortingOrder = GamePlayUI.instance.IsCageMode ? 2 : 0;
	}
	
	public void OnPowerClick()
	{
		// Skipped while the boss plays any dizziness, hit-without-parrot or thunder animation.
		// Contains matches on the state's text, so "Boss_Pink_Dizziness" covers the pose, loop and
		// reverse alike.
		if (!skeletonAnimation.state.ToString ().Contains ("Boss_Pink_Dizziness") && !skeletonAnimation.state.ToString ().Contains ("Boss_Pink_Hit_Pose_Without_Parrot")
				&& !skeletonAnimation.state.ToString ().Contains ("Boss_Pink_Hit_Loop_Without_Parrot") && !skeletonAnimation.state.ToString ().Contains ("Boss_Pink_Hit_By_Thunder_Shock")) {
			skeletonAnimation.state.ClearTracks ();
			// The afraid pose plays once and the afraid loop is queued right after it. That loop
			// keeps going until OnPowerComplete runs.
			skeletonAnimation.state.SetAnimation (0, "Boss_Pink_Afraid_Pose", false);
			skeletonAnimation.state.AddAnimation (0, "Boss_Pink_Afraid_Loop", true, 0);
            ExtentionMenthods.audio_playOneShot(GamePlaySounds.instance.transform, GamePlaySounds.instance.BossShocking);
		}
	}

	public void OnPowerComplete()
	{
		// "Boss_Pink_Afraid" matches both the pose and the loop, so the reverse plays whichever of
		// them is current; idle is queued after it.
		if(skeletonAnimation.state.ToString().Contains("Boss_Pink_Afraid"))
		{
			skeletonAnimation.state.ClearTracks();
			skeletonAnimation.state.SetAnimation(0, "Boss_Pink_Afraid_Reverse", false);
			skeletonAnimation.state.AddAnimation(0, "Boss_Pink_Idle", true, 0);
		}
	}

	IEnumerator moveBossUP()
	{
        // With the help overlay showing, the wait is halved and the flight is shorter. With a
        // factor of 1, that is 0.5 s + 3.5 s = 4 s, against 1 s + 4.5 s = 5.5 s without help.
        float BossShipUPTime = 4.5f;
        if(GamePlayUI.instance.isHelpOnScreen)
        {
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.5f);
            BossShipUPTime = 3.5f;
        }
        else
        {
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*1);
        }
		// Gameplay stays paused through the entry. In non-cage mode it is resumed by the parrot
		// handler when the first sit animation ends.
		GamePlayUI.instance.isGamePaused = true;
		// In quest mode the ship entry sound goes through GamePlay.PlayClip with a 1.5 s delay.
		// Otherwise it plays at once on GamePlayUI's source, and only if sound is enabled.
		if (LevelReader.instance.CheckQuestMode) {
            StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.ShipEntry, 1.5f));
		} else if (LannoLin.Controllers.AudioManager.isSoundEnabled) {
			GamePlayUI.instance.GetComponent<AudioSource>().PlayOneShot (GamePlaySounds.instance.ShipEntry);
		}
		
		StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.ShipFanVoice, 1.5f));
		StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.ShipVoiceLoop, 1.5f));

        if (GamePlayUI.instance.IsCageMode)
        {
            // The cage character's afraid animation is triggered by name 2 s (scaled) into the
            // flight.
            RabbitCat_Cage_AnimationController.instance.Invoke ("StartAfraidAnimation", 2f * GamePlay.TimeDecreaseFactor);
		}
		
		// Moves BossContainer, the ship's parent, along a named path. iTween calls BossUPComplete
		// on this GameObject when the path ends, and because Time.timeScale is honoured, pausing
		// time pauses the flight.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			iTween.MoveTo (BossShip.parent.gameObject, iTween.Hash ("path", iTweenPath.GetPath ("BossShipPathL"), "time", GamePlay.TimeDecreaseFactor * BossShipUPTime, "easeType", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "BossUPComplete", "ignoretimescale", false, "isLocal", false));
		} else {
			iTween.MoveTo (BossShip.parent.gameObject, iTween.Hash ("path", iTweenPath.GetPath ("BossShipPath"), "time", GamePlay.TimeDecreaseFactor * BossShipUPTime, "easeType", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "BossUPComplete", "ignoretimescale", false, "isLocal", false));
		}
	}
	
	public IEnumerator Boss3_Hit_Dizziness()
	{
		// Returns after 1.1 s (scaled), and does nothing while BossStuntsFlag is 2, the value
		// Boss3Dizziness sets.
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 1.1f);

        if(GamePlay.instance.BossStuntsFlag != 2)
        {
            // A fresh hit, when the boss is not mid-throw and not already in the hit pose or
            // order: the counter goes from 0 to 1 and the boss, plus the parrot unless it has been
            // moved up, play the hit pose. Example: two quick hits give 0→1 (pose) and then 1→2;
            // pose done 2→1 plays Hit_Loop, and loop done 1→0 plays Hit_Reverse.
            if(Boss3_Hit_DizzinessFlag == 0 && !BoosPowerThrowFlag && !skeletonAnimation.state.ToString().Equals("Boss_Pink_Hit_Pose") && !skeletonAnimation.state.ToString().Equals("Boss_Pink_Parrot_Order_Down_Side"))
		    {
			    Boss3_Hit_DizzinessFlag++;
			    skeletonAnimation.state.ClearTracks ();
			    skeletonAnimation.state.SetAnimation (0, "Boss_Pink_Hit_Pose", false);

			    if(!ParrotUpSideMoveByFlag)
			    {
				    skeletonAnimationParrot.state.ClearTracks ();
				    skeletonAnimationParrot.state.SetAnimation (0, "Hit_Animation_Pose", false);
			    }
		    }
		    else if(BoosPowerThrowFlag)
		    {
			    Boss3_Hit_DizzinessFlag++;
			    if(!skeletonAnimation.state.ToString().Equals("Boss_Pink_Hit_Pose_Without_Parrot"))
			    {
				    skeletonAnimation.state.ClearTracks ();
				    skeletonAnimation.state.SetAnimation (0, "Boss_Pink_Hit_Pose_Without_Parrot", false);
			    }
		    }
		    else{
			    // Already reacting: only the count grows, which lengthens the hit loop by one
			    // completion.
			    Boss3_Hit_DizzinessFlag++;
		    }
        }
	}
	
	void BossUPComplete()
	{
		// Stops tweens on the ship itself; the path tween ran on its parent.
		iTween.Stop (BossShip.gameObject);
		
		if (!GamePlayUI.instance.IsCageMode)
		{
			BossShip.gameObject.SetActive(false);
			// Set before the jump starts, so the Boss_Pink_Jump_On_Cloud completion reaches the
			// boss handler.
			Boss3Entry = true;
			
			StartCoroutine (GamePlay.instance.PlayClip (GamePlaySounds.instance.BossJumpOnCloud, 0));
			ParrotChar.SetActive(false);
			skeletonAnimation.state.ClearTracks ();
			skeletonAnimation.state.SetAnimation(0, "Boss_Pink_Jump_On_Cloud", false);
			
			// Scaled timeline: the positions snap at 0.1 s, the clouds shake at 0.5 s, and the
			// parrot is brought back at 2 s.
			Invoke("setPos", 0.1f * GamePlay.TimeDecreaseFactor);
			Invoke("onCloudJump", 0.5f * GamePlay.TimeDecreaseFactor);
			Invoke("SetFirstTimeParrot", 2 * GamePlay.TimeDecreaseFactor);

			cloudFront.gameObject.GetComponent<Canvas>().sortingOrder = 1;
		}
		else
		{
			StartCoroutine("DropCage");
			cloudFront.gameObject.GetComponent<Canvas>().sortingOrder = 2;
		}
	}
	
	IEnumerator DropCage()
	{
		if(BossShip != null)
		{
			// The cage is moved up to the ship's grandparent, the panel holding both clouds, so it
			// stays visible once the ship is hidden.
			Transform Cage = BossShip.Find ("cage");
			Cage.transform.SetParent(BossShip.parent.parent.transform);
			Transform cloud = Cage.parent.Find("cloudBack");
			Cage.GetComponent<Animator>().SetTrigger("setIdle");
			Cage.transform.localScale = Vector3.one;
			
			Cage.GetComponent<Canvas>().sortingOrder = 1;
			// The cage takes the cloud's x, keeps its own y and the ship's z, then drops with
			// easeInQuint to 10 units left of and 110 units below the cloud over 0.6 s.
			Cage.transform.localPosition = new Vector3(cloud.transform.localPosition.x, Cage.transform.localPosition.y, BossShip.transform.localPosition.z);
			cloudFront.GetComponent<Canvas>().sortingOrder = 2;
			iTween.MoveTo(Cage.gameObject, iTween.Hash("isLocal",true, "x",cloud.transform.localPosition.x-10, "y",cloud.transform.localPosition.y-110, "time",GamePlay.TimeDecreaseFactor*0.6f, "easeType","easeInQuint"));
			
			BossShip.gameObject.SetActive(false);
			(Cage.transform.Find("cageObj/cage_rope_pattern_drop")).gameObject.SetActive(true);
			(Cage.transform.Find("cageObj/cage_rope_pattern")).gameObject.SetActive(false);
			
			// The wait matches the drop time, so the shake, sounds and particle land as the cage
			// reaches the cloud.
			yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor*0.6f);
			Cage.GetComponent<UIPopup_Position>().enabled = true;
			iTween.ShakePosition(cloudFront.gameObject, iTween.Hash("x",0.02f, "y",0.02f, "time",GamePlay.TimeDecreaseFactor*0.3f));
			iTween.ShakePosition(cloudBack.gameObject, iTween.Hash("x",-0.02f, "y",-0.02f, "time",GamePlay.TimeDecreaseFactor*0.3f));
			
			StartCoroutine (GamePlay.instance.PlayClip (GamePlaySounds.instance.CageFallOnFairy, 0));
			StartCoroutine (GamePlay.instance.PlayClip (GamePlaySounds.instance.BossEntryTada, 0));
			
			Transform cloud_boss_jump = ParticleSpawner.ParticlePool.Spawn ("cloud_boss_jump");
			cloud_boss_jump.position = new Vector3 (cloudBack.position.x, cloudBack.position.y, -5f);
			RabbitCat_Cage_AnimationController.instance.StartSadAnimation();
			
			if(BossShip != null)
            {
				BossShip.GetComponent<Canvas>().sortingOrder = 0;
			}

			// In cage mode the boss object removes itself half a second later, and OnDestroy then
			// unlocks the orientation.
			Destroy (gameObject, 0.5f);
		}
	}
	
	void onCloudJump()
	{
		// The two clouds shake in opposite directions for 0.3 s (scaled).
		iTween.ShakePosition(cloudFront.gameObject, iTween.Hash("x",0.02f, "y",0.02f, "time",GamePlay.TimeDecreaseFactor*0.3f));
		iTween.ShakePosition(cloudBack.gameObject, iTween.Hash("x",-0.02f, "y",-0.02f, "time",GamePlay.TimeDecreaseFactor*0.3f));
		
		Transform cloud_boss_jump = ParticleSpawner.ParticlePool.Spawn ("cloud_boss_jump");
		// The particle is spawned at the back cloud's x and y with z -9.
		cloud_boss_jump.position = new Vector3(cloudBack.position.x, cloudBack.position.y, -9f);
		
		// UIRectPosition is enabled only if the boss carries it.
		if (transform.GetComponent<UIRectPosition> () != null)
        {
			transform.GetComponent<UIRectPosition>().enabled = true;	
		}
	}

	//=================== Boss3 Boss3_Thunder_Shock Animation ===================//
	public void BossThunderShock()
	{
		// The count holds off Boss3Dizziness until the shock animation completes, and the flag
		// cancels the next parrot power flight.
		Thunder_ShockCount = 1;
		Thunder_ShockFlag = true;

		skeletonAnimation.state.ClearTracks ();
		skeletonAnimation.state.SetAnimation (0, "Boss_Pink_Hit_By_Thunder_Shock", false);

		// Raises the parrot once, then plays its dizzy fly-up, which starts the blink / Fly_Down
		// chain in the parrot handler.
		ParrotUpSideMoveBy ();
		skeletonAnimationParrot.state.ClearTracks ();
		skeletonAnimationParrot.state.SetAnimation (0, "Fly_Up_At_Dizziness_Time", false);
	}

	public void onBossThrowCrystlePower(BlockManager bm)
	{
		// When a thunder shock is pending, the flight is skipped. The flag is cleared either way,
		// so only one call is suppressed.
		if(!Thunder_ShockFlag)
		{
			GamePlay.instance.BossThrowCrystlePowerFlag = true;
			// Adds a new SlerpTest10 component on each call and sends the parrot toward the
			// block's world x and y at z -5.5.
			ParrotChar.AddComponent<SlerpTest10>().startAnimation (ParrotChar.transform.position, new Vector3(bm._Block.position.x, bm._Block.position.y, -5.5f), 0);
			StartCoroutine ("destroyCrystlePower1");
		}
		Thunder_ShockFlag = false;
	}

	void destroyCrystlePower()
	{
		StartCoroutine ("destroyCrystlePower1");
	}

	IEnumerator destroyCrystlePower1()
	{
		// With a factor of 1: wait 1.1 s, shrink to 12.5 over 0.15 s, start growing back to 15 and
		// wait only 0.1 s, so the flight begins 1.35 s in.
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 1.1f);
		iTween.ScaleTo (ParrotChar, iTween.Hash ("x", 12.5f, "y", 12.5f, "time", GamePlay.TimeDecreaseFactor * 0.15f));
		
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.15f);
		iTween.ScaleTo (ParrotChar, iTween.Hash ("x", 15f, "y", 15f, "time", GamePlay.TimeDecreaseFactor * 0.15f));
		
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.1f);

		// The target is a world position: x 5 (or 10 in landscape-left) and y 5, at the same z as
		// the outbound flight.
		float xpos = 5f;
		float ypos = 5f;
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			xpos = 10f;
		}

		StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.PerrotWingsVoice, 0));
		ParrotChar.AddComponent<SlerpTest11>().startAnimation (ParrotChar.transform.position, new Vector3(xpos, ypos,-5.5f), 0);
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			// In landscape-left the parrot is hidden 1.3 s after the flight starts; otherwise
			// after 1 s.
			yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 1.3f);
		} else {
			yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 1f);
		}
		
		ParrotChar.SetActive(false);
		// Releases the lock that BoosPowerThrow took for the power order.
		Singleton<OrientationDetector>.Instance.UnlockOrientation(true);

		ParrotChar.transform.localRotation = Quaternion.Euler (Vector3.zero);
	}

	void setPos()
	{
		// Runs 0.1 s after the jump. The container goes to the origin and the boss to its cloud
		// spot. The parrot is parked high, (-235,500) or (214,750), while it is inactive;
		// setParrotPos later puts it on its perch.
		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			(ParrotChar.transform).GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (-235, 500, -700);
			
			transform.parent.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, 0, 0);
			transform.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (-450, 30, -650);
		}else{
			(ParrotChar.transform).GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (214, 750, -700);
			
			transform.parent.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, 0, 0);
			transform.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, 280, -600);
		}
	}
	
	void setParrotPos()
	{
		// The perch: (-400,110) in landscape-left, (50,360) otherwise. Because it is absolute, it
		// undoes any relative MoveBy.
		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft){
			(ParrotChar.transform).GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (-400, 110, -650);
		}else{
			(ParrotChar.transform).GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (50, 360, -650);
		}
	}
	
	void ActivateParrot()
	{
		// Invoked 0.1 s after setParrotPos, so the parrot appears only once it is on its perch.
		ParrotChar.GetComponent<MeshRenderer> ().enabled = true;
	}
	
	//=================== Boss3 Level Win Animation ===================//
	public void Boss3LevelComplete()
	{
		// The parrot flies up and is then moved a further (1,5) locally over 0.5 s; it is switched
		// off at 0.52 s, just after that move.
		skeletonAnimation.state.ClearTracks ();
		skeletonAnimation.state.SetAnimation (0, "Boss_Pink_Fall_Down", false);
		BoosPowerThrowFlag = false;
		
		ParrotUpSide ();
		iTween.MoveBy(ParrotChar, iTween.Hash("x",1,"y",5, "time",GamePlay.TimeDecreaseFactor*0.5f, "easeType","linear", "ignoretimescale",false, "isLocal",true));
		Invoke ("DisableParrot", 0.52f * GamePlay.TimeDecreaseFactor);
		StartCoroutine ("onCloudBlast");
		// Both Complete handlers now ignore every later completion, so the fall-down starts no
		// follow-up animation.
		Boss3Entry = false;
	}
	
	IEnumerator onCloudBlast()
	{
		// Two 0.1 s steps (scaled): the blast particle appears at the back cloud, then both clouds
		// are hidden.
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.1f);
		Transform cloud_boss_jump = ParticleSpawner.ParticlePool.Spawn ("cloud_blast");
		cloud_boss_jump.position = new Vector3(cloudBack.position.x, cloudBack.position.y, -5f);
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.1f);
		cloudFront.gameObject.SetActive (false);
		cloudBack.gameObject.SetActive (false);
	}

	//=================== Boss3 Dizziness Animation===================//	
	public void Boss3Dizziness()
	{
		// Skipped while a thunder shock is pending. The shock-completion branch calls this again
		// after clearing the count, so a shock leads into dizziness. Setting BossStuntsFlag to 2
		// makes Boss3_Hit_Dizziness ignore hits.
		if(Thunder_ShockCount == 0)
		{
			GamePlay.instance.BossStuntsFlag = 2;
			skeletonAnimation.state.ClearTracks ();
			skeletonAnimation.state.SetAnimation(0, "Boss_Pink_Dizziness_Pose", false);
			ParrotUpSideMoveBy();

			// The dizzy fly-up is not restarted while the parrot is already in its blink /
			// Fly_Down cycle.
			if(!(skeletonAnimationParrot.state.ToString().Equals("Flying_Eye_Blink")) && !(skeletonAnimationParrot.state.ToString().Equals("Fly_Down")))
			{
				skeletonAnimationParrot.state.ClearTracks ();
				skeletonAnimationParrot.state.SetAnimation (0, "Fly_Up_At_Dizziness_Time", false);
			}
		}
	}
	
	public void Boss3DizzinessEnd()
	{
		// Skipped while the shock animation is playing. The reverse's completion is handled in the
		// idle-family branch, which picks the next idle.
		if (!skeletonAnimation.state.ToString ().Equals ("Boss_Pink_Hit_By_Thunder_Shock")) {
			PlayClip (GamePlaySounds.instance.BossMouth);
			skeletonAnimation.state.ClearTracks ();
			skeletonAnimation.state.SetAnimation (0, "Boss_Pink_Dizziness_Reverse", false);
			Transform bossFacedrops = ParticleSpawner.ParticlePool.Spawn ("boss_face_drops");	
			// The face-drop particle appears one unit above the boss at z -7.25.
			bossFacedrops.position = new Vector3 (transform.position.x, transform.position.y + 1, -7.25f);
		}
	}
	
	//=================== Boss3 Level Fail Animation ===================//
	public void Boss3LevelFail()
	{
		// The counter restarts so the left/right parity starts fresh. The happy jump returns to
		// idle, and the fail flag then alternates laugh and jump every third idle loop.
		BoosPowerThrowFlag = false;
		Boss3LevelFailFlag = 1;
		parrotIdleCnt = 0;
		skeletonAnimation.state.ClearTracks ();
		skeletonAnimation.state.SetAnimation (0, "Boss_Pink_Happy_Jump", false);
		
		// Once fail is set, the fly-up pose completion sends the parrot into Fly_Left_&_Right.
		ParrotUpSide ();
	}
	
	//=================== Boss3 Crystle Animation ===================//	
	public void BoosPowerThrow(bool PowerThrowFlag = false)
	{
		// Ignored once the level has failed.
		if(Boss3LevelFailFlag == 0)
		{
			// true orders the parrot down to drop power; false throws it upward.
			if(PowerThrowFlag)
			{
				if(!Thunder_ShockFlag)
				{
					// Locked until destroyCrystlePower1 finishes, or until OnDestroy in cage mode.
					Singleton<OrientationDetector>.Instance.LockOrientation(true);
					BoosPowerThrowFlag = false;
					StartCoroutine (GamePlay.instance.PlayClip(GamePlaySounds.instance.OderPerrot, 0.8f));
					skeletonAnimation.state.ClearTracks ();
					skeletonAnimation.state.SetAnimation (0, "Boss_Pink_Parrot_Order_Down_Side", false);
					
					// The parrot's drop pose starts 0.5 s (scaled) after the order animation.
					Invoke("ParrotPowerPose",0.5f * GamePlay.TimeDecreaseFactor);
				}
			}
			else{
				// The throw flag is set even when the shock skips the animation, and the thunder
				// flag is consumed here too.
				BoosPowerThrowFlag = true;
				if(Thunder_ShockCount == 0)
				{
					skeletonAnimation.state.ClearTracks ();
					skeletonAnimation.state.SetAnimation (0, "Boss_Pink_Throw_Parrot_Up_Side", false);
					
					Invoke("ParrotUpSide",0.5f * GamePlay.TimeDecreaseFactor);
				}
				Thunder_ShockFlag = false;
			}
		}
	}
	
	void ParrotPowerPose()
	{
		// Clearing the flag before the drop pose lets the boss handler's order branch play the
		// laugh. The pose's completion moves on to the looping drop animation.
		BoosPowerThrowFlag = false;
		skeletonAnimationParrot.state.ClearTracks ();
		skeletonAnimationParrot.state.SetAnimation (0, "Fly_Down_For_Drop_Power_Pose", false);
	}

	void ParrotUpSide()
	{
		// The upward pose's completion leads to the hold loop, or to left/right flying after a
		// fail.
		StartCoroutine (GamePlay.instance.PlayClip (GamePlaySounds.instance.PerrotVoice, 0));
		StartCoroutine (GamePlay.instance.PlayClip (GamePlaySounds.instance.PerrotWingsVoice, 0));
		skeletonAnimationParrot.state.ClearTracks ();
		skeletonAnimationParrot.state.SetAnimation (0, "Fly_Up_For_Drop_Power_Pose", false);

		ParrotUpSideMoveBy ();
	}
	
	void ParrotUpSideMoveBy()
	{
		// The move is relative and local: (0.3,2) in landscape-left, (1,0.9) otherwise, over 0.5
		// s. ParrotDownSideMoveBy applies the exact negation.
		if(!ParrotUpSideMoveByFlag)
		{
			ParrotUpSideMoveByFlag = true;
			if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
			{
				iTween.MoveBy(ParrotChar, iTween.Hash("x",0.3f,"y",2, "time",GamePlay.TimeDecreaseFactor*0.5f, "easeType","linear", "ignoretimescale",false, "isLocal",true));
			}
			else{
				iTween.MoveBy(ParrotChar, iTween.Hash("x",1,"y",0.9f, "time",GamePlay.TimeDecreaseFactor*0.5f, "easeType","linear", "ignoretimescale",false, "isLocal",true));
			}
		}
	}
	
	void DisableParrot()
	{
		// Called 0.52 s (scaled) after Boss3LevelComplete starts the parrot's flight.
		ParrotChar.SetActive (false);
	}

	void ParrotDownSideMoveBy()
	{
		// Unlike the up move, this does not check the flag. The boss handler calls it only when
		// the dizzy flight was active.
		ParrotUpSideMoveByFlag = false;
		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			iTween.MoveBy(ParrotChar, iTween.Hash("x",-0.3f,"y",-2, "time",GamePlay.TimeDecreaseFactor*0.5f, "easeType","linear", "ignoretimescale",false, "isLocal",true));
		}
		else{
			iTween.MoveBy(ParrotChar, iTween.Hash("x",-1,"y",-0.9f, "time",GamePlay.TimeDecreaseFactor*0.5f, "easeType","linear", "ignoretimescale",false, "isLocal",true));
		}
	}

	void OnDestroy()
	{
		// Restores the ship and front-cloud sort orders and detaches both handlers. In cage mode
		// the orientation is unlocked instead.
		if(BossShip != null)
        {
			BossShip.GetComponent<Canvas>().sortingOrder = 0;
		}

		if (!GamePlayUI.instance.IsCageMode) {
			cloudFront.gameObject.GetComponent<Canvas>().sortingOrder = 0;
			skeletonAnimationParrot.state.Complete -= ParrotAnimationsCompleteCallbacks;
		}else {
			Singleton<OrientationDetector>.Instance.UnlockOrientation(true);
		}
		
		skeletonAnimation.state.Complete -= Boss3AnimationsCompleteCallbacks;
	}
	
	//====================================================  Parrot   ====================================================//
	void ParrotAnimationsCompleteCallbacks (Spine.AnimationState state, int trackIndex, int loopCount)
	{
		// Transition table for the parrot: each matching completion replaces track 0 with the next
		// animation. Nothing runs before the entry finishes or after the level completes.
		if(Boss3Entry)
		{
			// Sit, idle-variant and hit-reverse completions return the parrot to its perch and its
			// idle loop.
			if(state.ToString().Equals("Fly_Down_And_Sit_Sample") || state.ToString().Equals("Fly_Down_And_Sit_Sample2") || state.ToString().Equals("Idle_Eye_Blinking") || state.ToString().Equals("Idle_Eye_Movement") || state.ToString().Equals("Idle_Mouth_Animation") || state.ToString().Equals("Hit_Animation_Reverse") || state.ToString().Equals("Fly_Down_&_Sit"))
			{
				setParrotPos();
				ParrotUpSideMoveByFlag = false;
				
				// The entry sit animations ran at double speed from SetFirstTimeParrot; normal
				// speed is restored and the pause from moveBossUP ends.
				if(state.ToString().Equals("Fly_Down_And_Sit_Sample2") || state.ToString().Equals("Fly_Down_And_Sit_Sample")){
					skeletonAnimationParrot.timeScale = 1;
					GamePlayUI.instance.isGamePaused = false;
				}
				
				skeletonAnimationParrot.state.ClearTracks ();
				skeletonAnimationParrot.state.SetAnimation (0, "Idle_Animation", true);
			}
			else if(state.ToString().Equals("Idle_Animation"))
			{
				// Every third idle loop plays a blink (count 3, 6, 9…); the blink's completion
				// returns to idle through the branch above.
				parrotIdleCnt++;
				if(parrotIdleCnt % 3 == 0)
				{
					skeletonAnimationParrot.state.ClearTracks ();
					skeletonAnimationParrot.state.SetAnimation (0, "Idle_Eye_Blinking", false);
				}
			}
			else{
				// The parrot leaves the screen from its hold once the throw flag is no longer set.
				if(!BoosPowerThrowFlag && (state.ToString().Equals("Fly_Up_For_Drop_Power_Hold") || state.ToString().Equals("Fly_Up_For_Drop_Power_Hold_With_Expression")))
				{
					skeletonAnimationParrot.state.ClearTracks ();
					skeletonAnimationParrot.state.SetAnimation (0, "Fly_Up_Gone_Out_Of_Screen_Sample", false);
				}
				else if(state.ToString().Equals("Fly_Up_For_Drop_Power_Hold_With_Expression"))
				{
					skeletonAnimationParrot.state.ClearTracks ();
					skeletonAnimationParrot.state.SetAnimation (0, "Fly_Up_For_Drop_Power_Hold", true);
				}
				else if(state.ToString().Equals("Fly_Up_For_Drop_Power_Hold"))
				{
					// Every third hold loop plays the expression; the counter is shared with the
					// idle branch.
					parrotIdleCnt++;
					
					if(parrotIdleCnt % 3 == 0)
					{
						skeletonAnimationParrot.state.ClearTracks ();
						skeletonAnimationParrot.state.SetAnimation (0, "Fly_Up_For_Drop_Power_Hold_With_Expression", false);
					}
				}
				else if(state.ToString().Equals("Fly_Left_&_Right_2"))
				{
					// After a fail the short variant returns to the left/right loop; otherwise the
					// parrot goes back to its perch.
					if(Boss3LevelFailFlag != 0)
					{
						skeletonAnimationParrot.state.ClearTracks ();
						skeletonAnimationParrot.state.SetAnimation (0, "Fly_Left_&_Right", true);
					}
					else
					{
						setParrotPos();
						skeletonAnimationParrot.state.ClearTracks ();
						skeletonAnimationParrot.state.SetAnimation (0, "Idle_Animation", true);
					}
				}
				else if(state.ToString().Equals("Fly_Left_&_Right"))
				{
					// After a fail, even counts play the short variant and odd counts let the loop
					// continue. Without a fail, both cases go back to the perch.
					parrotIdleCnt++;
					if(parrotIdleCnt % 2 == 0)
					{
						if(Boss3LevelFailFlag != 0)
						{
							skeletonAnimationParrot.state.ClearTracks ();
							skeletonAnimationParrot.state.SetAnimation (0, "Fly_Left_&_Right_2", false);
						}
						else
						{
							setParrotPos();
							skeletonAnimationParrot.state.ClearTracks ();
							skeletonAnimationParrot.state.SetAnimation (0, "Idle_Animation", true);
						}
					}
					else if(Boss3LevelFailFlag == 0)
					{
						setParrotPos();
						skeletonAnimationParrot.state.ClearTracks ();
						skeletonAnimationParrot.state.SetAnimation (0, "Idle_Animation", true);
					}
				}
				else if(state.ToString().Equals("Fly_Up_For_Drop_Power_Pose"))
				{
					// The upward pose ends in left/right flying after a fail, and in the hold loop
					// otherwise.
					if(Boss3LevelFailFlag != 0)
					{
						skeletonAnimationParrot.state.ClearTracks ();
						skeletonAnimationParrot.state.SetAnimation (0, "Fly_Left_&_Right", true);
					}
					else
					{
						skeletonAnimationParrot.state.ClearTracks ();
						skeletonAnimationParrot.state.SetAnimation (0, "Fly_Up_For_Drop_Power_Hold", true);
					}
				}
				else if(state.ToString().Equals("Fly_Up_At_Dizziness_Time"))
				{
					// Starts the dizzy cycle: the blink leads to the Fly_Down loop, and every
					// completion of that loop raises the flag. Example: completions take it
					// through 2, 3, 4 and 5, and 5 blinks; then 6 through 10, and 10 blinks.
					Flying_Eye_BlinkFlag = 1;
					skeletonAnimationParrot.state.ClearTracks ();
					skeletonAnimationParrot.state.SetAnimation (0, "Flying_Eye_Blink", false);
				}
				else if(state.ToString().Equals("Flying_Eye_Blink"))
				{
					skeletonAnimationParrot.state.ClearTracks ();
					skeletonAnimationParrot.state.SetAnimation (0, "Fly_Down", true);
				}
				else if(state.ToString().Equals("Fly_Down"))
				{
					if(Flying_Eye_BlinkFlag != 0)
					{
						Flying_Eye_BlinkFlag = Flying_Eye_BlinkFlag + 1;
						if(Flying_Eye_BlinkFlag % 5 == 0)
						{
							skeletonAnimationParrot.state.ClearTracks ();
							skeletonAnimationParrot.state.SetAnimation (0, "Flying_Eye_Blink", false);
						}
						else
						{
							skeletonAnimationParrot.state.ClearTracks ();
							skeletonAnimationParrot.state.SetAnimation (0, "Fly_Down", true);
						}
					}
					else{
						// When the boss's dizziness reverse has reset the flag to 0, the final
						// Fly_Down ends by sitting.
						skeletonAnimationParrot.state.ClearTracks ();
						skeletonAnimationParrot.state.SetAnimation (0, "Fly_Down_And_Sit", false);
					}
				}
				else if(state.ToString().Equals("Hit_Animation_Pose"))
				{
					// Reads the boss's hit counter. If the boss has already used up its hits, the
					// parrot reverses; otherwise it loops until the counter drops.
					if(Boss3_Hit_DizzinessFlag <= 0)
					{
						skeletonAnimationParrot.state.ClearTracks ();
						skeletonAnimationParrot.state.SetAnimation (0, "Hit_Animation_Reverse", false);
					}
					else{
						skeletonAnimationParrot.state.ClearTracks ();
						skeletonAnimationParrot.state.SetAnimation (0, "Hit_Animation_Loop", true);
					}
				}
				else if(!BoosPowerThrowFlag && state.ToString().Equals("Hit_Animation_Loop"))
				{
					if(Boss3_Hit_DizzinessFlag <= 0)
					{
						skeletonAnimationParrot.state.ClearTracks ();
						skeletonAnimationParrot.state.SetAnimation (0, "Hit_Animation_Reverse", false);
					}
				}
				else if(state.ToString().Equals("Fly_Down_For_Drop_Power_Pose"))
				{
					// The drop pose plays wing sounds and moves into its looping variant.
					StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.PerrotWingsVoice, 0));
					skeletonAnimationParrot.state.ClearTracks ();
					skeletonAnimationParrot.state.SetAnimation (0, "Fly_Down_For_Drop_Power_Loop", true);
				}
			}
		}
	}
	
	void SetFirstTimeParrot()
	{
		// Acts only while the parrot is inactive, so the repeated calls from the boss handler
		// bring it back once after it has been hidden.
		if(!ParrotChar.activeInHierarchy)
		{
			ParrotChar.SetActive(true);
			// The parrot is active but invisible until ActivateParrot, so the sit animation starts
			// before it appears at its perch.
			ParrotChar.GetComponent<MeshRenderer>().enabled = false;
			StartCoroutine (GamePlay.instance.PlayClip (GamePlaySounds.instance.PerrotEntry, 0));
			
			if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
			{
				skeletonAnimationParrot.state.ClearTracks ();
				skeletonAnimationParrot.state.SetAnimation (0, "Fly_Down_And_Sit_Sample2", false);
			}
			else{
				skeletonAnimationParrot.state.ClearTracks ();
				skeletonAnimationParrot.state.SetAnimation (0, "Fly_Down_And_Sit_Sample", false);
			}
			
			// Double speed for the entry; the parrot handler resets it when the sit ends.
			skeletonAnimationParrot.timeScale = 2;
			Invoke("setParrotPos", 0.1f * GamePlay.TimeDecreaseFactor);
			Invoke("ActivateParrot", 0.2f * GamePlay.TimeDecreaseFactor);
		}
	}
	
	//====================================================  Boss3   ====================================================//
	void Boss3AnimationsCompleteCallbacks (Spine.AnimationState state, int trackIndex, int loopCount)
	{
		if(Boss3Entry)
		{
			// After the cloud jump the boss takes its final spot, bossObj is shown, and the laugh
			// plays at 1.5× speed.
			if(state.ToString().Equals("Boss_Pink_Jump_On_Cloud"))
			{
				if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
				{
					transform.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (-450, 30, -600);
				}
				else{
					transform.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, 280, -600);
				}
				
				GamePlayUI.instance.TopPanel.transform.Find("bossObj").gameObject.SetActive(true);
				skeletonAnimation.timeScale = 1.5f;
				StartCoroutine (GamePlay.instance.PlayClip (GamePlaySounds.instance.Boss3Laugh, 0));
				skeletonAnimation.state.ClearTracks ();
				skeletonAnimation.state.SetAnimation(0, "Boss_Pink_Devil_Laugh", false);
			}
			else if(state.ToString().Equals("Boss_Pink_Idle_Eye_Blink") || state.ToString().Equals("Boss_Pink_Idle_Eye_Movement") || state.ToString().Equals("Boss_Pink_Happy_Jump")
			        || state.ToString().Equals("Boss_Pink_Dizziness_Reverse") || state.ToString().Equals("Boss_Pink_Hit_Reverse") || state.ToString().Equals("Boss_Pink_Devil_Laugh"))
			{
				// Every idle-family completion tries to re-summon the parrot, restores normal
				// speed and clears the hit counter before choosing the next idle.
				SetFirstTimeParrot();
				skeletonAnimation.timeScale = 1;
				Boss3_Hit_DizzinessFlag = 0;
				
				if(state.ToString().Equals("Boss_Pink_Dizziness_Reverse"))
				{
					// If the parrot was in its dizzy flight, it is flown back down, undoing the
					// upward nudge, and the boss goes to plain idle. Otherwise the boss goes to
					// the after-order idle.
					if(Flying_Eye_BlinkFlag != 0)
					{
						Flying_Eye_BlinkFlag = 0;
						ParrotDownSideMoveBy();
						skeletonAnimationParrot.state.ClearTracks ();
						skeletonAnimationParrot.state.SetAnimation (0, "Fly_Down", false);
						skeletonAnimation.state.ClearTracks ();
						skeletonAnimation.state.SetAnimation(0, "Boss_Pink_Idle", true);
					}
					else
					{
						skeletonAnimation.state.ClearTracks ();
						skeletonAnimation.state.SetAnimation(0, "Boss_Pink_Idle_After_Parrot_Order", true);
					}
				}
				else{
					skeletonAnimation.state.ClearTracks ();
					skeletonAnimation.state.SetAnimation(0, "Boss_Pink_Idle", true);
				}

			}
			else if(state.ToString().Equals("Boss_Pink_Idle"))
			{
				BossIdleCount++;
				
				// Every third idle loop plays a variation. After a fail, that variation alternates
				// between the laugh (flag 1→2) and the happy jump (2→1).
				if(BossIdleCount % 3 == 0)
				{
					if(Boss3LevelFailFlag == 1)
					{
						Boss3LevelFailFlag = 2;
						skeletonAnimation.state.ClearTracks ();
						skeletonAnimation.state.SetAnimation(0, "Boss_Pink_Devil_Laugh", false);
						skeletonAnimation.timeScale = 1.5f;
					}
					else if(Boss3LevelFailFlag == 2)
					{
						Boss3LevelFailFlag = 1;
						skeletonAnimation.state.ClearTracks ();
						skeletonAnimation.state.SetAnimation(0, "Boss_Pink_Happy_Jump", false);
					}
					else{
						skeletonAnimation.state.ClearTracks ();
						skeletonAnimation.state.SetAnimation(0, "Boss_Pink_Idle_Eye_Blink", false);
					}
				}
				
				// The state check means that when a count such as 15 matches both tests, the %3
				// branch has already replaced the idle animation, so the eye movement is skipped.
				if(BossIdleCount % 5 == 0 && state.ToString().Equals("Boss_Pink_Idle"))
				{
					StartCoroutine (GamePlay.instance.PlayClip (GamePlaySounds.instance.BossEyeMovement, 0));
					skeletonAnimation.state.ClearTracks ();
					skeletonAnimation.state.SetAnimation(0, "Boss_Pink_Idle_Eye_Movement", false);
					
					// The parrot alternates between eye movement and mouth animation on each
					// eye-movement turn.
					if(randomNo == 0)
					{
						skeletonAnimationParrot.state.ClearTracks ();
						skeletonAnimationParrot.state.SetAnimation (0, "Idle_Eye_Movement", false);
						randomNo = 1;
					}
					else{
						skeletonAnimationParrot.state.ClearTracks ();
						skeletonAnimationParrot.state.SetAnimation (0, "Idle_Mouth_Animation", false);
						randomNo = 0;
					}
				}
			}
			else if(state.ToString().Equals("Boss_Pink_Dizziness_Pose"))
			{
				// The dizziness pose sound plays on this object's own source; the loop continues
				// until Boss3DizzinessEnd.
				PlayClip(GamePlaySounds.instance.BossDizzinessPose);
				skeletonAnimation.state.ClearTracks ();
				skeletonAnimation.state.SetAnimation(0, "Boss_Pink_Dizziness_Loop", true);
			}	
			else if(state.ToString().Equals("Boss_Pink_Hit_Pose"))
			{
				// One pending hit is used up per completion; the pose goes to the loop while hits
				// remain, and to the reverse otherwise.
				Boss3_Hit_DizzinessFlag--;
				if(Boss3_Hit_DizzinessFlag <= 0)
				{
					skeletonAnimation.state.ClearTracks ();
					skeletonAnimation.state.SetAnimation(0, "Boss_Pink_Hit_Reverse", false);
				}
				else{
					skeletonAnimation.state.ClearTracks ();
					skeletonAnimation.state.SetAnimation(0, "Boss_Pink_Hit_Loop", true);
				}
			}
			else if(state.ToString().Equals("Boss_Pink_Hit_Pose_Without_Parrot"))
			{
				Boss3_Hit_DizzinessFlag--;
				if(Boss3_Hit_DizzinessFlag <= 0)
				{
					skeletonAnimation.state.ClearTracks ();
					skeletonAnimation.state.SetAnimation(0, "Boss_Pink_Hit_Reverse_Without_Parrot", false);
				}
				else{
					skeletonAnimation.state.ClearTracks ();
					skeletonAnimation.state.SetAnimation(0, "Boss_Pink_Hit_Loop_Without_Parrot", true);
				}
			}
			else if(state.ToString().Equals("Boss_Pink_Hit_Reverse_Without_Parrot"))
			{
				skeletonAnimation.state.ClearTracks ();
				skeletonAnimation.state.SetAnimation(0, "Boss_Pink_Idle_After_Parrot_Order", true);
			}
			else if(state.ToString().Equals("Boss_Pink_Hit_Loop_Without_Parrot") || (state.ToString().Equals("Boss_Pink_Hit_Loop") && BoosPowerThrowFlag))
			{
				Boss3_Hit_DizzinessFlag--;
				if(Boss3_Hit_DizzinessFlag <= 0)
				{
					skeletonAnimation.state.ClearTracks ();
					skeletonAnimation.state.SetAnimation(0, "Boss_Pink_Hit_Reverse_Without_Parrot", false);
				}
			}
			else if(state.ToString().Equals("Boss_Pink_Hit_Loop"))
			{
				Boss3_Hit_DizzinessFlag--;
				if(Boss3_Hit_DizzinessFlag <= 0)
				{
					skeletonAnimation.state.ClearTracks ();
					skeletonAnimation.state.SetAnimation(0, "Boss_Pink_Hit_Reverse", false);
				}
			}
			else if(state.ToString().Equals("Boss_Pink_Hit_By_Thunder_Shock"))
			{
				// Clearing the count lets Boss3Dizziness proceed; GamePlay is told through
				// BossDizzinessFlag.
				Thunder_ShockCount = 0;
				BoosPowerThrowFlag = false;
				Boss3Dizziness();
				GamePlay.instance.BossDizzinessFlag = 2;
			}
			else if(state.ToString().Equals("Boss_Pink_Throw_Parrot_Up_Side"))
			{
				// The throw chain plays the throw, then throw-then-idle, then the looping
				// after-order idle.
				skeletonAnimation.state.ClearTracks ();
				skeletonAnimation.state.SetAnimation(0, "Boss_Pink_Throw_Parrot_Up_Side_Then_Idle", false);
			}
			else if(state.ToString().Equals("Boss_Pink_Throw_Parrot_Up_Side_Then_Idle"))
			{
				skeletonAnimation.state.ClearTracks ();
				skeletonAnimation.state.SetAnimation(0, "Boss_Pink_Idle_After_Parrot_Order", true);
			}
			else if(!BoosPowerThrowFlag && state.ToString().Equals("Boss_Pink_Parrot_Order_Down_Side"))
			{
				StartCoroutine (GamePlay.instance.PlayClip (GamePlaySounds.instance.Boss3Laugh, 0));
				skeletonAnimation.state.ClearTracks ();
				skeletonAnimation.state.SetAnimation(0, "Boss_Pink_Devil_Laugh", false);
				skeletonAnimation.timeScale = 1.5f;
			}
		}
	}

	void PlayClip(AudioClip CurrentClip)
	{
		// Does nothing when sound is off; otherwise it restarts the single source with the new
		// clip.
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
	
	IEnumerator DelayedPlayClip(AudioClip CurrentClip, float Delay)
	{
		// The sound setting is checked before the wait, so turning sound on during the delay does
		// not start the clip.
		if (AudioManager.isSoundEnabled)
		{
			yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor*Delay);
			if (CurrentAudioSource.isPlaying)
			{
				CurrentAudioSource.Stop();
			}
			CurrentAudioSource.clip = CurrentClip;
			CurrentAudioSource.Play();
		}
	}
}
