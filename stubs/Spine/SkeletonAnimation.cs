// Stand-in for the Spine runtime for Unity (Spine.Unity): only the members the game calls.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        Skeleton skeleton;
        public Skeleton Skeleton => skeleton ?? (skeleton = new Skeleton());
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public float timeScale = 1f;
        Spine.AnimationState animationState;
        public Spine.AnimationState state => animationState ?? (animationState = new Spine.AnimationState());

        void Update()
        {
            state.Update(Time.deltaTime * timeScale);
            state.Apply();
        }
    }

    public static class SkeletonExtensions
    {
        public static void SetColor(this Slot slot, Color color)
        {
            slot.r = color.r; slot.g = color.g; slot.b = color.b; slot.a = color.a;
        }
    }
}
