// Stand-in for NGUI: BetterList, UIGrid, scroll/drag-drop holders, NGUITools and NGUIMath helpers.
using System;
using System.Collections.Generic;
using UnityEngine;

public class BetterList<T>
{
    public T[] buffer = new T[8];
    public int size;

    public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

    public void Add(T item)
    {
        if (size == buffer.Length) Array.Resize(ref buffer, size * 2);
        buffer[size++] = item;
    }

    public int IndexOf(T item) { return Array.IndexOf(buffer, item, 0, size); }
    public void Clear() { size = 0; }

    public void RemoveAt(int index)
    {
        Array.Copy(buffer, index + 1, buffer, index, size - index - 1);
        buffer[--size] = default(T);
    }

    public bool Remove(T item)
    {
        int i = IndexOf(item);
        if (i < 0) return false;
        RemoveAt(i);
        return true;
    }

    // Stable insertion sort.
    public void Sort(Comparison<T> comparer)
    {
        for (int i = 1; i < size; i++)
        {
            T v = buffer[i];
            int j = i - 1;
            for (; j >= 0 && comparer(buffer[j], v) > 0; j--) buffer[j + 1] = buffer[j];
            buffer[j + 1] = v;
        }
    }
}

// Lays its active children out in cells, top-left first, in child order or by onCustomSort.
public class UIGrid : UIWidgetContainer
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;
    public bool repositionNow; // honoured on the next Update
    public Comparison<Transform> onCustomSort;

    void Start() { Reposition(); }
    void Update() { if (repositionNow) Reposition(); }

    public BetterList<Transform> GetChildList()
    {
        BetterList<Transform> list = new BetterList<Transform>();
        Transform t = transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            if (c.gameObject.active) list.Add(c);
        }
        if (onCustomSort != null) list.Sort(onCustomSort);
        return list;
    }

    public Transform GetChild(int index)
    {
        BetterList<Transform> list = GetChildList();
        return index >= 0 && index < list.size ? list[index] : null;
    }

    public void AddChild(Transform trans)
    {
        if (trans == null) return;
        trans.parent = transform;
        Reposition();
        repositionNow = true; // again next frame, after the caller has set up the child
    }

    // Like NGUI, the child keeps its parent; the others close the gap.
    public bool RemoveChild(Transform t)
    {
        BetterList<Transform> list = GetChildList();
        if (!list.Remove(t)) return false;
        Place(list);
        return true;
    }

    public Transform RemoveChild(int index)
    {
        BetterList<Transform> list = GetChildList();
        if (index < 0 || index >= list.size) return null;
        Transform t = list[index];
        list.RemoveAt(index);
        Place(list);
        return t;
    }

    public void Reposition()
    {
        repositionNow = false;
        Place(GetChildList());
    }

    void Place(BetterList<Transform> list)
    {
        for (int i = 0; i < list.size; i++)
        {
            int line = maxPerLine > 0 ? i / maxPerLine : 0;
            int pos = maxPerLine > 0 ? i % maxPerLine : i;
            int col = arrangement == Arrangement.Horizontal ? pos : line;
            int row = arrangement == Arrangement.Horizontal ? line : pos;
            Transform t = list[i];
            t.localPosition = new Vector3(col * cellWidth, -row * cellHeight, t.localPosition.z);
        }
    }
}

/// <summary>
/// Only these two flags exist in this stub; NGUI's scroll view also drags the panel, keeps momentum
/// and holds it within bounds.
/// </summary>
public class UIScrollView : MonoBehaviour
{
    public bool canMoveHorizontally = true;
    public bool canMoveVertically;
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UIDragDropContainer : MonoBehaviour
{
    public Transform reparentTarget;
}

public class UIDragDropRoot : MonoBehaviour
{
    public static Transform root;
    void OnEnable() { root = transform; }
    void OnDisable() { if (root == transform) root = null; }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent) { return Attach(new GameObject(), parent); }

    static GameObject Attach(GameObject go, GameObject parent)
    {
        if (parent == null) return go;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }

    public static T FindInParents<T>(GameObject go) where T : Component { return go == null ? null : FindInParents<T>(go.transform); }

    public static T FindInParents<T>(Transform t) where T : Component
    {
        for (; t != null; t = t.parent)
        {
            T c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }

    /// <summary>
    /// A null object throws here, while NGUI's version does nothing for null.
    /// </summary>
    public static void SetActive(GameObject go, bool state) { go.active = state; }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i).gameObject, layer);
    }
}

public static class NGUIMath
{
    // Pixel rect to 0..1 texture coordinates (y measured from the bottom).
    public static Rect ConvertToTexCoords(Rect rect, int width, int height)
    {
        if (width == 0 || height == 0) return rect;
        return new Rect(rect.x / width, 1f - (rect.y + rect.height) / height, rect.width / width, rect.height / height);
    }

    // One spring step of t's local position towards target; true once it has arrived.
    internal static bool SpringStep(Transform t, Vector3 target, float strength)
    {
        Vector3 p = t.localPosition;
        p += (target - p) * (1f - Mathf.Exp(-strength * Time.unscaledDeltaTime));
        bool done = (target - p).sqrMagnitude < 0.0001f;
        t.localPosition = done ? target : p;
        return done;
    }
}
