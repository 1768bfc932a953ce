/*
 * Sequences Spine animations from an inspector list and toggles particle objects on named Spine
 * events. On each completion of a listed animation, it either steps through AnimationName in
 * order, holding the first entry for RepeatCount loops, or plays a random listed animation once.
 * Event names are matched against two name lists, and their indexes select objects in parallel
 * particle lists to activate or deactivate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;
public class Map_3_spineAnimations : MonoBehaviour {
    private SkeletonAnimation skeletonAnimation;

    public List<string> AnimationName = new List<string>();
    /// <summary>
    /// When true, completions step through AnimationName in order; when false, each completion
    /// plays a random entry without looping.
    /// </summary>
    public bool SkipRandomAnimation = false;
    public int RepeatCount = 0;

    [Header("ToActivate")]
    [SerializeField]
    List<string> EventNameToStart;
    [SerializeField]
    List<GameObject> ParticleObj;
    [Header("ToDeactivate")]
    [SerializeField]
    List<string> EventNameToDeactivate;
    [SerializeField]
    List<GameObject> ParticleObjToDeactivate;
    // Use this for initialization
    void Start()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        skeletonAnimation.state.Complete += Map3Anim;
        skeletonAnimation.state.Event += Map3CustomEvents;

    }

    private void Map3CustomEvents(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        // An empty AnimationName lets events from any animation through, whereas the completion
        // handler then does nothing.
        if (AnimationName.Count <= 0 || AnimationName.Contains(state.ToString()))
        {


            // Exists stops at the first matching name and IndexOf returns that name's first
            // position, so ParticleObj must line up index for index with EventNameToStart.
            EventNameToStart.Exists(o =>
            {
                if (e.Data.Name == o)
                {
                    ActivateParticle(EventNameToStart.IndexOf(o));
                    return true;
                }


                return false;
            });

            EventNameToDeactivate.Exists(o =>
            {
                if (e.Data.Name == o)
                {
                    DeActivateParticle(EventNameToDeactivate.IndexOf(o));
                    return true;
                }
                return false;
            });

        }
    }


    void DeActivateParticle(int particleIndex)
    {
        ParticleObjToDeactivate[particleIndex].SetActive(false);
    }

    void ActivateParticle(int particleIndex)
    {
        ParticleObj[particleIndex].SetActive(true);
    }


    void Map3Anim(Spine.AnimationState state, int trackIndex, int LoopCount)
    {
        if (AnimationName.Count > 0 && AnimationName.Contains(state.ToString()))
        {
            int currentAnimationIndex = AnimationName.FindIndex(o => o == state.ToString());
            if (SkipRandomAnimation)
            {
                if (currentAnimationIndex > -1)
                {
                    // Worked example with names [A, B, C] and RepeatCount 2: A completing at loop
                    // count 1 stays on A, at count 2 moves to B, B moves to C, and C wraps back to
                    // A.
                    if (currentAnimationIndex == 0 && LoopCount >= RepeatCount)
                    {
                        currentAnimationIndex = currentAnimationIndex + 1;
                        if (currentAnimationIndex >= AnimationName.Count)
                            currentAnimationIndex = 0;
                    }
                    else if (currentAnimationIndex != 0)
                    {
                        currentAnimationIndex = currentAnimationIndex + 1;

                        if (currentAnimationIndex >= AnimationName.Count)
                            currentAnimationIndex = 0;
                    }

                    // SetAnimation is issued only when the name changes, so a looping first entry
                    // keeps counting its loops.
                    if (AnimationName[currentAnimationIndex] != state.ToString())
                    {
                        skeletonAnimation.state.ClearTracks();
                        skeletonAnimation.state.SetAnimation(0, AnimationName[currentAnimationIndex], true);
                    }
                }
            }
            else
            {
                skeletonAnimation.state.ClearTracks();
                skeletonAnimation.state.SetAnimation(0, AnimationName[UnityEngine.Random.Range(0, AnimationName.Count)], false);
            }
        }
    }
    void OnDestroy()
        {
            skeletonAnimation.state.Complete -= Map3Anim;
            skeletonAnimation.state.Event -= Map3CustomEvents;
    }
}
