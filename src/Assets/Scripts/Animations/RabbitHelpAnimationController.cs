/*
 * Runs a rabbit's Spine animations on track 0 as completion-driven transitions and keeps a static
 * instance for outside callers such as RabbitObjectiveComplete. The idle alternates between
 * Rabbit_Idle_Breathing and an ear-and-eye movement. Eating and objective animations end with a
 * happy jump back to the idle. A Balloon_Blast Spine event reveals an optional particle object.
 * Start must run before the skeleton is used by RabbitObjectiveComplete or the handlers.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
public class RabbitHelpAnimationController : MonoBehaviour {


    private SkeletonAnimation skeletonAnimation;
    /// <summary>
    /// The first instance to wake becomes the shared one, and any later instance destroys its whole
    /// game object.
    /// </summary>
    public static RabbitHelpAnimationController instance=null;
    public Transform BallonBlastParticle = null;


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
    private void OnEnable()
    {

        // On the first enable this runs before Start, so the field is still null and Start sets
        // the idle instead; later re-enables restart the idle.
        if(skeletonAnimation != null)
        {
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0,"Rabbit_Idle_Breathing",true);
        }


    }
    // Use this for initialization
    void Start () {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        // The speed uses the global time scale as read at Start, multiplied by
        // GamePlay.SpeedIncreaseFactor; later changes to either value are not applied here.
        skeletonAnimation.timeScale = Time.timeScale * GamePlay.SpeedIncreaseFactor;
        skeletonAnimation.state.Complete += RabbitAnimationsCompleteCallbacks;
        skeletonAnimation.state.Event += SkeletonAnimation_state_Event;
        skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.SetAnimation(0, "Rabbit_Idle_Breathing", true);

    }

    private void SkeletonAnimation_state_Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (e.Data.Name == "Balloon_Blast" && BallonBlastParticle!=null)
        {
            BallonBlastParticle.gameObject.SetActive(true);

        }
    }

    private void OnDestroy()
    {
        skeletonAnimation.state.Complete -= RabbitAnimationsCompleteCallbacks;
        skeletonAnimation.state.Event -= SkeletonAnimation_state_Event;
    }


    public void RabbitObjectiveComplete()
    {
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0,"Rabbit_Eating_ChewingGum",false);
    }

    void RabbitAnimationsCompleteCallbacks(Spine.AnimationState state, int trackIndex,int loopCount)
    {

        // Eating, chewing gum and Sad_Reverse all lead to Happy_Jump, and its completion below
        // returns the rabbit to the breathing idle.
        if (state.ToString().Equals("Rabbit_Sad_Reverse") ||state.ToString().Equals("Rabbit_Eating") || state.ToString().Equals("Rabbit_Eating_ChewingGum"))
        {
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
            // The mouth-open sequence runs pose, loop, reverse, then Rabbit_Eating, then
            // Happy_Jump and the idle.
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
            // Starts the coroutine rabbitGotoRuscue on this component by name while the flying
            // loop plays.
            StartCoroutine("rabbitGotoRuscue");
        }
        else if (state.ToString().Equals("Rabbit_Eating_Mouth_Open_Reverse"))
        {
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "Rabbit_Eating", false);
        }
       else if (state.ToString().Equals("Rabbit_Idle_Breathing"))
        {
            // Breathing loops, so its completion fires after each cycle, and each cycle is
            // followed by one ear-and-eye movement before breathing resumes.
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "Rabbit_Idle_Ear_&_Eye_Movement", false);
        }
        else
        if (state.ToString().Equals("Rabbit_Idle_Ear_&_Eye_Movement") || state.ToString().Equals("Rabbit_Happy_Jump"))
        {
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "Rabbit_Idle_Breathing",true);
        }



    }






}
