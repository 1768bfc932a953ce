/*
 * Swaps an Animator's clips between portrait and landscape variants by wrapping the controller
 * found in Awake in a new AnimatorOverrideController. Awake applies the swap only when starting in
 * LandscapeLeft with overrides listed. After that, every orientation event while enabled rebuilds
 * the override from the stored controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChangeAnimationRuntime : MonoBehaviour {

    RuntimeAnimatorController runtimeController;
    [SerializeField]
    public List<AnimationClipOverride> clipOverrides = new List<AnimationClipOverride>();
    void ChangeClips () {

        // isPortrait is true exactly when the orientation is LandscapeLeft. In that case each clip
        // named like a PortraitClip is replaced by its LandscapeClip; otherwise each LandscapeClip
        // name is mapped to its PortraitClip.
        bool isPortrait = (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) ? true : false;
        Animator _anim = GetComponent<Animator>();

        // Built fresh from runtimeController every time, so earlier swaps do not stack up.
        var animatorOverrideController = new AnimatorOverrideController();

        animatorOverrideController.runtimeAnimatorController = runtimeController;

        foreach (var clip in clipOverrides)
        {
            animatorOverrideController[isPortrait ? clip.PortraitClip.name : clip.LandscapeClip.name] = isPortrait ? clip.LandscapeClip : clip.PortraitClip;
        }
        _anim.runtimeAnimatorController = animatorOverrideController;
    }


    void Awake () {

        runtimeController = GetComponent<Animator>().runtimeAnimatorController;
        if(clipOverrides.Count > 0 && Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            ChangeClips();
        }

    }

    void OnEnable () {

        OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
    }

    void OrientationDetector_OnOrientationChanged (ScreenOrientation obj)
    {
        if (clipOverrides.Count>0)
        {
            ChangeClips();
        }
    }

    void OnDisable() {
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
    }
}

/// <summary>
/// One portrait/landscape clip pair; both clips must be assigned, because ChangeClips reads the
/// name of one and assigns the other.
/// </summary>
[System.Serializable]
public class AnimationClipOverride
{
    public AnimationClip PortraitClip;
    public AnimationClip LandscapeClip;

    public AnimationClipOverride(AnimationClip _PortraitClip, AnimationClip _LandscapeClip)
    {
        PortraitClip = _PortraitClip;
        LandscapeClip = _LandscapeClip;
    }
}
