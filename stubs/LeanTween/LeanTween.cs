// Stand-in for LeanTween (LeanTween, LTDescr, LeanTweenType): tweens moved over game time, frame by frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeInQuad,
    easeOutQuad,
    easeOutCubic,
    easeInOutCubic
}

public class LTDescr
{
    private readonly Func<Vector3> _start;
    private readonly Action<Vector3> _set;
    private Func<float, float> _ease = t => t;
    private Action<float> _onUpdate;
    private Action _onComplete;
    private bool _callEachLoop;
    private bool _pingPong;
    private int _plays = 1;
    private bool _started;
    private bool _reversed;
    private Vector3 _from;
    private readonly Vector3 _to;

    internal readonly GameObject Target;
    internal readonly bool HasTarget;
    internal int StartFrame;

    public int uniqueId { get; }
    public float time;
    public float delay;
    public float passed;

    internal LTDescr(int id, GameObject target, float time, Func<Vector3> start, Vector3 to, Action<Vector3> set)
    {
        uniqueId = id;
        Target = target;
        HasTarget = !ReferenceEquals(target, null);
        this.time = time;
        _start = start;
        _to = to;
        _set = set;
    }

    internal static LTDescr Call(int id, float delay, Action callback)
    {
        return new LTDescr(id, null, delay, null, Vector3.zero, null) { _onComplete = callback, _callEachLoop = true };
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        switch (easeType)
        {
            case LeanTweenType.easeInQuad:
                _ease = t => t * t;
                break;
            case LeanTweenType.easeOutQuad:
                _ease = t => 1f - (1f - t) * (1f - t);
                break;
            case LeanTweenType.easeOutCubic:
                _ease = t => 1f - (1f - t) * (1f - t) * (1f - t);
                break;
            case LeanTweenType.easeInOutCubic:
                _ease = t => t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(2f - 2f * t, 3f) / 2f;
                break;
            default:
                _ease = t => t;
                break;
        }
        return this;
    }

    /// <summary>The curve maps the share of the time passed (0 to 1) to the share of the way gone.</summary>
    public LTDescr setEase(AnimationCurve easeCurve)
    {
        _ease = easeCurve == null ? (Func<float, float>)(t => t) : easeCurve.Evaluate;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        _onUpdate = onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        _onComplete = onComplete;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    /// <summary>Plays the tween there and back, leg after leg, until setRepeat's count or cancel.</summary>
    public LTDescr setLoopPingPong()
    {
        _pingPong = true;
        _plays = -1;
        return this;
    }

    /// <summary>How many times the tween plays (a ping-pong leg counts once); -1 is forever.</summary>
    public LTDescr setRepeat(int repeat)
    {
        _plays = repeat;
        return this;
    }

    internal void Complete()
    {
        _onComplete?.Invoke();
    }

    /// <summary>Advances the tween by dt; true once it has ended (the caller then calls Complete).</summary>
    internal bool Advance(float dt)
    {
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f) return false;
            dt = -delay;
            delay = 0f;
        }
        if (!_started)
        {
            _started = true;
            if (_start != null) _from = _start();
        }
        passed += dt;
        float ratio = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
        Vector3 value = _reversed
            ? Vector3.LerpUnclamped(_to, _from, _ease(ratio))
            : Vector3.LerpUnclamped(_from, _to, _ease(ratio));
        _set?.Invoke(value);
        _onUpdate?.Invoke(value.x);
        if (passed < time) return false;
        if (_plays > 0) _plays--;
        if (_plays == 0) return true;
        passed = 0f;
        if (_pingPong) _reversed = !_reversed;
        if (_callEachLoop) Complete();
        return false;
    }
}

public static class LeanTween
{
    private static readonly List<LTDescr> Tweens = new List<LTDescr>();
    private static int _nextId;

    static LeanTween()
    {
        Engine.Resetting += () => Tweens.Clear();
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(gameObject, time, () => new Vector3(from, 0f, 0f), new Vector3(to, 0f, 0f), v => callOnUpdate(v.x));
    }

    public static LTDescr value(GameObject gameObject, Action<Vector2> callOnUpdate, Vector2 from, Vector2 to, float time)
    {
        return Add(gameObject, time, () => from, to, v => callOnUpdate(v));
    }

    public static LTDescr value(GameObject gameObject, Action<Vector3> callOnUpdate, Vector3 from, Vector3 to, float time)
    {
        return Add(gameObject, time, () => from, to, callOnUpdate);
    }

    /// <summary>A float tween whose value reaches the caller through setOnUpdate.</summary>
    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        return Add(gameObject, time, () => new Vector3(from, 0f, 0f), new Vector3(to, 0f, 0f), null);
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        LTDescr d = LTDescr.Call(++_nextId, delayTime, callback);
        Track(d);
        return d;
    }

    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        return Add(rectTrans.gameObject, time, () => rectTrans.anchoredPosition3D, to, v => rectTrans.anchoredPosition3D = v);
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => new Vector3(t.localPosition.x, 0f, 0f), new Vector3(to, 0f, 0f),
            v => t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z));
    }

    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => t.eulerAngles, to, v => t.eulerAngles = v);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => t.localScale, to, v => t.localScale = v);
    }

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
    {
        return scale(rectTrans.gameObject, to, time);
    }

    /// <summary>Fades the colour alpha of the object and its children (see Colours).</summary>
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        return Add(gameObject, time, () => new Vector3(ReadAlpha(gameObject), 0f, 0f), new Vector3(to, 0f, 0f), v => WriteAlpha(gameObject, v.x));
    }

    public static void cancel(GameObject gameObject)
    {
        Tweens.RemoveAll(d => d.HasTarget && d.Target == gameObject);
    }

    public static void cancel(int uniqueId)
    {
        cancel(uniqueId, false);
    }

    public static void cancel(int uniqueId, bool callOnComplete)
    {
        LTDescr d = Tweens.Find(x => x.uniqueId == uniqueId);
        if (d == null) return;
        Tweens.Remove(d);
        if (callOnComplete) d.Complete();
    }

    public static bool isTweening(int uniqueId)
    {
        return Tweens.Exists(x => x.uniqueId == uniqueId);
    }

    private static LTDescr Add(GameObject target, float time, Func<Vector3> start, Vector3 to, Action<Vector3> set)
    {
        var d = new LTDescr(++_nextId, target, time, start, to, set);
        Track(d);
        return d;
    }

    private static void Track(LTDescr d)
    {
        // Tweens advance on Engine.Updating here, rather than from the Update of LeanTween's own
        // hidden GameObject. Removing Tick before adding it keeps it attached only once.
        Engine.Updating -= Tick;
        Engine.Updating += Tick;
        d.StartFrame = Time.frameCount;
        Tweens.Add(d);
    }

    private static void Tick()
    {
        foreach (LTDescr d in Tweens.ToArray())
        {
            if (d.StartFrame == Time.frameCount || !Tweens.Contains(d)) continue;
            if (d.HasTarget && d.Target == null)
            {
                Tweens.Remove(d);
                continue;
            }
            try
            {
                if (!d.Advance(Time.deltaTime)) continue;
                Tweens.Remove(d);
                d.Complete();
            }
            catch (Exception e)
            {
                Tweens.Remove(d);
                Debug.LogException(e);
            }
        }
    }

    /// <summary>The colours of the object and its children: components with a colour, and renderers' materials.</summary>
    private static IEnumerable<(Func<Color> Get, Action<Color> Set)> Colours(GameObject gameObject)
    {
        foreach (Component c in gameObject.GetComponentsInChildren<Component>(true))
        {
            PropertyInfo p = c.GetType().GetProperty("color", BindingFlags.Public | BindingFlags.Instance);
            if (p != null && p.PropertyType == typeof(Color) && p.CanRead && p.CanWrite)
            {
                yield return (() => (Color)p.GetValue(c), v => p.SetValue(c, v));
            }
            else if (c is Renderer r && r.material != null)
            {
                Material m = r.material;
                yield return (() => m.color, v => m.color = v);
            }
        }
    }

    private static float ReadAlpha(GameObject gameObject)
    {
        foreach ((Func<Color> get, Action<Color> _) in Colours(gameObject)) return get().a;
        return 1f;
    }

    private static void WriteAlpha(GameObject gameObject, float a)
    {
        foreach ((Func<Color> get, Action<Color> set) in Colours(gameObject))
        {
            Color colour = get();
            colour.a = a;
            set(colour);
        }
    }
}
