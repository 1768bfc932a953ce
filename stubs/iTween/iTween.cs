// Stand-in for iTween: only the members the game calls. Each tween is an iTween component on its target, run by its Update.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Unlike iTween, which maps progress through the chosen ease curve, this stub stores the ease type
/// but never applies it, so every tween here runs linearly.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeInSine, easeOutSine, easeInOutSine, easeInExpo,
        easeOutExpo, easeOutCirc, easeInBack, easeOutBack, easeOutBounce, easeOutElastic, easeOutBalloon, linear }
    public enum LoopType { none, loop, pingPong }

    string type, method;
    Hashtable args;
    float time = 1f, delay, clock;
    bool started, reverse, stopped, unscaled;
    EaseType easeType = EaseType.easeOutExpo;
    LoopType loopType;
    Action<float> apply;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable(args.Length / 2);
        // An odd argument count silently drops the last key here, whereas iTween logs an error and
        // returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, "move", "to");
    public static void MoveFrom(GameObject target, Hashtable args) => Launch(target, args, "move", "from");
    public static void MoveBy(GameObject target, Hashtable args) => Launch(target, args, "move", "by");
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, "scale", "to");
    public static void ScaleFrom(GameObject target, Hashtable args) => Launch(target, args, "scale", "from");
    public static void ScaleBy(GameObject target, Hashtable args) => Launch(target, args, "scale", "by");
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, "rotate", "to");
    public static void RotateFrom(GameObject target, Hashtable args) => Launch(target, args, "rotate", "from");
    public static void RotateBy(GameObject target, Hashtable args) => Launch(target, args, "rotate", "by");
    public static void FadeTo(GameObject target, Hashtable args) => Launch(target, args, "color", "to");
    public static void FadeFrom(GameObject target, Hashtable args) => Launch(target, args, "color", "from");
    public static void AudioTo(GameObject target, Hashtable args) => Launch(target, args, "audio", "to");
    public static void AudioFrom(GameObject target, Hashtable args) => Launch(target, args, "audio", "from");
    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, "value", "to");
    public static void ShakePosition(GameObject target, Hashtable args) => Launch(target, args, "shake", "position");
    public static void PunchScale(GameObject target, Hashtable args) => Launch(target, args, "punch", "scale");

    public static void Stop(GameObject target)
    {
        foreach (iTween item in target.GetComponents<iTween>()) item.Dispose();
    }

    public static void Stop(GameObject target, bool includechildren)
    {
        Stop(target);
        if (!includechildren) return;
        foreach (Transform child in target.transform) Stop(child.gameObject, true);
    }

    public static void StopByName(GameObject target, string name)
    {
        foreach (iTween item in target.GetComponents<iTween>())
            if (name.Equals(item.args["name"] as string)) item.Dispose();
    }

    static void Launch(GameObject target, Hashtable args, string type, string method)
    {
        var clean = new Hashtable(args.Count);
        foreach (DictionaryEntry e in args)
            clean[e.Key.ToString().ToLower()] = e.Value is int || e.Value is double ? Convert.ToSingle(e.Value) : e.Value;
        iTween tw = target.AddComponent<iTween>();
        tw.type = type; tw.method = method; tw.args = clean;
        if (clean["time"] is float t) tw.time = t;
        if (clean["delay"] is float d) tw.delay = d;
        if (clean["easetype"] is EaseType et) tw.easeType = et;
        else if (clean["easetype"] is string es && Enum.TryParse(es, out EaseType parsed)) tw.easeType = parsed;
        // A looptype given as a string is ignored in this stub, while iTween parses it by name.
        if (clean["looptype"] is LoopType lt) tw.loopType = lt;
        tw.unscaled = clean["ignoretimescale"] is bool b && b;
    }

    void Update()
    {
        if (stopped || args == null) return;
        clock += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        if (clock < delay) return;
        if (!started)
        {
            started = true;
            foreach (iTween other in GetComponents<iTween>())
                if (other != this && other.started && !other.stopped && other.type == type && other.method == method && type != "value") other.Dispose();
            Setup();
            CallBack("onstart");
            if (stopped) return;
        }
        float p = time <= 0 ? 1f : Mathf.Clamp01((clock - delay) / time);
        apply?.Invoke(reverse ? 1f - p : p);
        if (type != "value") CallBack("onupdate");
        if (p < 1f || stopped) return;
        if (loopType == LoopType.none)
        {
            Dispose();
            CallBack("oncomplete");
            return;
        }
        clock = delay;
        if (loopType == LoopType.pingPong) reverse = !reverse;
    }

    void Dispose()
    {
        stopped = true;
        Destroy(this);
    }

    void CallBack(string name)
    {
        object cb = args[name];
        if (cb == null) return;
        object param = args[name + "params"];
        if (cb is Action<object> action) { action(param); return; }
        GameObject target = args[name + "target"] as GameObject ?? gameObject;
        if (cb is string message && target != null) target.SendMessage(message, param, SendMessageOptions.DontRequireReceiver);
    }

    float F(string key, float fallback) => args[key] is float f ? f : fallback;

    Vector3 V(string key, Vector3 current)
    {
        object v = args[key];
        if (v is Vector3 v3) return v3;
        if (v is Transform tr) return key == "scale" ? tr.localScale : key == "rotation" ? tr.eulerAngles : tr.position;
        return new Vector3(F("x", current.x), F("y", current.y), F("z", current.z));
    }

    Vector3 Amount(float neutral) => args["amount"] is Vector3 a ? a : new Vector3(F("x", neutral), F("y", neutral), F("z", neutral));

    static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

    // Builds the start and end values when the tween starts (after its delay), as iTween does.
    void Setup()
    {
        Transform tr = transform;
        bool local = args["islocal"] is bool l && l;
        switch (type)
        {
            case "move":
            {
                Vector3 cur = local ? tr.localPosition : tr.position;
                Action<Vector3> set = v => { if (local) tr.localPosition = v; else tr.position = v; };
                // Path points are joined by straight segments here, whereas iTween moves along a
                // curved Catmull-Rom spline through them.
                if (method == "to" && args["path"] is Vector3[] path && path.Length > 0)
                {
                    var pts = new System.Collections.Generic.List<Vector3>();
                    if (!(args["movetopath"] is bool mp) || mp) pts.Add(cur);
                    pts.AddRange(path);
                    float total = 0;
                    for (int i = 1; i < pts.Count; i++) total += Vector3.Distance(pts[i - 1], pts[i]);
                    if (args["speed"] is float sp && sp > 0) time = total / sp;
                    apply = p =>
                    {
                        float d = total * p;
                        for (int i = 1; i < pts.Count; i++)
                        {
                            float seg = Vector3.Distance(pts[i - 1], pts[i]);
                            if (d <= seg || i == pts.Count - 1) { set(seg <= 0 ? pts[i] : Lerp(pts[i - 1], pts[i], Mathf.Clamp01(d / seg))); return; }
                            d -= seg;
                        }
                        set(pts[0]);
                    };
                    return;
                }
                Vector3 from = cur, to = V("position", cur);
                if (method == "from") { from = to; to = cur; }
                if (method == "by") { from = tr.position; to = from + tr.rotation * Amount(0); local = false; }
                if (args["speed"] is float speed && speed > 0) time = Vector3.Distance(from, to) / speed;
                apply = p => set(Lerp(from, to, p));
                return;
            }
            case "scale":
            {
                Vector3 cur = tr.localScale, from = cur, to = V("scale", cur);
                if (method == "from") { from = to; to = cur; }
                if (method == "by") { Vector3 a = Amount(1); to = new Vector3(cur.x * a.x, cur.y * a.y, cur.z * a.z); }
                apply = p => tr.localScale = Lerp(from, to, p);
                return;
            }
            case "rotate":
            {
                Vector3 cur = local || method == "by" ? tr.localEulerAngles : tr.eulerAngles, from = cur, to = V("rotation", cur);
                if (method == "from") { from = to; to = cur; }
                if (method == "by") to = cur + Amount(0) * 360f;
                apply = p => { if (local || method == "by") tr.localEulerAngles = Lerp(from, to, p); else tr.eulerAngles = Lerp(from, to, p); };
                return;
            }
            case "color":
            {
                // Only SpriteRenderer colors change in this stub, whereas iTween fades the colors
                // of the renderer's materials.
                SpriteRenderer[] srs = !(args["includechildren"] is bool ic) || ic ? GetComponentsInChildren<SpriteRenderer>() : GetComponents<SpriteRenderer>();
                var starts = new float[srs.Length];
                for (int i = 0; i < srs.Length; i++) starts[i] = srs[i].color.a;
                float given = F("alpha", F("amount", 0f));
                apply = p =>
                {
                    for (int i = 0; i < srs.Length; i++)
                    {
                        if (srs[i] == null) continue;
                        float a = method == "from" ? given + (starts[i] - given) * p : starts[i] + (given - starts[i]) * p;
                        Color c = srs[i].color; c.a = a; srs[i].color = c;
                    }
                };
                return;
            }
            case "audio":
            {
                AudioSource src = args["audiosource"] as AudioSource ?? GetComponent<AudioSource>();
                if (src == null) return;
                // Only volume is tweened here, whereas iTween's AudioTo also tweens pitch.
                float v0 = src.volume, v1 = F("volume", v0);
                if (method == "from") (v0, v1) = (v1, v0);
                apply = p => { if (src != null) src.volume = v0 + (v1 - v0) * p; };
                return;
            }
            case "shake":
            {
                Vector3 start = local ? tr.localPosition : tr.position, a = Amount(0);
                apply = p =>
                {
                    Vector3 v = p >= 1f ? start : start + new Vector3(UnityEngine.Random.Range(-a.x, a.x), UnityEngine.Random.Range(-a.y, a.y), UnityEngine.Random.Range(-a.z, a.z)) * (1f - p);
                    if (local) tr.localPosition = v; else tr.position = v;
                };
                return;
            }
            case "punch":
            {
                Vector3 start = tr.localScale, a = Amount(0);
                apply = p => tr.localScale = p >= 1f ? start : start + a * (Mathf.Sin(p * Mathf.PI * 6f) * (1f - p));
                return;
            }
            case "value":
            {
                object from = args["from"], to = args["to"];
                apply = p =>
                {
                    object v = from is float f0 && to is float f1 ? f0 + (f1 - f0) * p
                        : from is Vector3 a3 && to is Vector3 b3 ? Lerp(a3, b3, p)
                        : from is Vector2 a2 && to is Vector2 b2 ? a2 + (b2 - a2) * p
                        : from is Color c0 && to is Color c1 ? Color.Lerp(c0, c1, p)
                        : p >= 1f ? to : from;
                    args["onupdateparams"] = v;
                    CallBack("onupdate");
                };
                return;
            }
        }
    }
}
