/*
 * Chains Spine animations on track 0 each time one completes, by matching the state's text form
 * against animation names. A dragon kite cycles Go_Down_Side, Pull_Up_Side and Normal, and leaves
 * Normal for Go_Down_Side only on a random draw. A fishing figure alternates Fishing_Step_Idle and
 * Fishing_Step in the same way. The handler is attached in Start and detached in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;
public class Map_1_spineAnimations : MonoBehaviour {


    private SkeletonAnimation skeletonAnimation;

    /// <summary>
    /// Two entries in ten are 1, giving a 2-in-10 chance on each completed Normal or
    /// Fishing_Step_Idle to switch to the other animation.
    /// </summary>
    List<int> random = new List<int>() {0,0,0,0,1,0,0,0,0,1};


    // Use this for initialization
    void Start () {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        skeletonAnimation.state.Complete += Map1Anim;
    }

    void OnDestroy()
    {
        if (skeletonAnimation != null)
        {
            skeletonAnimation.state.Complete -= Map1Anim;
        }
    }

    void Map1Anim(Spine.AnimationState state, int trackIndex,int LoopCount)
    {
        if (state.ToString().Equals("Flying_Dragon_Kite_Go_Down_Side"))
        {

            state.ClearTracks();
            state.AddAnimation(0,"Flying_Dragon_Kite_Pull_Up_Side",false,0f);
        }
        else if(state.ToString().Equals("Flying_Dragon_Kite_Pull_Up_Side"))
        {
            state.ClearTracks();
            state.AddAnimation(0, "Flying_Dragon_Kite_Normal", false, 0f);
        }
        else if (state.ToString().Equals("Flying_Dragon_Kite_Normal"))
        {
            if (random[Random.Range(0,random.Count)] ==1)
            {
                state.ClearTracks();
                state.AddAnimation(0, "Flying_Dragon_Kite_Go_Down_Side", false, 0f);
            } else
            {
                // Without ClearTracks, the same animation is queued behind the one that just
                // completed, so it plays again.
                state.AddAnimation(0, "Flying_Dragon_Kite_Normal", false, 0f);
            }
        }
       else if (state.ToString().Equals("Fishing_Step"))
        {
            state.ClearTracks();
            state.AddAnimation(0, "Fishing_Step_Idle", false, 0f);
        }
        else if (state.ToString().Equals("Fishing_Step_Idle"))
        {
            if (random[Random.Range(0, random.Count)] == 1)
            {
                state.ClearTracks();
                state.AddAnimation(0, "Fishing_Step", false, 0f);
            }
            else
            {
                state.AddAnimation(0, "Fishing_Step_Idle", false, 0f);
            }
        }

    }





}
