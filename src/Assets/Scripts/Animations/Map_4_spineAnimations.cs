/*
 * Attaches a Spine completion handler in Start and detaches it in OnDestroy; the handler's body is
 * empty, so completed animations cause no change.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
public class Map_4_spineAnimations : MonoBehaviour {


    private SkeletonAnimation skeletonAnimation;
    // Use this for initialization

    void Start ()
    {
        skeletonAnimation =  GetComponent<SkeletonAnimation>();
        skeletonAnimation.state.Complete += Map4Anim;
    }

    void OnDestroy()
    {
        skeletonAnimation.state.Complete -= Map4Anim;
    }




    void Map4Anim(Spine.AnimationState state, int trackIndex, int LoopCount)
    {

    }


}
