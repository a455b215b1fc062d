// Stand-in for NGUI: EventDelegate, buttons and the UI camera's resize event.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;
    public bool oneShot;
    Callback mCallback;
    MethodInfo mMethod;

    public EventDelegate(Callback call) { mCallback = call; }

    // Inspector-style binding: the target's parameterless method of that name, private included.
    public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

    public bool Execute()
    {
        if (mCallback != null) { mCallback(); return true; }
        if (target == null || string.IsNullOrEmpty(methodName)) return false;
        for (Type t = target.GetType(); mMethod == null && t != null; t = t.BaseType)
            mMethod = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
        if (mMethod == null) return false;
        mMethod.Invoke(target, null);
        return true;
    }

    // Runs a snapshot of the list; a delegate removed by an earlier one is skipped, one-shots are removed.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate del in list.ToArray())
        {
            if (!list.Contains(del)) continue;
            if (del.oneShot) list.Remove(del);
            del.Execute();
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        foreach (EventDelegate del in list) if (del.mCallback != null && del.mCallback.Equals(callback)) return del;
        EventDelegate d = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(d);
        return d;
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        return list.RemoveAll(d => d.mCallback != null && d.mCallback.Equals(callback)) > 0;
    }
}

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
    public GameObject tweenTarget;
    public Color hover = Color.white;
    public Color pressed = new Color(0.7f, 0.7f, 0.7f, 1f);
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    bool mInit;
    Color mDefault;

    public Color defaultColor { get { Init(); return mDefault; } set { Init(); mDefault = value; } }

    UIWidget Widget => (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UIWidget>();

    // Lazy: game subclasses define their own Awake, which hides a base one.
    void Init()
    {
        if (mInit) return;
        mInit = true;
        UIWidget w = Widget;
        mDefault = w != null ? w.color : Color.white;
    }

    protected void SetColor(Color c)
    {
        Init();
        UIWidget w = Widget;
        if (w != null) w.color = c;
    }

    /// <summary>
    /// The colour changes at once here; NGUI fades it over the button's duration and also reacts to
    /// hover, which this stub does not handle.
    /// </summary>
    protected virtual void OnPress(bool isPressed)
    {
        if (enabled) SetColor(isPressed ? pressed : defaultColor);
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    bool mDisabled;

    public bool isEnabled
    {
        get { return enabled && !mDisabled; }
        // Only a flag and the colour change here; NGUI's setter also enables or disables the
        // button's collider.
        set { mDisabled = !value; SetColor(value ? defaultColor : disabledColor); }
    }

    protected override void OnPress(bool isPressed)
    {
        if (isEnabled) base.OnPress(isPressed);
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

public class UICamera : MonoBehaviour
{
    public delegate void OnScreenResize();
    public static OnScreenResize onScreenResize; // the screen size is fixed, so nothing raises it
}
