using System;
using System.Reflection;
using AnimationOrTween;
using UnityEngine;

// Small helpers the scene and prefab builders share: objects, widgets, popups, and the filling of
// serialized references that only need to exist.
public static class Build
{
    public static GameObject Obj(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent;
            go.transform.localPosition = Vector3.zero;
            go.layer = parent.gameObject.layer;
        }
        return go;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    public static UILabel Label(string name, Transform parent, string text = "")
    {
        UILabel label = Add<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>A button whose click calls target.method, as an inspector's onClick binding would.</summary>
    public static UIButton Button(string name, Transform parent, MonoBehaviour target = null, string method = null)
    {
        UIButton button = Add<UIButton>(name, parent);
        if (target != null)
            button.onClick.Add(new EventDelegate(target, method));
        return button;
    }

    /// <summary>A popup as the scene holds it: inactive, on a panel above the menus and below the top panel,
    /// with a "Dimmer" child whose collider takes the touches behind it, and a UIPlayTween whose
    /// group 0 scales it in and group 1 scales it out.</summary>
    public static T Popup<T>(string name, Transform parent) where T : PopupBase
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<UIPanel>().depth = 50;
        GameObject dimmer = Obj("Dimmer", go.transform);
        dimmer.AddComponent<BoxCollider>().isTrigger = true;
        dimmer.SetActive(false);
        TweenScale show = go.AddComponent<TweenScale>();
        show.from = Vector3.zero; show.to = Vector3.one; show.duration = 0.2f; show.tweenGroup = 0; show.enabled = false;
        TweenScale hide = go.AddComponent<TweenScale>();
        hide.from = Vector3.one; hide.to = Vector3.zero; hide.duration = 0.2f; hide.tweenGroup = 1; hide.enabled = false;
        UIPlayTween play = go.AddComponent<UIPlayTween>();
        play.tweenTarget = go;
        play.ifDisabledOnPlay = EnableCondition.EnableThenPlay;
        T popup = go.AddComponent<T>();
        go.SetActive(false);
        return popup;
    }

    /// <summary>Sets a serialized field, private ones included, as the inspector does.</summary>
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>Gives every still-empty serialized GameObject or Component field of c a blank child
    /// object named after the field, holding a component of the field's type.</summary>
    public static T Fill<T>(T c) where T : Component
    {
        for (Type type = c.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                    continue;
                if (f.IsDefined(typeof(HideInInspector), false) || f.GetValue(c) as UnityEngine.Object != null)
                    continue;
                if (f.FieldType == typeof(GameObject))
                    f.SetValue(c, Obj(f.Name, c.transform));
                else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
                    f.SetValue(c, f.FieldType == typeof(Transform) ? Obj(f.Name, c.transform).transform : Obj(f.Name, c.transform).AddComponent(f.FieldType));
            }
        }
        return c;
    }
}
