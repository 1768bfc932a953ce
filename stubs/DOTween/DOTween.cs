// Stand-in for DOTween (DG.Tweening): only the members the game calls. Tweens run on the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum Ease { Unset, Linear, InQuad, InOutBounce, Flash }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    public abstract class Tween
    {
        internal object target, id;
        internal float duration, delay, elapsed;
        internal bool speedBased, started, playing = true, killed, autoKill = true;
        internal Ease ease = Ease.Unset;
        internal TweenCallback onStart, onUpdate, onComplete;
        internal TweenCallback<int> onWaypointChange;
        internal Action startup;
        internal Action<float> apply;
        internal Func<float> length;

        internal void Update(float dt)
        {
            if (killed || !playing) return;
            elapsed += dt;
            if (elapsed < delay) return;
            if (!started)
            {
                started = true;
                startup?.Invoke();
                // Only DOPath supplies a length, so SetSpeedBased on any other shortcut here
                // leaves duration counted in seconds, where DOTween reads it as units per second.
                if (speedBased && length != null) duration = duration > 0 ? length() / duration : 0;
                onStart?.Invoke();
                if (killed) return;
            }
            float t = duration <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / duration);
            apply?.Invoke(t);
            onUpdate?.Invoke();
            if (t >= 1 && !killed) Finish();
        }

        internal void Finish()
        {
            playing = false;
            if (autoKill) killed = true;
            onComplete?.Invoke();
        }

        internal void Complete()
        {
            if (killed) return;
            if (!started) { started = true; startup?.Invoke(); }
            apply?.Invoke(1);
            Finish();
        }

        internal void Restart()
        {
            if (killed) return;
            if (started) apply?.Invoke(0);
            elapsed = 0; playing = true;
            DOTween.Add(this);
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> live = new List<Tween>();
        static GameObject driver;

        internal static T Add<T>(T t) where T : Tween
        {
            if (driver == null)
            {
                driver = new GameObject("[DOTween]");
                driver.AddComponent<DOTweenDriver>();
                UnityEngine.Object.DontDestroyOnLoad(driver);
            }
            if (!live.Contains(t)) live.Add(t);
            return t;
        }

        internal static void Step(float dt)
        {
            foreach (Tween t in live.ToArray())
            {
                if (t.target is UnityEngine.Object o && o == null) t.killed = true;
                t.Update(dt);
            }
            live.RemoveAll(t => t.killed);
        }

        static bool Matches(Tween t, object targetOrId) => !t.killed && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId));

        public static bool IsTweening(object targetOrId) => live.Exists(t => Matches(t, targetOrId) && t.playing);

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in live.ToArray())
            {
                if (!Matches(t, targetOrId)) continue;
                if (complete) t.Complete();
                t.killed = true;
                n++;
            }
            return n;
        }
    }

    internal class DOTweenDriver : MonoBehaviour
    {
        void Update() { DOTween.Step(Time.deltaTime); }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// The ease is stored but Update never applies it, so every tween progresses linearly.
        /// DOTween shapes progress by the ease and defaults to OutQuad.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.speedBased = isSpeedBased; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween { t.onWaypointChange = action; return t; }
    }

    public static class ShortcutExtensions
    {
        internal static Tweener Make(object target, float duration, Action startup, Action<float> apply)
        {
            return DOTween.Add(new Tweener { target = target, duration = duration, startup = startup, apply = apply });
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

        /// <summary>
        /// snapping is ignored here, while in DOTween it rounds the tweened values to whole
        /// numbers. The same holds for the other shortcuts that take it.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = default;
            return Make(target, duration, () => from = target.position, t => target.position = Lerp(from, endValue, t));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = default;
            return Make(target, duration, () => from = target.localPosition, t => target.localPosition = Lerp(from, endValue, t));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0;
            return Make(target, duration, () => from = target.localPosition.y, t =>
            {
                Vector3 p = target.localPosition;
                p.y = from + (endValue - from) * t;
                target.localPosition = p;
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return Make(target, duration, () => from = target.localScale, t => target.localScale = Lerp(from, endValue, t));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 from = default;
            return Make(target, duration, () => from = target.anchoredPosition, t => target.anchoredPosition = from + (endValue - from) * t);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            float from = 0;
            return Make(target, duration, () => from = target.color.a, t =>
            {
                Color c = target.color;
                c.a = from + (endValue - from) * t;
                target.color = c;
            });
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            float from = 0;
            return Make(target, duration, () => from = target.fillAmount, t => target.fillAmount = from + (endValue - from) * t);
        }

        // Moves along the waypoints (straight segments, starting from the current position), raising OnWaypointChange as each is reached.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // pathType, pathMode, resolution and gizmoColor are ignored, so a CatmullRom path,
            // which DOTween curves through the waypoints, still runs in straight segments here.
            var pts = new List<Vector3>();
            var acc = new List<float>();
            int reached = -1;
            Tweener tw = null;
            tw = Make(target, duration, () =>
            {
                pts.Clear(); acc.Clear();
                pts.Add(target.position);
                pts.AddRange(path);
                acc.Add(0);
                for (int i = 1; i < pts.Count; i++) acc.Add(acc[i - 1] + Vector3.Distance(pts[i - 1], pts[i]));
                reached = -1;
            }, t =>
            {
                float total = acc[acc.Count - 1], d = total * t;
                int seg = 1;
                while (seg < pts.Count - 1 && acc[seg] < d) seg++;
                float len = seg < acc.Count ? acc[seg] - acc[seg - 1] : 0;
                target.position = pts.Count == 1 ? pts[0] : len <= 0 ? pts[seg] : Lerp(pts[seg - 1], pts[seg], (d - acc[seg - 1]) / len);
                int now = t >= 1 ? pts.Count - 1 : seg - 1;
                while (reached < now) { reached++; tw.onWaypointChange?.Invoke(reached); }
            });
            tw.length = () => acc.Count > 0 ? acc[acc.Count - 1] : 0;
            return tw;
        }

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
