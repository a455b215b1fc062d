/*
 * A component that waits for one kind of touch input (click, press or drag) chosen by SetCallback
 * and fires its callback once per setup. For press and drag, release compares the hold time with
 * the required duration and either removes the component or asks GuideManager to show the guide
 * again. SetCallback must run before input matters, because it sets the type and resets the shared
 * timing state.
 */
using System.Collections;
using UnityEngine;

public class GuideButton : MonoBehaviour {
    public delegate void OnTouch();

    private OnTouch onTouch;

    public enum CallbackType {
        None,       // 无触发事件
        Click,      // 单击事件
        Press,      // 长按事件
        Drag,       // 拖动事件
    }

    /// <summary>
    /// Defaults to None, so before SetCallback every handler only logs.
    /// </summary>
    private CallbackType callbackType;

    /// <summary>
    /// Limits the callback to one call per SetCallback.
    /// </summary>
    private bool called = false;

    // 引导是否可以被删除
    public bool CanDestroy;

    /// <summary>
    /// Required hold or drag time in seconds. At 0, every release removes the component.
    /// </summary>
    private float duration;

    private float beginTime;
    
    private bool beginTimeInited;

    // 指引次数
    private int guideTimes;

    // 防止用户立刻隐藏引导
    private int id = -1;
    /// <summary>
    /// With duration above 0.1, the second setup onwards removes on release however short the hold
    /// was.
    /// </summary>
    private int maxGuideTimes = 2;

    private void OnClick() {
        if (!called && callbackType == CallbackType.Click && onTouch != null) {
            called = true;
            Debug.LogWarning(name + ": OnClick");
            onTouch();
        }
    }

    IEnumerator DelayShowGuide() {
        yield return new WaitForEndOfFrame();
        GuideManager.Instance.ShowGuide(id);
    }

    private void OnPress(bool pressed) {
        Debug.LogWarning(name + ": OnPress:" + pressed);
        // A release counts only after a press was recorded since the last SetCallback.
        if (callbackType == CallbackType.Press) {
            if (pressed) {
                CanDestroy = false;
                beginTimeInited = true;
                beginTime = Time.realtimeSinceStartup;
                Debug.LogWarning("beginTime:" + beginTime);
                if (!called && callbackType == CallbackType.Press && onTouch != null) {
                    called = true;
                    onTouch();
                }
            } else if (beginTimeInited){
                // 检测长按时间
                Debug.LogWarning("interval:" + (Time.realtimeSinceStartup - beginTime));
                Debug.LogWarning("duration:" + duration);
                // 防止引导没有关闭
                if (duration > 0.1f && guideTimes >= maxGuideTimes) {
                    // Destroy removes this component, not the GameObject. Unity defers it, so the
                    // next line still runs.
                    Destroy(this);
                    CanDestroy = true;
                } else {
                    // 防止玩家瞬间松开手.造成引导没有关掉
                    if (Time.realtimeSinceStartup - beginTime < duration) {
                        CanDestroy = false;
                        StartCoroutine(DelayShowGuide());
                    } else {
                        Destroy(this);
                        CanDestroy = true;
                    }
                }

            }
        }
    }

    private void OnDragStart() {
        Debug.LogWarning(name + ": OnDragStart");
        if (callbackType == CallbackType.Drag) {
            // Timing starts only for Drag, and the callback fires at the start of the drag.
            beginTime = Time.realtimeSinceStartup;
            beginTimeInited = true;
            Debug.LogWarning("beginTime:" + beginTime);
        } 
        if (!called && callbackType == CallbackType.Drag && onTouch != null) {
            called = true;
            onTouch();
        }
    }

    private void OnDragEnd() {
        Debug.LogWarning(name + ": OnDragEnd");
        // Mirrors OnPress's release logic.
        if (callbackType == CallbackType.Drag && beginTimeInited) {
            Debug.LogWarning("interval:" + (Time.realtimeSinceStartup - beginTime));
            Debug.LogWarning("duration:" + duration);
            if (duration > 0.1f && guideTimes >= maxGuideTimes) {
                Destroy(this);
                CanDestroy = true;
            } else {
                // 防止玩家瞬间松开手.造成引导没有关掉
                if (Time.realtimeSinceStartup - beginTime < duration) {
                    CanDestroy = false;
                    StartCoroutine(DelayShowGuide());
                } else {
                    Destroy(this);
                    CanDestroy = true;
                }
            }
        }
    }

    /// <summary>
    /// Each call raises guideTimes and resets the per-setup flags.
    /// </summary>
    public void SetCallback(int id, OnTouch callback, CallbackType callbackType , float dragOrPressDuration = 0) {
        guideTimes++;
        this.id = id;
        this.callbackType = callbackType;
        onTouch = callback;
        duration = dragOrPressDuration;
        called = false;
        CanDestroy = false;
        beginTimeInited = false;
        Debug.LogWarning("SetCallback");
    }

    public void OnDestroy() {
        // Drops the callback reference.
        onTouch = null;
    }
}
