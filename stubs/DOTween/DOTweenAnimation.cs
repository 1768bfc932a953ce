// Stand-in for DOTween's DOTweenAnimation component (DG.Tweening): only the members the game calls.
using UnityEngine;

namespace DG.Tweening
{
    // The inspector's settings are not known: CreateTween builds the move to endValueV3 that the game sets; an animation the
    // game never built runs for its duration on this transform without changing it, so ids, restarts and IsTweening still work.
    public class DOTweenAnimation : MonoBehaviour
    {
        public string id = "";
        public Vector3 endValueV3;
        public float duration = 1f, delay;
        Tween tween;

        public void CreateTween()
        {
            if (tween != null) tween.killed = true;
            tween = transform.DOMove(endValueV3, duration).SetDelay(delay);
            tween.id = id;
            tween.autoKill = false;
        }

        public void DORestartById(string id)
        {
            if (id != this.id) return;
            if (tween == null || tween.killed)
            {
                tween = DOTween.Add(new Tweener { target = transform, id = id, duration = duration, delay = delay, autoKill = false });
                return;
            }
            tween.Restart();
        }

        public void DOPlayById(string id)
        {
            if (id == this.id && tween != null && !tween.killed && !tween.playing && tween.elapsed < tween.delay + tween.duration) tween.playing = true;
        }
    }
}
