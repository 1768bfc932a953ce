/*
 * Chains Spine animations on track 0 as each completes. A kite cycles Flying_Kite_2, Flying_Kite_3
 * and Flying_Kite_1, and leaves Flying_Kite_1 for Flying_Kite_2 only on a random draw. A dragon
 * plays Flying_Dragon once after its looping idle completes a set number of loops, then returns to
 * the idle.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;
public class Map_5_KiteFlying : MonoBehaviour {


    private SkeletonAnimation skeletonAnimation;

    /// <summary>
    /// Two entries in ten are 1, a 2-in-10 chance on each completed Flying_Kite_1 to move on to
    /// Flying_Kite_2.
    /// </summary>
    List<int> random = new List<int>() { 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };

    int countforIdleAnim = 2;
    // Use this for initialization
    void Start () {
        skeletonAnimation =  GetComponent<SkeletonAnimation>();
        skeletonAnimation.state.Complete += Map1Anim;
    }

    void OnDestroy()
    {
        skeletonAnimation.state.Complete -= Map1Anim;
    }

    void Map1Anim(Spine.AnimationState state, int trackIndex, int LoopCount)
    {
        if (state.ToString().Equals("Flying_Kite_2"))
        {
            state.ClearTracks();
            state.AddAnimation(0, "Flying_Kite_3", false, 0f);
        }
        else if (state.ToString().Equals("Flying_Kite_3"))
        {
            state.ClearTracks();
            state.AddAnimation(0, "Flying_Kite_1", false, 0f);
        }
        else if (state.ToString().Equals("Flying_Kite_1"))
        {
            if (random[Random.Range(0, random.Count)] == 1)
            {
                state.ClearTracks();
                state.AddAnimation(0, "Flying_Kite_2", false, 0f);
            }
            else
            {
                state.AddAnimation(0, "Flying_Kite_1", false, 0f);
            }
        }
        else if (state.ToString().Equals("Flying_Dragon_Idle"))
        {
            // With countforIdleAnim at 2, the switch happens on the idle's second completion; any
            // other count leaves the idle looping.
            if (LoopCount == countforIdleAnim)
            {
                state.ClearTracks();
                state.AddAnimation(0, "Flying_Dragon", false, 0f);
            }
        }
        else if (state.ToString().Equals("Flying_Dragon"))
        {
            state.ClearTracks();
            state.AddAnimation(0, "Flying_Dragon_Idle", true, 0f);
        }
    }
    





}
