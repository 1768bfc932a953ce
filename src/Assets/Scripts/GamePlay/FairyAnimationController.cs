/*
 * Drives a Spine-animated fairy through its entry flight, idle, afraid, power-dance, sad,
 * level-complete and cage-mode sequences, pairing animations with iTween moves, pooled effects and
 * sound clips. Gameplay code calls the public methods, which usually clear track 0 and set one
 * animation. The Complete callback then reads which animation finished and chains the next one,
 * with cage mode, FairyLevelCompleteAnimation, FairyMovesCollectAnimation and FairyEntry choosing
 * the chain. Start must run first: it caches the SkeletonAnimation, places the fairy, attaches the
 * Spine callbacks and may start the entry flight, whose arrival sets FairyEntry. Awake keeps a
 * single static instance.
 */
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Spine;



public class FairyAnimationController : MonoBehaviour
{
    //================== All Fairy Animations  ======================//
    private SkeletonAnimation skeletonAnimation;

    /// <summary>
    /// True once the entry flight has arrived. While it is false, the normal branch of the complete
    /// callback chains no idle, rotate, dance or sad steps, so power dances and level-complete
    /// flights are left alone.
    /// </summary>
    [HideInInspector]
    public bool FairyEntry = false;
    /// <summary>
    /// One-shot request, read and cleared at the next Fairy_Idle_Flying completion. Only every
    /// other request actually releases butterflies; see randomNo.
    /// </summary>
    [HideInInspector]
    public bool FairyIdleRandomAnimation = false;
    /// <summary>
    /// Armed by FairySadAnimation(2) so that the end of Fairy_So_Close_Happy plays one
    /// Fairy_Fly_Round with its sound. It is cleared when used.
    /// </summary>
    [HideInInspector]
    public bool ShouldPlayFairyRoundAnim = false;

    /// <summary>
    /// Selects the moves-collect chain in the complete callback. It is checked after
    /// FairyLevelCompleteAnimation, so the level-complete chain wins when both are true.
    /// </summary>
    [HideInInspector]
    public bool FairyMovesCollectAnimation = false;

    /// <summary>
    /// Selects the level-complete chain in the complete callback. FairyLevelCompleteAnim sets it
    /// and clears the moves-collect flag at the same time.
    /// </summary>
    [HideInInspector]
    public bool FairyLevelCompleteAnimation = false;
    /// <summary>
    /// Gate for FairyHappyJump. Each jump clears it, so another jump needs it set back to true.
    /// </summary>
    [HideInInspector]
    public bool FairyHappyJumpAnim = true;
    //================== All Fairy Animations  ======================//

    public static FairyAnimationController instance = null;
    /// <summary>
    /// When true at Start, the fairy begins off-screen and flies in through moveFairyUP.
    /// CallFairyForLevelCompleteLandscape clears it.
    /// </summary>
    public bool StartFlyAnim = true;

    public Transform fairylevelCompleteParticle;
    /// <summary>
    /// Sprite choices for the three butterflies. blue_butterfly can read index 3, so at least four
    /// entries are needed.
    /// </summary>
    public List<Sprite> butterflySprite;

    /// <summary>
    /// Counts Fairy_Idle_Flying completions; every second one swaps in a single eye blink.
    /// </summary>
    private int FairyUpDownCount = 0;
    /// <summary>
    /// Counts Fairy_Dance_Loop completions in the normal chain; at 2 it resets and the dance
    /// reverses.
    /// </summary>
    private int FairyDanceCount = 0;
    /// <summary>
    /// Counts afraid-loop completions; it is reset to 0 whenever the afraid pose restarts.
    /// </summary>
    private int FairyAfraidPoseCount = 0;
    /// <summary>
    /// Alternates between 0 and 1 across idle random requests: at 0 the request is skipped, at 1
    /// butterflies are released.
    /// </summary>
    private int randomNo;
    /// <summary>
    /// Set by FairyLevelComplete and reset in Start; while it is true, FairyAfraidPose does
    /// nothing.
    /// </summary>
    private bool FairyLevelCompleteCalled = false;

    public GameObject FairyStick;
    public GameObject FairyStickFlash;
    public Transform fairyRescueParticle;

    /// <summary>
    /// Holds FairyEntry across a power dance so OnPowerComplete can put it back.
    /// </summary>
    bool FairyEntryStatus = false;

    /// <summary>
    /// The three spawned butterflies, kept so OnDestroy can remove any that are still alive.
    /// </summary>
    private GameObject butterfly;
    private GameObject butterfly1;
    private GameObject butterfly2;

    /// <summary>
    /// Throttles the happy sound: cleared when the sound plays and set again by
    /// EnableFairyHappySound after a delay.
    /// </summary>
    bool shouldPlayFairySound = true;

    /// <summary>
    /// Keeps one live controller: the first one becomes instance, and any later copy destroys its
    /// own GameObject.
    /// </summary>
    public void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Re-arms the happy sound ten scaled seconds after FairyHappyJump played it; FairyHappyJump
    /// starts it by name.
    /// </summary>
    IEnumerator EnableFairyHappySound()
    {
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 10f);
        shouldPlayFairySound = true;
    }
    /// <summary>
    /// Power start outside cage mode: shows the fairy clouds, stashes FairyEntry and clears it so
    /// the idle chain cannot interrupt, then plays the dance pose with the dance loop queued after
    /// it.
    /// </summary>
    public void OnPowerClick()
    {
        if (!(GamePlayUI.instance.IsCageMode))
        {
            GamePlayUI.instance.TopPanel.transform.Find("fairy_clouds").gameObject.SetActive(true);
            FairyEntryStatus = FairyEntry;
            FairyEntry = false;
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "Fairy_Dance_Pose", false);
            skeletonAnimation.state.AddAnimation(0, "Fairy_Dance_Loop", true, 0f);
        }
    }

    /// <summary>
    /// Ends a power dance: hides the clouds, restores FairyEntry from the stash and plays
    /// Fairy_Dance_Reverse. With FairyEntry set, the end of that reverse leads to idle flight or
    /// the afraid pose. It relies on OnPowerClick having run first. A second OnPowerClick before
    /// this call stashes false, because the first call already cleared FairyEntry.
    /// </summary>
    public void OnPowerComplete()
    {
        if (!(GamePlayUI.instance.IsCageMode))
        {
            GamePlayUI.instance.TopPanel.transform.Find("fairy_clouds").gameObject.SetActive(false);
            FairyEntry = FairyEntryStatus;
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "Fairy_Dance_Reverse", false);
        }
    }

    /// <summary>
    /// Must run before most public methods, because it caches the SkeletonAnimation and attaches
    /// the Spine callbacks. The component's timeScale is the global time scale times
    /// GamePlay.SpeedIncreaseFactor; for example, 1 × 1.5 gives one and a half times speed, until
    /// the rotate-reverse branch resets it to 1.
    /// </summary>
    void Start()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        skeletonAnimation.timeScale = Time.timeScale * GamePlay.SpeedIncreaseFactor;
        FairyLevelCompleteCalled = false;
        if (StartFlyAnim)
        {

            // Both orientations start at the same off-screen spot with the fly-up loop;
            // moveFairyUP then picks the target for the orientation.
            if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
            {
                skeletonAnimation.state.SetAnimation(0, "Fairy_Fly_Up_Loop", true);
                transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(500f, -1000f, -600f);
            }
            else
            {
                transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(500f, -1000f, -600f);
                skeletonAnimation.state.SetAnimation(0, "Fairy_Fly_Up_Loop", true);

            }
            // Started by name so that StartMovesCollectAnimation and CallFairyForLevelcomplete can
            // stop it with StopCoroutine("moveFairyUP"), which only stops coroutines started from
            // a string.
            StartCoroutine("moveFairyUP");
        }
        else if (GamePlayUI.instance.IsCageMode)
        {
            // Without the entry flight, the cage-mode fairy shows neither stick nor flash.
            FairyStick.gameObject.SetActive(false);
            FairyStickFlash.gameObject.SetActive(false);
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            // The fairy is parked off-screen at x -500 in portrait and at x 500 in landscape.
            transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-500f, -1000f, -600f);
        }
        else
            transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(500f, -1000f, -600f);

        // Complete chains the animations, Start shows or hides the stick, and Event reacts to
        // keyframe events. OnDestroy detaches the Start and Complete handlers.
        skeletonAnimation.state.Complete += FairyAnimationsCompleteCallbacks;
        skeletonAnimation.state.Start += FairyAnimationsStartCallbacks;
        skeletonAnimation.state.Event += SkeletonAnimation_state_Event;

    }

    /// <summary>
    /// Turns on the rescue particle when the playing animation fires the Sad_Particle_Start
    /// keyframe event, except on levels whose objective is Cat or Caramel.
    /// </summary>
    private void SkeletonAnimation_state_Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (e.Data.name.Equals("Sad_Particle_Start"))
        {
            if (GamePlayUI.instance.thisLevelObjective != ObjectiveMode.Cat && GamePlayUI.instance.thisLevelObjective != ObjectiveMode.Caramel)
            {
                fairyRescueParticle.gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Cage-mode capture: plays two clips, starts Cage_Fairy_Caught at a fixed offset of 1.9666667
    /// seconds, queues the looping cage idle and restarts the ten-scaled-second timer for the
    /// look-around idle.
    /// </summary>
    public void FairyStickFallingDownAnimation()
    {
        StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.FairyAfraidInCage));
        StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.Boss3Laugh, 1.5f));
        skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.SetAnimation(0, "Cage_Fairy_Caught", false).Time = 1.9666667f;
        // LastTime is set to the same offset, so the next update continues from that point instead
        // of treating the skipped section as newly played.
        skeletonAnimation.state.GetCurrent(0).LastTime = 1.9666667f;
        skeletonAnimation.state.AddAnimation(0, "Cage_Fairy_Idle", true);
        // Cancelled before Invoke so that this call leaves only one timer pending.
        CancelInvoke("CallFairyIdleSeeRightAnimation");
        Invoke("CallFairyIdleSeeRightAnimation", 10.0f * GamePlay.TimeDecreaseFactor);

    }
    /// <summary>
    /// Stick pickup in cage mode; the pointing pose is queued after the collect with a delay of 1.
    /// </summary>
    public void FairyStickRewardForCageMode()
    {
        skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.SetAnimation(0, "Cage_Fairy_Stick_Collect", false);
        skeletonAnimation.state.AddAnimation(0, "Cage_Fairy_Pointing_Stick_On_Board", false, 1f);
    }

    /// <summary>
    /// Cage-mode level-complete flight: clears FairyEntry, plays the round flight and moves the
    /// fairy in, then after 1.7 scaled seconds forces the looping idle flight. In portrait, the
    /// fairy tweens to local (-71, -568) and calls OnFairyUpAnimComplete by name on arrival. In
    /// landscape, GamePlayUI's FairyCharacter follows Entry_PortraitPath with no arrival callback.
    /// </summary>
    IEnumerator CallFairyForCageModeLevelComplete()
    {
        FairyEntry = false;

        StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.FairyLaughSound));

        // Guard for calls that arrive before Start has cached the component.
        if (skeletonAnimation == null)
        {
            skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
        }
        skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.SetAnimation(0, "Fairy_Fly_Round", false);

        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            iTween.MoveTo(gameObject,
                    iTween.Hash("x", -71f,
                                "y", -568f,
                                "time", GamePlay.TimeDecreaseFactor * 1.5f,
                                "easeType", iTween.EaseType.linear,
                                "oncompletetarget", gameObject,
                                "oncomplete", "OnFairyUpAnimComplete",
                                "ignoretimescale", true, "isLocal", true));

        }
        else
        {
            iTween.MoveTo(GamePlayUI.instance.FairyCharacter.gameObject,
                    iTween.Hash("path", iTweenPath.GetPath("Entry_PortraitPath"),
                                "time", GamePlay.TimeDecreaseFactor * 1.2f,
                                "easeType", iTween.EaseType.linear,
                                "oncompletetarget", GamePlayUI.instance.FairyCharacter.gameObject,
                                "ignoretimescale", false, "isLocal", false));
        }
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1.7f);
        if (!skeletonAnimation.state.ToString().Equals("Fairy_Idle_Flying"))
        {
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "Fairy_Idle_Flying", true);
        }

    }

    /// <summary>
    /// Cage-mode board throw: the pose plays once and the looping throw is queued after it with a
    /// delay of 1.
    /// </summary>
    public void CallFaileyShockwaveAnimForCageMode()
    {
        skeletonAnimation.state.SetAnimation(0, "Fairy_Remaining_Moves_Throw_On_Board_Pose", false);
        skeletonAnimation.state.AddAnimation(0, "Fairy_Remaining_Moves_Throw_On_Board_Loop", true, 1f);

    }

    /// <summary>
    /// Round flight, then the looping idle flight queued to start when the round flight ends.
    /// </summary>
    public void CallFairyEntryToUnlockObjects()
    {
        skeletonAnimation.state.SetAnimation(0, "Fairy_Fly_Round", false);
        if (!skeletonAnimation.state.ToString().Equals("Fairy_Idle_Flying"))
        {
            skeletonAnimation.state.AddAnimation(0, "Fairy_Idle_Flying", true);
        }
    }

    /// <summary>
    /// Breaks the cage, then flies up 1.2 scaled seconds later through CallFairyFlyUp. The wrapper
    /// exists because Invoke can only call a method that takes no arguments.
    /// </summary>
    public void CallFairyShockWaveToUnlockObjects()
    {
        skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.SetAnimation(0, "Fairy_Cage_Break", false);
        Invoke("CallFairyFlyUp", 1.2f * GamePlay.TimeDecreaseFactor);
    }
    public void CallFairyFlyUp()
    {
        FairyCageModeFlyUp(false);
    }

    /// <summary>
    /// Spawns a pooled cloud_blast at cloudBack's x and y with z -5, then hides both cloud layers
    /// 0.1 scaled seconds later through disableClouds.
    /// </summary>
    public void ClouBlast()
    {
        Transform clouds_front = GamePlayUI.instance.TopPanel.transform.Find("cloudBack");
        Transform clouds_blast = ParticleSpawner.ParticlePool.Spawn("cloud_blast");
        clouds_blast.position = new Vector3(clouds_front.position.x, clouds_front.position.y, -5);
        Invoke("disableClouds", 0.1f * GamePlay.TimeDecreaseFactor);
    }

    void FairySadAnimForCageMode()
    {
    }
    void disableClouds()
    {
        Transform clouds_front = GamePlayUI.instance.TopPanel.transform.Find("cloudFront");
        Transform clouds_back = GamePlayUI.instance.TopPanel.transform.Find("cloudBack");
        clouds_front.gameObject.SetActive(false);
        clouds_back.gameObject.SetActive(false);
    }
    /// <summary>
    /// Plays the fly-up pose with its loop queued after it, then lifts the fairy to y 7 after a
    /// 0.15-scaled-second delay with an exponential ease-in. This tween sets no isLocal, so it uses
    /// iTween's default world space, unlike the local entry tweens.
    /// </summary>
    public void FairyCageModeFlyUp(bool IsFairyUnlocked)
    {
        if (IsFairyUnlocked)
        {
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "Fairy_Fly_Up_Pose", false);
        }
        else
        {
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "Fairy_Fly_Up_Pose", false);
            skeletonAnimation.state.SetAnimation(0, "Fairy_Fly_Up_Pose", false);
        }
        skeletonAnimation.state.AddAnimation(0, "Fairy_Fly_Up_Loop", true);
        iTween.MoveTo(gameObject,
                        iTween.Hash("delay", GamePlay.TimeDecreaseFactor * 0.15f,
                                    "y", 7,
                                    "time", GamePlay.TimeDecreaseFactor * 1.1f,
                                    "ignoretimescale", false,
                                    "easeType", iTween.EaseType.easeInExpo));

    }
    /// <summary>
    /// Only the pose is played here; when it ends with FairyEntry set, the normal chain switches to
    /// the looping pointing animation.
    /// </summary>
    public void FairySelectCandyAnim()
    {
        skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.SetAnimation(0, "Fairy_Pointing_Stick_On_Board_Pose", false);
    }
    /// <summary>
    /// Reverses the pointing pose. Switching the flash off and on again re-runs whatever it starts
    /// on activation. The end of the reverse returns the fairy to idle flight, or to the afraid
    /// pose when moves run low.
    /// </summary>
    public void FairySelectCandyCompAnim()
    {
        skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.SetAnimation(0, "Fairy_Pointing_Stick_On_Board_Reverse", false);
        if (FairyStickFlash)
        {
            FairyStickFlash.SetActive(false);
            FairyStickFlash.SetActive(true);
        }
    }

    /// <summary>
    /// Entry flight started by Start. On levels not in HelpLevelNoList it first waits two scaled
    /// seconds. The flight takes 0.85 scaled seconds on help levels and 1.2 otherwise; with a
    /// factor of 1, a normal level waits 2 s and then flies for 1.2 s. On arrival, iTween calls
    /// FairyUPComplete by name, so that method must keep its name.
    /// </summary>
    IEnumerator moveFairyUP()
    {

        if (!GamePlayUI.instance.HelpLevelNoList.Contains(UserProfile.CurrentLevel))
        {
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 2f);
        }
        StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.FairyEntry));
        float UpTime = 1.2f;
        if ((GamePlayUI.instance.HelpLevelNoList.Contains(UserProfile.CurrentLevel))
            )
        {
            UpTime = 0.85f;
        }

        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            // Portrait target is local (-71, -568) and landscape is (380, -318). ignoretimescale
            // makes the flight run on real time whatever Time.timeScale is.
            iTween.MoveTo(gameObject,
                    iTween.Hash("x", -71f,
                    "y", -568f,
                    "time", GamePlay.TimeDecreaseFactor * UpTime,
                    "easeType", iTween.EaseType.linear,
                    "oncompletetarget", gameObject,
                    "oncomplete", "FairyUPComplete",
                    "ignoretimescale", true, "isLocal", true));
        }
        else
        {
            iTween.MoveTo(gameObject,
                    iTween.Hash("x", 380f,
                                "y", -318f,
                                "time", GamePlay.TimeDecreaseFactor * UpTime,
                                "easeType", iTween.EaseType.linear,
                                "oncompletetarget", gameObject,
                                "oncomplete", "FairyUPComplete",
                                "ignoretimescale", true, "isLocal", true));
        }
    }

    /// <summary>
    /// Stops the entry flight. When asked, it replays the round flight toward the board and waits
    /// 1.7 scaled seconds; otherwise it goes on at once. It then calls OnFairyUpAnimComplete to
    /// start the moves-collect chain.
    /// </summary>
    IEnumerator StartMovesCollectAnimation(bool CallFairyupAnim)
    {
        StopCoroutine("moveFairyUP");
        if (CallFairyupAnim)
        {
            FairyEntry = false;
            StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.FairyLaughSound));
            if (skeletonAnimation == null)
            {
                skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
            }
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "Fairy_Fly_Round", false);
            if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
            {
                iTween.MoveTo(gameObject,
                        iTween.Hash("x", -71f,
                                    "y", -568f,
                                    "time", GamePlay.TimeDecreaseFactor * 1.5f,
                                    "easeType", iTween.EaseType.linear,
                                    "oncompletetarget", gameObject,
                                    "oncomplete", "OnFairyUpAnimComplete",
                                    "ignoretimescale", true, "isLocal", true));
            }
            else
            {
                iTween.MoveTo(GamePlayUI.instance.FairyCharacter.gameObject,
                        iTween.Hash("path", iTweenPath.GetPath("Entry_PortraitPath"),
                                    "time", GamePlay.TimeDecreaseFactor * 1.2f,
                                    "easeType", iTween.EaseType.linear,
                                    "oncompletetarget", GamePlayUI.instance.FairyCharacter.gameObject,
                                    "ignoretimescale", false, "isLocal", false));
            }

            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1.7f);
        }

        OnFairyUpAnimComplete();
    }

    /// <summary>
    /// Brings the fairy in for level complete from local (-500, -1000, -600) with the looping
    /// fly-up. FairyEntry is cleared, so no branch of the complete callback replaces
    /// Fairy_Fly_Up_Loop and it keeps looping. Neither tween has an arrival callback.
    /// </summary>
    public void CallFairyForLevelCompleteLandscape()
    {
        FairyEntry = false;
        StartFlyAnim = false;
        StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.FairyEntry));
        if (skeletonAnimation == null)
        {
            skeletonAnimation = GetComponent<SkeletonAnimation>();
        }
        transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-500f, -1000f, -600f);
        skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.SetAnimation(0, "Fairy_Fly_Up_Loop", true);
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            iTween.MoveTo(gameObject,
                    iTween.Hash("y", -568f,
                                "time", GamePlay.TimeDecreaseFactor * 1.5f,
                                "easeType", iTween.EaseType.linear,
                                "ignoretimescale", true, "isLocal", true));
        }
        else
        {
            iTween.MoveTo(gameObject,
                    iTween.Hash("path", iTweenPath.GetPath("Entry_PortraitPath"),
                                "time", GamePlay.TimeDecreaseFactor * 1.2f,
                                "easeType", iTween.EaseType.linear,
                                "ignoretimescale", false, "isLocal", false));
        }
    }
    /// <summary>
    /// Stops the entry flight, clears FairyEntry and plays one round flight. The round flight leads
    /// to idle flight only when FairyLevelCompleteAnimation is set.
    /// </summary>
    public void CallFairyForLevelcomplete()
    {
        StopCoroutine("moveFairyUP");
        FairyEntry = false;
        StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.FairyEntry));
        if (skeletonAnimation == null)
        {
            skeletonAnimation = GetComponent<SkeletonAnimation>();
        }
        skeletonAnimation.state.ClearTracks();
        // The animation state's own time scale, which multiplies with the component's timeScale
        // set in Start.
        skeletonAnimation.state.TimeScale = 1.2f;
        skeletonAnimation.state.SetAnimation(0, "Fairy_Fly_Round", false);
    }
    /// <summary>
    /// Arrival step of the moves-collect chain: sets FairyMovesCollectAnimation, then plays the
    /// stick collect pose when at least one move is left. With moveCount 0 it goes straight to the
    /// dance pose, which that chain turns into the looping dance.
    /// </summary>
    void OnFairyUpAnimComplete()
    {
        FairyMovesCollectAnimation = true;
        if (GamePlayUI.instance.moveCount >= 1)
        {
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "Fairy_Remaining_Moves_Collect_In_Stick_Pose", false);
        }
        else
        {
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "Fairy_Dance_Pose", false);
        }
    }

    /// <summary>
    /// With false, plays the board throw pose; when the pose ends, the throw sound and the looping
    /// throw follow. With true, plays a laugh and the throw reverse, which leads to the dance pose
    /// and then the looping dance.
    /// </summary>
    IEnumerator StartMovesThrowAnimation(bool AnimationCompleted)
    {
        if (!AnimationCompleted)
        {
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "Fairy_Remaining_Moves_Throw_On_Board_Pose", false);
        }
        else
        {
            StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.FairyLaughSound, 1));
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "Fairy_Remaining_Moves_Throw_Reverse", false);
        }

        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0f);
    }

    /// <summary>
    /// End of the entry flight: sets FairyEntry, which turns on the normal complete chain. It also
    /// shows the clouds, snaps the fairy to its resting spot for the orientation and plays
    /// Fairy_Fly_Up_Reverse, whose end gives idle flight or the afraid pose.
    /// </summary>
    void FairyUPComplete()
    {
        FairyEntry = true;
        GamePlayUI.instance.TopPanel.transform.Find("fairy_clouds").gameObject.SetActive(true);
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
            transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-450f, 0f, -600f);
        else
            transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 235f, -600f);

        skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.SetAnimation(0, "Fairy_Fly_Up_Reverse", false);
    }

    /// <summary>
    /// Starts the afraid cycle outside cage mode, unless level complete was already called.
    /// Resetting the counter makes the first eye blink come on the second loop.
    /// </summary>
    public void FairyAfraidPose()
    {
        if (!GamePlayUI.instance.IsCageMode)
        {
            if (!FairyLevelCompleteCalled)
            {
                FairyAfraidPoseCount = 0;
                skeletonAnimation.state.ClearTracks();
                skeletonAnimation.state.SetAnimation(0, "Fairy_Afraid_Pose", false);
            }
        }
    }

    /// <summary>
    /// Marks level complete, which blocks later afraid poses, and throws the stick. With FairyEntry
    /// set, the end of the throw leads to the dance pose and then the looping dance.
    /// </summary>
    public void FairyLevelComplete()
    {
        FairyLevelCompleteCalled = true;
        skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.SetAnimation(0, "Fairy_Throw_Stick_Up_Side", false);
    }

    /// <summary>
    /// Plays the cage or the normal happy jump once per arming of FairyHappyJumpAnim. The end of
    /// the jump returns the cage fairy to its idle, and the normal fairy to idle flight or one
    /// round flight.
    /// </summary>
    public void FairyHappyJump(bool powerGenerated = false)
    {
        if (GamePlayUI.instance.IsCageMode)
        {
            if (FairyHappyJumpAnim)
            {
                // The happy sound plays only for power-generated jumps and at most once in any ten
                // scaled seconds.
                if (powerGenerated && shouldPlayFairySound)
                {
                    StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.Fairy4810HappySound));
                    shouldPlayFairySound = false;
                    StartCoroutine("EnableFairyHappySound");
                }
                FairyHappyJumpAnim = false;
                skeletonAnimation.state.ClearTracks();
                skeletonAnimation.state.SetAnimation(0, "Cage_Fairy_Happy_Jump", false);
            }
        }
        else
        {
            if (FairyHappyJumpAnim)
            {
                if (powerGenerated && shouldPlayFairySound)
                {
                    StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.Fairy4810HappySound));
                    shouldPlayFairySound = false;
                    StartCoroutine("EnableFairyHappySound");
                }
                FairyHappyJumpAnim = false;
                skeletonAnimation.state.ClearTracks();
                skeletonAnimation.state.SetAnimation(0, "Fairy_Happy_Jump", false);
            }
        }
    }

    /// <summary>
    /// 0 plays the sad pose with the failure sound, and the pose turns into its loop when it ends.
    /// 1 plays the exit with the same sound. 2 plays the happy near-miss and arms one round flight
    /// after it. Other values, and cage mode, do nothing.
    /// </summary>
    public void FairySadAnimation(int reverseAnimation = 0)
    {
        if (!(GamePlayUI.instance.IsCageMode))
        {
            if (reverseAnimation == 0)
            {
                StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.FairyLevelFailed));
                skeletonAnimation.state.ClearTracks();
                skeletonAnimation.state.SetAnimation(0, "Fairy_So_Close_Sad_Pose", false);
            }
            else if (reverseAnimation == 1)
            {
                StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.FairyLevelFailed));
                skeletonAnimation.state.ClearTracks();
                skeletonAnimation.state.SetAnimation(0, "Fairy_So_Close_Sad_Go_Out", false);
            }
            else if (reverseAnimation == 2)
            {
                skeletonAnimation.state.ClearTracks();
                skeletonAnimation.state.SetAnimation(0, "Fairy_So_Close_Happy", false);
                ShouldPlayFairyRoundAnim = true;
            }
        }
    }

    /// <summary>
    /// Removes any butterflies still alive and detaches the Spine callbacks; it relies on Start
    /// having cached skeletonAnimation.
    /// </summary>
    void OnDestroy()
    {
        if (butterfly != null)
            Destroy(butterfly);

        if (butterfly1 != null)
            Destroy(butterfly1);

        if (butterfly2 != null)
            Destroy(butterfly2);

        skeletonAnimation.state.Start -= FairyAnimationsStartCallbacks;
        skeletonAnimation.state.Complete -= FairyAnimationsCompleteCallbacks;

    }

    /// <summary>
    /// Switches the complete callback from the moves-collect chain to the level-complete chain,
    /// then starts by name the delayed fly-up pose below.
    /// </summary>
    IEnumerator FairyLevelCompleteAnim()
    {

        FairyMovesCollectAnimation = false;
        FairyLevelCompleteAnimation = true;
        StartCoroutine("FairyMoveAnimationCompelte");
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0f);
    }


    /// <summary>
    /// After 0.2 scaled seconds, plays the fly-up pose. The level-complete chain turns its end into
    /// the looping fly-up, hides the stick and flash, and starts GamePlayUI's OnLevelComplete
    /// coroutine.
    /// </summary>
    IEnumerator FairyMoveAnimationCompelte()
    {
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.2f);
        skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.SetAnimation(0, "Fairy_Fly_Up_Pose", false);
    }

    /// <summary>
    /// After one scaled second, and only with music enabled, plays the fly-up clip on GamePlay's
    /// AudioSource, starting silent and fading to full volume over half a scaled second.
    /// </summary>
    IEnumerator PlayFairyUpSound()
    {
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1.00f);
        if (LannoLin.Controllers.AudioManager.isMusicEnabled)
        {
            GamePlay.instance.GetComponent<AudioSource>().clip = GamePlaySounds.instance.FairyGoingToUp;
            GamePlay.instance.GetComponent<AudioSource>().Play();
            GamePlay.instance.GetComponent<AudioSource>().volume = 0.0f;
            iTween.AudioTo(GamePlay.instance.gameObject, iTween.Hash("audiosource", GamePlay.instance.GetComponent<AudioSource>(),
                "volume", 1.0f,
                "time", GamePlay.TimeDecreaseFactor * 0.5f,
                "easetype", iTween.EaseType.linear));
        }

    }
    //================== All Fairy Animations Callbacks  ======================//
    void FairyAnimationsStartCallbacks(Spine.AnimationState state, int trackIndex)
    {
        // Runs as each animation starts. Any name containing Fairy_Idle hides the stick, and that
        // includes Cage_Fairy_Idle; the pointing reverse hides it too. Any other animation outside
        // cage mode shows the stick.
        if (state.ToString().Contains("Fairy_Idle") || state.ToString().Contains("Fairy_Pointing_Stick_On_Board_Reverse"))
        {
            if (FairyStick)
            {
                FairyStick.SetActive(false);
            }
        }
        else if (!GamePlayUI.instance.IsCageMode)
        {
            if (FairyStick)
            {
                FairyStick.SetActive(true);
            }
        }

    }
    /// <summary>
    /// Touch hooks for the cage look-around timer; OnDisable removes them.
    /// </summary>
    void OnEnable()
    {
        IT_Gesture.onTouchUpE += OnTouchUp;
        IT_Gesture.onTouchDownE += OnTouchDown;
    }

    /// <summary>
    /// A touch down cancels the pending look-around idle.
    /// </summary>
    private void OnTouchDown(Vector2 pos)
    {
        CancelInvoke("CallFairyIdleSeeRightAnimation");
    }

    /// <summary>
    /// The release schedules the look-around ten scaled seconds later.
    /// </summary>
    private void OnTouchUp(Vector2 pos)
    {
        Invoke("CallFairyIdleSeeRightAnimation", 10.0f * GamePlay.TimeDecreaseFactor);
    }

    /// <summary>
    /// Reschedules itself every ten scaled seconds. It plays the look-around only while
    /// Cage_Fairy_Idle is current, then queues the idle back.
    /// </summary>
    void CallFairyIdleSeeRightAnimation()
    {
        if (skeletonAnimation.state.ToString().Equals("Cage_Fairy_Idle"))
        {
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "Cage_Fairy_Idle_See_Right_Left", false);
            skeletonAnimation.state.AddAnimation(0, "Cage_Fairy_Idle", true);
        }
        CancelInvoke("CallFairyIdleSeeRightAnimation");
        Invoke("CallFairyIdleSeeRightAnimation", 10.0f * GamePlay.TimeDecreaseFactor);
    }

    /// <summary>
    /// Hides the fairy clouds and detaches the touch handlers.
    /// </summary>
    void OnDisable()
    {
        GamePlayUI.instance.TopPanel.transform.Find("fairy_clouds").gameObject.SetActive(false);
        IT_Gesture.onTouchUpE -= OnTouchUp;
        IT_Gesture.onTouchDownE -= OnTouchDown;
    }
    /// <summary>
    /// Chains the animations. The name of the animation that just finished comes from
    /// state.ToString(), which, with only track 0 in use, is that animation's name. Cage mode has
    /// its own chain. Otherwise level complete is checked first, then moves collect, then the
    /// normal chain; the normal steps run only while FairyEntry is set, but the afraid and
    /// idle-random steps after them do not need it.
    /// </summary>
    void FairyAnimationsCompleteCallbacks(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        if (GamePlayUI.instance.IsCageMode)
        {
            if (state.ToString().Equals("Cage_Fairy_Idle"))
            {
                // On the second cage idle loop (loopCount 2), plays the eye-blink variant once and
                // queues the idle back as a new entry, so its loop count starts over.
                if (loopCount == 2)
                {
                    skeletonAnimation.state.ClearTracks();
                    skeletonAnimation.state.SetAnimation(0, "Cage_Fairy_Idle_EB", false);
                    skeletonAnimation.state.AddAnimation(0, "Cage_Fairy_Idle", true);
                }
            }
            else if (state.ToString().Equals("Cage_Fairy_Happy_Jump"))
            {
                skeletonAnimation.state.ClearTracks();
                skeletonAnimation.state.SetAnimation(0, "Cage_Fairy_Idle", true);
            }
        }
        else
        {
            if (FairyLevelCompleteAnimation)
            {
                // Level-complete chain: the round flight settles into idle flight, and the fly-up
                // pose hands over to GamePlayUI's OnLevelComplete coroutine, started by name with
                // this GameObject.
                if (state.ToString().Equals("Fairy_Fly_Round"))
                {
                    skeletonAnimation.state.ClearTracks();
                    skeletonAnimation.state.SetAnimation(0, "Fairy_Idle_Flying", true);
                }
                else if (state.ToString().Equals("Fairy_Fly_Up_Pose"))
                {
                    skeletonAnimation.state.ClearTracks();
                    skeletonAnimation.state.SetAnimation(0, "Fairy_Fly_Up_Loop", true);
                    FairyStick.gameObject.SetActive(false);
                    FairyStickFlash.gameObject.SetActive(false);
                    GamePlayUI.instance.StartCoroutine("OnLevelComplete", gameObject);
                }
            }
            else if (FairyMovesCollectAnimation)
            {
                if (state.ToString().Equals("Fairy_Remaining_Moves_Collect_In_Stick_Pose"))
                {

                }
                else if (state.ToString().Equals("Fairy_Remaining_Moves_Throw_On_Board_Pose"))
                {
                    // The throw sound plays as the board throw pose ends and its loop begins.
                    StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.FairyThrowMoves));
                    skeletonAnimation.state.ClearTracks();
                    skeletonAnimation.state.SetAnimation(0, "Fairy_Remaining_Moves_Throw_On_Board_Loop", true);
                }
                else if (state.ToString().Equals("Fairy_Remaining_Moves_Throw_Reverse"))
                {
                    skeletonAnimation.state.ClearTracks();
                    skeletonAnimation.state.SetAnimation(0, "Fairy_Dance_Pose", false);
                }
                else if (state.ToString().Equals("Fairy_Dance_Pose"))
                {
                    skeletonAnimation.state.ClearTracks();
                    skeletonAnimation.state.SetAnimation(0, "Fairy_Dance_Loop", true);
                }
            }
            else
            {
                if (FairyEntry)
                {
                    // The rotate pose leads into the rotate loop, which reverses on its second
                    // completion.
                    if (skeletonAnimation.state.ToString().Equals("Fairy_Rotate_Pose"))
                    {
                        StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.FairyLaughSound));
                        skeletonAnimation.state.ClearTracks();
                        skeletonAnimation.state.SetAnimation(0, "Fairy_Rotate", true);
                    }
                    else if (skeletonAnimation.state.ToString().Equals("Fairy_Rotate"))
                    {
                        if (loopCount == 2)
                        {
                            skeletonAnimation.state.ClearTracks();
                            skeletonAnimation.state.SetAnimation(0, "Fairy_Rotate_Reverse", false);
                        }
                    }
                    else if (state.ToString().Equals("Fairy_Rotate_Reverse") || state.ToString().Equals("Fairy_Dance_Reverse"))
                    {
                        // With 1 to 3 moves left and the game neither complete nor over, the fairy
                        // becomes afraid. For example, moveCount 2 picks the afraid pose, while 0
                        // or 4 returns to idle flight at normal component speed.
                        if (!GamePlay.instance.gameComplete && !GamePlay.instance.gameOver && GamePlayUI.instance.moveCount <= 3 && GamePlayUI.instance.moveCount > 0)
                        {
                            FairyAfraidPose();
                        }
                        else
                        {
                            skeletonAnimation.state.ClearTracks();
                            skeletonAnimation.state.SetAnimation(0, "Fairy_Idle_Flying", true);
                            skeletonAnimation.timeScale = 1.0f;
                        }
                    }
                    else if (state.ToString().Equals("Fairy_Idle_Flying"))
                    {
                        // Every second completion plays a single eye blink, and the blink's end
                        // returns to idle flight further down.
                        FairyUpDownCount++;
                        if (FairyUpDownCount % 2 == 0)
                        {
                            skeletonAnimation.state.ClearTracks();
                            skeletonAnimation.state.SetAnimation(0, "Fairy_Idle_Eye_Blink", false);
                        }
                    }

                    else if (state.ToString().Equals("Fairy_Fly_Up_Loop"))
                    {

                        // The fly-up loop ends by reversing into the resting pose.
                        skeletonAnimation.state.ClearTracks();
                        skeletonAnimation.state.SetAnimation(0, "Fairy_Fly_Up_Reverse", false);

                    }
                    else if (state.ToString().Equals("Fairy_Fly_Up_Reverse") || state.ToString().Equals("Fairy_Idle_Eye_Blink") ||
                                   state.ToString().Equals("Fairy_Fly_Round") || state.ToString().Equals("Fairy_Pointing_Stick_On_Board_Reverse")
                                       || state.ToString().Equals("Fairy_Idle_Release_Butterfly"))
                    {
                        if (!GamePlay.instance.gameComplete && !GamePlay.instance.gameOver && GamePlayUI.instance.moveCount <= 3 && GamePlayUI.instance.moveCount > 0)
                        {
                            FairyAfraidPose();
                        }
                        else
                        {
                            // Only the round flight clears the tracks first; the other endings are
                            // replaced directly by SetAnimation on track 0.
                            if (state.ToString().Equals("Fairy_Fly_Round"))
                            {
                                skeletonAnimation.state.ClearTracks();

                            }
                            skeletonAnimation.state.SetAnimation(0, "Fairy_Idle_Flying", true);
                        }
                    }
                    else if (state.ToString().Equals("Fairy_Happy_Jump") || state.ToString().Equals("Fairy_So_Close_Happy"))
                    {
                        // Uses up the single round flight armed by FairySadAnimation(2).
                        if (ShouldPlayFairyRoundAnim)
                        {
                            ShouldPlayFairyRoundAnim = false;
                            skeletonAnimation.state.ClearTracks();
                            StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.FairyFlyRound));
                            skeletonAnimation.state.SetAnimation(0, "Fairy_Fly_Round", false);
                        }
                        else
                        {
                            skeletonAnimation.state.ClearTracks();
                            skeletonAnimation.state.SetAnimation(0, "Fairy_Idle_Flying", true);
                        }
                    }
                    else if (state.ToString().Equals("Fairy_Pointing_Stick_On_Board_Pose"))
                    {
                        skeletonAnimation.state.ClearTracks();
                        skeletonAnimation.state.SetAnimation(0, "Fairy_Pointing_Stick_On_Board_Loop", true);
                    }
                    else if (state.ToString().Equals("Fairy_So_Close_Sad_Pose"))
                    {
                        skeletonAnimation.state.ClearTracks();
                        skeletonAnimation.state.SetAnimation(0, "Fairy_So_Close_Sad_Loop", true);
                    }
                    else if (state.ToString().Equals("Fairy_Throw_Stick_Up_Side"))
                    {
                        skeletonAnimation.state.ClearTracks();
                        skeletonAnimation.state.SetAnimation(0, "Fairy_Dance_Pose", false);
                    }
                    else if (state.ToString().Equals("Fairy_Dance_Pose"))
                    {
                        skeletonAnimation.state.ClearTracks();
                        skeletonAnimation.state.SetAnimation(0, "Fairy_Dance_Loop", true);
                    }
                    else if (state.ToString().Equals("Fairy_Dance_Loop"))
                    {
                        // On the second dance loop the count resets and the dance reverses; the
                        // reverse's end gives idle flight or the afraid pose.
                        FairyDanceCount++;
                        if (FairyDanceCount == 2)
                        {
                            FairyDanceCount = 0;
                            skeletonAnimation.state.ClearTracks();
                            skeletonAnimation.state.SetAnimation(0, "Fairy_Dance_Reverse", false);
                        }
                    }

                }

                // The afraid cycle does not depend on FairyEntry: the pose and the blink both lead
                // into the up-and-down loop, and every second loop completion plays the blink
                // once.
                if (state.ToString().Equals("Fairy_Afraid_Pose") || state.ToString().Equals("Fairy_Afraid_Fly_Up_&_Down_With_Eye_Blink"))
                {
                    skeletonAnimation.state.ClearTracks();
                    skeletonAnimation.state.SetAnimation(0, "Fairy_Afraid_Fly_Up_&_Down_Loop", true);
                }
                if (state.ToString().Equals("Fairy_Afraid_Fly_Up_&_Down_Loop"))
                {
                    FairyAfraidPoseCount++;
                    if (FairyAfraidPoseCount % 2 == 0)
                    {
                        skeletonAnimation.state.ClearTracks();
                        skeletonAnimation.state.SetAnimation(0, "Fairy_Afraid_Fly_Up_&_Down_With_Eye_Blink", false);
                    }
                }

                // For an idle random request, the next Fairy_Idle_Flying completion only flips
                // randomNo from 0 to 1. The following request releases butterflies with their
                // sound and sets randomNo back to 0. For example, three requests in a row give
                // skip, release, skip.
                if (FairyIdleRandomAnimation)
                {

                    if (state.ToString().Equals("Fairy_Idle_Flying"))
                    {
                        FairyIdleRandomAnimation = false;

                        if (randomNo == 0)
                        {
                            randomNo = 1;
                        }
                        else
                        {
                            StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.FairyThrowButterFlySound));
                            skeletonAnimation.state.ClearTracks();
                            skeletonAnimation.state.SetAnimation(0, "Fairy_Idle_Release_Butterfly", false);
                            randomNo = 0;
                            StartCoroutine("blue_butterfly");
                        }
                    }

                }
            }

        }

    }
    //================== All Fairy Animations Callbacks  ======================//

    IEnumerator blue_butterfly()
    {
        // Picks a random sprite index to leave out, then gives the three butterflies rising
        // indices from 0 that skip it. With index 1 left out they get 0, 2 and 3; with index 0
        // left out they get 1, 2 and 3.
        int butterflySpriteID = 0;
        int butterflySpriteIDFlag = 0;

        butterflySpriteID = Random.Range(0, butterflySprite.Count);
        // Each butterfly is spawned from the blue_butterfly resource under the fairy's parent, 80
        // units left of and 200 above the fairy at z -650. It then follows its own path for three
        // scaled seconds, turned along the path on the z axis.
        butterfly = Singleton<LannoLin.Controllers.StackManager>.Instance.SpawnPrefabFromResources("GamePlay/blue_butterfly", true);

        if (butterflySpriteID == butterflySpriteIDFlag)
        {
            butterflySpriteIDFlag++;
        }
        butterfly.transform.Find("blue_butter").GetComponent<SpriteRenderer>().sprite = butterflySprite[butterflySpriteIDFlag];
        butterflySpriteIDFlag++;

        butterfly.transform.SetParent(transform.parent);
        butterfly.transform.localPosition = new Vector3(transform.localPosition.x - 80f, transform.localPosition.y + 200f, -650f);
        iTween.MoveTo(butterfly, iTween.Hash("path", iTweenPath.GetPath("butterflyPath1"),
                    "time", GamePlay.TimeDecreaseFactor * 3f,
                    "orienttopath", true,
                    "axis", "z",
                    "easeType", iTween.EaseType.linear,
                    "ignoretimescale", false, "isLocal", false));


        butterfly1 = Singleton<LannoLin.Controllers.StackManager>.Instance.SpawnPrefabFromResources("GamePlay/blue_butterfly", true);
        if (butterflySpriteID == butterflySpriteIDFlag)
        {
            butterflySpriteIDFlag++;
        }
        butterfly1.transform.Find("blue_butter").GetComponent<SpriteRenderer>().sprite = butterflySprite[butterflySpriteIDFlag];
        butterflySpriteIDFlag++;

        butterfly1.transform.SetParent(transform.parent);
        butterfly1.transform.localPosition = new Vector3(transform.localPosition.x - 80f, transform.localPosition.y + 200f, -650f);
        iTween.MoveTo(butterfly1, iTween.Hash("path", iTweenPath.GetPath("butterflyPath2"),
                    "time", GamePlay.TimeDecreaseFactor * 3f,
                    "orienttopath", true,
                    "axis", "z",
                    "easeType", iTween.EaseType.linear,
                    "ignoretimescale", false, "isLocal", false));

        butterfly2 = Singleton<LannoLin.Controllers.StackManager>.Instance.SpawnPrefabFromResources("GamePlay/blue_butterfly", true);
        if (butterflySpriteID == butterflySpriteIDFlag)
        {
            butterflySpriteIDFlag++;
        }
        butterfly2.transform.Find("blue_butter").GetComponent<SpriteRenderer>().sprite = butterflySprite[butterflySpriteIDFlag];


        butterfly2.transform.SetParent(transform.parent);
        butterfly2.transform.localPosition = new Vector3(transform.localPosition.x - 80f, transform.localPosition.y + 200f, -650f);
        iTween.MoveTo(butterfly2, iTween.Hash("path", iTweenPath.GetPath("butterflyPath3"),
                    "time", GamePlay.TimeDecreaseFactor * 3f,
                    "orienttopath", true,
                    "axis", "z",
                    "easeType", iTween.EaseType.linear,
                    "ignoretimescale", false, "isLocal", false));




        // Waits past the three-second flights, then removes whichever butterflies still exist.
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 4f);
        if (butterfly != null)
            Destroy(butterfly);

        if (butterfly1 != null)
            Destroy(butterfly1);

        if (butterfly2 != null)
            Destroy(butterfly2);

    }

}
