/*
 * Turns GameObjects on or off in response to the Spine skeleton's events and animation starts,
 * matching names against parallel lists set in the Inspector.
 */
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;

public class ActivateSpineParticles : MonoBehaviour
{
    SkeletonAnimation skeletonAnimation;

    /// <summary>
    /// Parallel lists: an event whose name equals AnimationStateName[i] activates ParticleObj[i],
    /// so each index must exist in both lists, and the deactivation pair below works the same way.
    /// </summary>
    [Header("ToActivate")]
    [SerializeField] List<string> AnimationStateName;
    [SerializeField] List<GameObject> ParticleObj;

    [Header("ToDeactivate")]
    [SerializeField] List<string> AnimationStateNameToDeactive;
    [SerializeField] List<GameObject> ParticleObjToDeactivate;

    [SerializeField] List<string> AnimationStartToCheck;
    [SerializeField] List<GameObject> ObjToDeactivateOnAnimStart;

    // Start is called before the first frame update
    void Start()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();

        skeletonAnimation.state.Event += CustomEvent;

        skeletonAnimation.state.Start += SkeletonAnimation_state_Start;
    }

    private void SkeletonAnimation_state_Start(AnimationState state, int trackIndex)
    {
        // Compares the AnimationState's string form with each configured name; a match disables
        // the object at the same index, and is skipped when the object list is shorter. Exists
        // stops at the first match.
        AnimationStartToCheck.Exists(o =>
        {
            if (state.ToString().Equals(o))
            {
                if (ObjToDeactivateOnAnimStart.Count > AnimationStartToCheck.IndexOf(o))
                {
                    ObjToDeactivateOnAnimStart[AnimationStartToCheck.IndexOf(o)].SetActive(false);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
                return false;
        });
    }

    void CustomEvent(AnimationState state, int trackIndex, Spine.Event e)
    {
        // Both lists are checked for every event, so one event can activate one object and
        // deactivate another; IndexOf takes the first occurrence, so a repeated name maps to its
        // first index.
        AnimationStateName.Exists(o =>
        {
            if (e.Data.name == o)
            {
                ActivateParticle(AnimationStateName.IndexOf(o));
                return true;
            }
            else
                return false;
        });

        AnimationStateNameToDeactive.Exists(o =>
        {
            if (e.Data.name == o)
            {
                DeActivateParticle(AnimationStateNameToDeactive.IndexOf(o));
                return true;
            }
            else
                return false;
        });
    }

    void DeActivateParticle( int particleIndex)
    {
        ParticleObjToDeactivate[particleIndex].SetActive(false);
    }

    void ActivateParticle(int particleIndex)
    {
        ParticleObj[particleIndex].SetActive(true);
    }

    private void OnDestroy()
    {
        // Detaches the event handler so the skeleton state stops calling this destroyed component.
        skeletonAnimation.state.Event -= CustomEvent;
    }
}
