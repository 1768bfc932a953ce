/*
 * Drives a single Spine boss skeleton through a thunder-shock reaction chain: hit, dizziness pose,
 * looping dizziness, reverse, then back to idle. Each step is queued from the Complete callback,
 * which picks the next animation from the one just finished.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class Boss1HelpAnimationController : MonoBehaviour
{
    SkeletonAnimation skeletonAnimation;
    int DizzinessLoopCnt;
    /// <summary>
    /// Static handle to the first instance; later copies destroy themselves in Awake.
    /// </summary>
    public static Boss1HelpAnimationController instance = null;

    public void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
    }

    private void Start()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        // Playback speed follows the global time scale times the gameplay speed factor, read once
        // here.
        skeletonAnimation.timeScale = Time.timeScale * GamePlay.SpeedIncreaseFactor;
        // Subscribed for the object's lifetime and removed in OnDestroy.
        skeletonAnimation.state.Complete += Boss1AnimationsCompleteCallbacks;

        skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Idle", true);
    }

    void OnEnable()
    {
        // On the first enable this runs before Start, so the field is still null and Start sets
        // idle instead.
        if (skeletonAnimation != null)
        {
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Idle", true);
        }
    }

    public void OnBoss_Idle()
    {
        skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Idle", true);
    }

    public void BossThunderShock()
    {
        // Restarts the dizziness loop count for this shock.
        DizzinessLoopCnt = 0;
        skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Hit_By_Thunder_Shock", false);
    }

    void Boss1Dizziness()
    {
        skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Dizziness_Pose", false);
    }


    private void OnDestroy()
    {
        skeletonAnimation.state.Complete -= Boss1AnimationsCompleteCallbacks;
    }

    private void Boss1AnimationsCompleteCallbacks(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        if (state.ToString().Equals("Boss_Blue_Dizziness_Reverse"))
        {
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Idle", true);
        }
        else if (state.ToString().Equals("Boss_Blue_Hit_By_Thunder_Shock"))
        {
            Boss1Dizziness();
        }
        else if (state.ToString().Equals("Boss_Blue_Dizziness_Pose"))
        {
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Dizziness_Loop", true);
        }
        else if (state.ToString().Equals("Boss_Blue_Dizziness_Loop"))
        {
            DizzinessLoopCnt++;
            // The loop plays twice before reversing: count 1 keeps looping, count 2 switches to
            // the reverse, which then returns to idle.
            if (DizzinessLoopCnt % 2 == 0)
            {
                skeletonAnimation.state.ClearTracks();
                skeletonAnimation.state.SetAnimation(0, "Boss_Blue_Dizziness_Reverse", false);
            }
        }
    }
}
