// Stand-in for NGUI: widgets (rect, widget, sprite, texture, label, panel, root, atlas, slider, input), holding their state.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public GameObject cachedGameObject => gameObject;
    public Transform cachedTransform => transform;
    public abstract float alpha { get; set; }

    void Update() { OnUpdate(); }
    protected virtual void OnUpdate() { }
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;
    public UIDrawCall drawCall; // nothing is drawn, so it stays unset
    Texture mTexture;

    public override float alpha { get { return color.a; } set { color.a = value; } }
    public virtual Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
    public void SetDimensions(int w, int h) { width = w; height = h; }
    public virtual void SetDirty() { }
    public virtual void MakePixelPerfect() { }
}

public class UIBasicSprite : UIWidget
{
    float mFill = 1f;
    public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName;
    protected UISpriteData mSprite;

    public override Texture mainTexture { get { return atlas != null ? atlas.texture : base.mainTexture; } }

    public UISpriteData GetAtlasSprite()
    {
        mSprite = atlas != null ? atlas.GetSprite(spriteName) : null;
        return mSprite;
    }

    public override void MakePixelPerfect()
    {
        UISpriteData sp = GetAtlasSprite();
        if (sp != null) SetDimensions(sp.width, sp.height);
    }

    // Geometry is never built here (nothing is drawn); subclasses may still add to the buffers.
    public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }
}

public class UITexture : UIBasicSprite
{
    public Material material;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UIPanel : UIRect
{
    public int depth;
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
    float mAlpha = 1f;
    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None, SoftClip }
    public Material dynamicMaterial;
}

public class UIRoot : MonoBehaviour
{
    static readonly List<UIRoot> mList = new List<UIRoot>();
    // Roots destroyed without OnDisable (an engine reset) drop out here.
    public static List<UIRoot> list { get { mList.RemoveAll(r => r == null); return mList; } }
    public int manualHeight = 720;
    public int activeHeight => manualHeight;

    void OnEnable() { mList.Add(this); }
    void OnDisable() { mList.Remove(this); }
}

public class UISpriteData
{
    public string name;
    public int x, y, width, height;
}

public class UIAtlas : MonoBehaviour
{
    public Material spriteMaterial;
    public List<UISpriteData> spriteList = new List<UISpriteData>();
    public Texture texture => spriteMaterial != null ? spriteMaterial.mainTexture : null;

    // Art is not here: a name the atlas does not list gets a blank entry (kept, so it is found again).
    public UISpriteData GetSprite(string name)
    {
        foreach (UISpriteData sp in spriteList) if (sp.name == name) return sp;
        UISpriteData blank = new UISpriteData { name = name };
        spriteList.Add(blank);
        return blank;
    }
}

public class UIProgressBar : UIWidgetContainer
{
    float mValue = 1f;
    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }

public class UIInput : MonoBehaviour
{
    public string value = "";
}
