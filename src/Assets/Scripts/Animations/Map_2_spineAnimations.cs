/*
 * Alternates a bubble-blowing Spine animation with its looping idle. After the idle's third loop
 * it plays Blowing_Bubbles once, and when that completes it returns to the looping idle.
 */
using UnityEngine;
using Spine.Unity;
using Spine;


public class Map_2_spineAnimations : MonoBehaviour {

    private SkeletonAnimation skeletonAnimation;
    // Use this for initialization
    void Start () {
        skeletonAnimation =  GetComponent<SkeletonAnimation>();
        skeletonAnimation.state.Complete += Map2Anim;
    }

    void OnDestroy()
    {
        skeletonAnimation.state.Complete -= Map2Anim;
    }

    void Map2Anim(Spine.AnimationState state, int trackIndex, int LoopCount)
    {
        // Only the completion whose loop count is exactly 3 triggers the switch; other idle
        // completions leave it looping.
        if (state.ToString().Equals("Blowing_Bubbles_Idle") && LoopCount ==3)
        {
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "Blowing_Bubbles", false);
        }
        else if (state.ToString().Equals("Blowing_Bubbles"))
        {
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "Blowing_Bubbles_Idle", true);
        }
    }




}
