// Stand-in for the NGUI widget kit: the tweener base and the position, alpha, scale, colour and
// width tweens. An enabled tweener advances in Update by Time.deltaTime (after its delay), moving
// its factor from 0 to 1 over duration; a Once tween then disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

internal enum UITweenerStyle
{
    Once,
    Loop,
    PingPong,
}

public abstract class UITweener : MonoBehaviour
{
    internal float duration = 1f;
    internal float delay;
    internal UITweenerStyle style = UITweenerStyle.Once;
    internal List<EventDelegate> onFinished = new List<EventDelegate>();
    private float mFactor;
    private float mDirection = 1f;
    private float mDelayLeft;

    internal float factor
    {
        get { return mFactor; }
    }

    /// <summary>Plays from where the tween is towards its end.</summary>
    public void PlayForward()
    {
        mDirection = 1f;
        enabled = true;
    }

    /// <summary>Puts the tween back at its start (the delay counts again) and shows the start value.</summary>
    public void ResetToBeginning()
    {
        mFactor = mDirection < 0f ? 1f : 0f;
        mDelayLeft = delay;
        Sample(mFactor);
    }

    /// <summary>Applies the value at factor f (0 = from, 1 = to).</summary>
    internal abstract void Sample(float f);

    /// <summary>Starts the tween from its beginning, as the Begin helpers do.</summary>
    internal void Restart(float seconds)
    {
        duration = seconds;
        style = UITweenerStyle.Once;
        mDirection = 1f;
        mFactor = 0f;
        mDelayLeft = delay;
        if (seconds <= 0f)
        {
            Sample(1f);
            enabled = false;
            return;
        }
        enabled = true;
    }

    private void OnEnable()
    {
        mDelayLeft = delay;
    }

    private void Update()
    {
        float dt = Time.deltaTime;
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= dt;
            if (mDelayLeft > 0f)
            {
                return;
            }
            dt = -mDelayLeft;
            mDelayLeft = 0f;
        }
        mFactor += (duration > 0f ? dt / duration : 1f) * mDirection;
        if (style == UITweenerStyle.Loop)
        {
            if (mFactor > 1f)
            {
                mFactor -= Mathf.Round(mFactor - 0.5f);
            }
            else if (mFactor < 0f)
            {
                mFactor += Mathf.Round(0.5f - mFactor);
            }
        }
        else if (style == UITweenerStyle.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = Mathf.Clamp(2f - mFactor, 0f, 1f);
                mDirection = -1f;
            }
            else if (mFactor < 0f)
            {
                mFactor = Mathf.Clamp(-mFactor, 0f, 1f);
                mDirection = 1f;
            }
        }
        else if ((mDirection > 0f && mFactor >= 1f) || (mDirection < 0f && mFactor <= 0f))
        {
            mFactor = Mathf.Clamp(mFactor, 0f, 1f);
            Sample(mFactor);
            enabled = false;
            EventDelegate.Execute(onFinished);
            return;
        }
        Sample(mFactor);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = go.GetComponent<TweenPosition>();
        if (tween == null)
        {
            tween = go.AddComponent<TweenPosition>();
        }
        tween.from = go.transform.localPosition;
        tween.to = pos;
        tween.Restart(duration);
        return tween;
    }

    internal override void Sample(float f)
    {
        transform.localPosition = Vector3.Lerp(from, to, f);
    }
}

/// <summary>Fades the UIWidget or UIPanel on its object.</summary>
public class TweenAlpha : UITweener
{
    internal float from = 1f;
    internal float to = 1f;

    internal override void Sample(float f)
    {
        float a = Mathf.Lerp(from, to, f);
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.alpha = a;
            return;
        }
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.alpha = a;
        }
    }
}

public class TweenScale : UITweener
{
    internal Vector3 from = Vector3.one;
    internal Vector3 to = Vector3.one;

    internal override void Sample(float f)
    {
        transform.localScale = Vector3.Lerp(from, to, f);
    }
}

/// <summary>Tints the UIWidget on its object.</summary>
public class TweenColor : UITweener
{
    internal Color from = Color.white;
    internal Color to = Color.white;

    internal override void Sample(float f)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.color = new Color(
                Mathf.Lerp(from.r, to.r, f),
                Mathf.Lerp(from.g, to.g, f),
                Mathf.Lerp(from.b, to.b, f),
                Mathf.Lerp(from.a, to.a, f));
        }
    }
}

/// <summary>Changes the width of the UIWidget on its object.</summary>
public class TweenWidth : UITweener
{
    internal int from = 100;
    internal int to = 100;

    public static TweenWidth Begin(UIWidget widget, float duration, int width)
    {
        TweenWidth tween = widget.GetComponent<TweenWidth>();
        if (tween == null)
        {
            tween = widget.gameObject.AddComponent<TweenWidth>();
        }
        tween.from = widget.width;
        tween.to = width;
        tween.Restart(duration);
        return tween;
    }

    internal override void Sample(float f)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.width = Mathf.RoundToInt(Mathf.Lerp(from, to, f));
        }
    }
}
