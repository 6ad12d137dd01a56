// Stand-in for the LeanTween tweening library: tweens of position, scale and an image's alpha, delayed calls and
// sequences, advanced by the stand-in engine's frame loop. Written from how the game calls LeanTween.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LTDescr
{
    internal enum Kind { delayedCall, move, moveY, moveLocalX, scaleX, alpha }

    internal Kind kind;
    internal GameObject target;
    internal Vector3 from;
    internal Vector3 to;
    internal float time;
    internal float delay;
    internal float passed;
    internal bool started;
    internal bool easeInOutCubic;
    internal Action onStart;
    internal Action onComplete;

    public LTDescr setOnStart(Action onStart)
    {
        this.onStart = onStart;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setEaseInOutCubic()
    {
        easeInOutCubic = true;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    /// <summary>
    /// The value where the tween starts is read when its delay is over, as LeanTween does.
    /// </summary>
    internal void begin()
    {
        started = true;
        if (target != null)
        {
            Transform transform = target.transform;
            switch (kind)
            {
                case Kind.move: from = transform.position; break;
                case Kind.moveY: from = new Vector3(0, transform.position.y, 0); break;
                case Kind.moveLocalX: from = new Vector3(transform.localPosition.x, 0, 0); break;
                case Kind.scaleX: from = new Vector3(transform.localScale.x, 0, 0); break;
                case Kind.alpha: from = new Vector3(graphicAlpha, 0, 0); break;
            }
        }
        if (onStart != null)
        {
            onStart();
        }
    }

    internal void apply(float ratio)
    {
        if (target == null || kind == Kind.delayedCall)
        {
            return;
        }
        if (easeInOutCubic)
        {
            ratio = ratio < 0.5f ? 4 * ratio * ratio * ratio : 1 - (float)Math.Pow(-2 * ratio + 2, 3) / 2;
        }
        Vector3 value = from + (to - from) * ratio;
        Transform transform = target.transform;
        switch (kind)
        {
            case Kind.move:
                transform.position = value;
                break;
            case Kind.moveY:
                Vector3 position = transform.position;
                transform.position = new Vector3(position.x, value.y, position.z);
                break;
            case Kind.moveLocalX:
                Vector3 localPosition = transform.localPosition;
                transform.localPosition = new Vector3(value.x, localPosition.y, localPosition.z);
                break;
            case Kind.scaleX:
                Vector3 localScale = transform.localScale;
                transform.localScale = new Vector3(value.x, localScale.y, localScale.z);
                break;
            case Kind.alpha:
                Graphic graphic = target.GetComponent<Graphic>();
                if (graphic != null)
                {
                    graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, value.x);
                }
                break;
        }
    }

    private float graphicAlpha
    {
        get
        {
            Graphic graphic = target.GetComponent<Graphic>();
            return graphic == null ? 0 : graphic.color.a;
        }
    }
}

/// <summary>
/// Tweens appended to a sequence run one after another.
/// </summary>
public class LTSeq
{
    private float m_totalTime;

    public LTSeq append(LTDescr tween)
    {
        float start = m_totalTime + tween.delay;
        tween.setDelay(start);
        m_totalTime = start + tween.time;
        return this;
    }
}

public static class LeanTween
{
    private static List<LTDescr> m_tweens = new List<LTDescr>();

    static LeanTween()
    {
        Engine.onFrame += update;
    }

    /// <summary>
    /// How many tweens and delayed calls are waiting or running.
    /// </summary>
    public static int tweensRunning { get { return m_tweens.Count; } }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return add(new LTDescr { kind = LTDescr.Kind.delayedCall, time = delayTime, onComplete = callback });
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return add(new LTDescr { kind = LTDescr.Kind.move, target = gameObject, to = to, time = time });
    }

    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        return add(new LTDescr { kind = LTDescr.Kind.moveY, target = gameObject, to = new Vector3(0, to, 0), time = time });
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        return add(new LTDescr { kind = LTDescr.Kind.moveLocalX, target = gameObject, to = new Vector3(to, 0, 0), time = time });
    }

    public static LTDescr scaleX(GameObject gameObject, float to, float time)
    {
        return add(new LTDescr { kind = LTDescr.Kind.scaleX, target = gameObject, to = new Vector3(to, 0, 0), time = time });
    }

    public static LTDescr alpha(RectTransform rectTransform, float to, float time)
    {
        return add(new LTDescr { kind = LTDescr.Kind.alpha, target = rectTransform.gameObject, to = new Vector3(to, 0, 0), time = time });
    }

    /// <summary>
    /// initSequence is ignored here and each call makes a new, empty sequence, whereas LeanTween
    /// itself takes its sequences from a fixed-size pool.
    /// </summary>
    public static LTSeq sequence(bool initSequence = true)
    {
        return new LTSeq();
    }

    public static bool isTweening(GameObject gameObject)
    {
        return m_tweens.Exists(tween => tween.target == gameObject);
    }

    /// <summary>
    /// Drops the object's tweens without calling their completion.
    /// </summary>
    public static void cancel(RectTransform rectTransform)
    {
        GameObject gameObject = rectTransform.gameObject;
        m_tweens.RemoveAll(tween => tween.target == gameObject);
    }

    private static LTDescr add(LTDescr tween)
    {
        m_tweens.Add(tween);
        return tween;
    }

    private static void update(float deltaTime)
    {
        foreach (LTDescr tween in m_tweens.ToArray())
        {
            if (!m_tweens.Contains(tween))
            {
                continue;
            }
            if (tween.kind != LTDescr.Kind.delayedCall && tween.target == null)
            {
                m_tweens.Remove(tween);
                continue;
            }
            float step = deltaTime;
            if (!tween.started)
            {
                tween.delay -= step;
                if (tween.delay > 0)
                {
                    continue;
                }
                step = -tween.delay;
                Engine.guard(tween.begin);
            }
            tween.passed += step;
            bool done = tween.passed >= tween.time;
            tween.apply(done ? 1 : tween.passed / tween.time);
            if (done)
            {
                m_tweens.Remove(tween);
                if (tween.onComplete != null)
                {
                    Engine.guard(tween.onComplete);
                }
            }
        }
    }
}
