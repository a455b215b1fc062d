// Stand-in for NGUI: tweeners, UIPlayTween and the spring movers, ticking from the frame loop.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

namespace AnimationOrTween
{
    public enum EnableCondition { DoNothing, EnableThenPlay }
    public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1 }
}

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
    public enum Style { Once, Loop, PingPong }

    public static UITweener current;
    public Method method = Method.Linear;
    public Style style = Style.Once;
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    float mWait;
    float mFactor;
    float mSign = 1f;

    void Update()
    {
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!mStarted) { mStarted = true; mWait = delay; }
        if (mWait > 0f) { mWait -= dt; return; }

        mFactor += duration > 0f ? mSign * dt / duration : mSign;
        if (style == Style.Loop && mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
        else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
            mSign = -mSign;
        }

        if (style == Style.Once && (mSign > 0f ? mFactor >= 1f : mFactor <= 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            current = this;
            try { EventDelegate.Execute(onFinished); }
            finally { current = null; }
        }
        else Sample(mFactor, false);
    }

    void OnDisable() { mStarted = false; }

    public void Sample(float factor, bool isFinished)
    {
        float f = Mathf.Clamp01(factor);
        // These quadratic and smoothstep curves stand in for NGUI's sine-based EaseIn, EaseOut and
        // EaseInOut, so values part of the way through differ; NGUI also applies an animation
        // curve, which is absent here.
        if (method == Method.EaseIn) f = f * f;
        else if (method == Method.EaseOut) f = 1f - (1f - f) * (1f - f);
        else if (method == Method.EaseInOut) f = f * f * (3f - 2f * f);
        OnUpdate(f, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void Play(bool forward)
    {
        mSign = forward ? 1f : -1f;
        // Only flags are set here; NGUI's Play also runs one Update at once, so its first step
        // comes in the same frame.
        enabled = true;
    }

    public void PlayForward() { Play(true); }

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mSign < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float f, bool isFinished) { transform.localPosition = from + (to - from) * f; }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void OnUpdate(float f, bool isFinished) { transform.localScale = from + (to - from) * f; }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    protected override void OnUpdate(float f, bool isFinished)
    {
        UIRect rect = GetComponent<UIRect>();
        if (rect != null) rect.alpha = from + (to - from) * f;
    }
}

public class TweenTransform : UITweener
{
    public Transform from, to;
    protected override void OnUpdate(float f, bool isFinished)
    {
        if (from == null || to == null) return;
        transform.position = from.position + (to.position - from.position) * f;
        transform.rotation = Quaternion.Slerp(from.rotation, to.rotation, f);
        transform.localScale = from.localScale + (to.localScale - from.localScale) * f;
    }
}

// Plays the tweens of one group on a target; when all have finished, runs onFinished and may deactivate the target.
public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public int tweenGroup;
    public bool resetOnPlay;
    public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
    public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    List<UITweener> mPlaying = new List<UITweener>();
    bool mForward;
    int mPlays;

    GameObject Target => tweenTarget != null ? tweenTarget : gameObject;

    /// <summary>
    /// Play runs only when called; NGUI's UIPlayTween also plays on its own trigger, such as a
    /// click, and can include the tweens of child objects.
    /// </summary>
    public void Play(bool forward)
    {
        GameObject go = Target;
        if (!go.active)
        {
            if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
            NGUITools.SetActive(go, true);
        }
        foreach (UITweener tw in mPlaying) EventDelegate.Remove(tw.onFinished, OnTweenFinished);
        mPlaying.Clear();
        mPlays++;
        mForward = forward;

        foreach (UITweener tw in go.GetComponents<UITweener>())
        {
            if (tw.tweenGroup != tweenGroup) continue;
            tw.Play(mForward);
            if (resetOnPlay) tw.ResetToBeginning();
            mPlaying.Add(tw);
            EventDelegate.Add(tw.onFinished, OnTweenFinished, true);
        }
        if (mPlaying.Count == 0) Finish(); // nothing to wait for
    }

    void OnTweenFinished()
    {
        mPlaying.Remove(UITweener.current);
        if (mPlaying.Count == 0) Finish();
    }

    void Finish()
    {
        int play = mPlays;
        bool disable = disableWhenFinished != DisableCondition.DoNotDisable && (int)disableWhenFinished == (mForward ? 1 : -1);
        EventDelegate.Execute(onFinished);
        if (disable && play == mPlays) NGUITools.SetActive(Target, false); // unless a callback played again
    }
}

// Moves its object's local position to the target over frames (unscaled time).
public class SpringPosition : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;

    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPosition sp = go.GetComponent<SpringPosition>();
        if (sp == null) sp = go.AddComponent<SpringPosition>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    void Update() { if (NGUIMath.SpringStep(transform, target, strength)) enabled = false; }
}

// Moves a panel's local position to the target over frames (unscaled time).
public class SpringPanel : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    /// <summary>
    /// Only the position moves here; NGUI's SpringPanel also shifts the panel's clip offset to
    /// match and calls onFinished when it arrives.
    /// </summary>
    void Update() { if (NGUIMath.SpringStep(transform, target, strength)) enabled = false; }
}
