/*
 * An NGUI sprite that sweeps a band of light across itself using a custom shader. Awake switches
 * to a hidden copy of the atlas whose cloned material uses the walk-light shader, so the original
 * atlas material is left unchanged. OnFill stores in the vertex colors the texture rect of the
 * atlas sprite Special_WalkLight, and it works out the light's width relative to this sprite.
 * OnUpdate sends those values to the material once, then each frame sends the elapsed fraction of
 * m_duration and a boundary flag, looping the timer.
 */
using UnityEngine;

public class UIWalkLightSprite : UISprite {
    private const string WalkLightShaderName = "Bleach/Walk Light Colored";
    private float m_widthLight2Sprite;
    private float m_timer = 0f;
    private float m_t1 = 0f;
    private Vector2 m_lightURange;

    private float m_duration = 2f;
    /// <summary>
    /// Starts true, so nothing is pushed to the material before the first OnFill.
    /// </summary>
    private bool m_initedMat = true;

    void Awake() {
        // Skipped when the atlas already uses the walk-light shader.
        if (atlas.spriteMaterial.shader.name != WalkLightShaderName) {
            string tempAtlasName = string.Format("[WalkLightTempAtlas_{0}]", atlas.name);
            Transform tempAtlasTransform = transform.Find(tempAtlasName);
            // Reuses a copy left as a child by an earlier Awake; otherwise it clones the atlas
            // object.
            if (tempAtlasTransform == null) {
                tempAtlasTransform = ((GameObject)GameObject.Instantiate(atlas.gameObject)).transform;
            }
            tempAtlasTransform.gameObject.SetActiveRecursively(false);
            tempAtlasTransform.name = tempAtlasName;
            tempAtlasTransform.parent = transform;

            UIAtlas tempAtlas = tempAtlasTransform.GetComponent<UIAtlas>();
            if (tempAtlas.spriteMaterial.name != WalkLightShaderName) {
                // Cloned first so changing its shader leaves the original material alone.
                Material walkLightMat = (Material) GameObject.Instantiate(atlas.spriteMaterial);
                walkLightMat.shader = Shader.Find(WalkLightShaderName);
                tempAtlas.spriteMaterial = walkLightMat;
            }
            atlas = tempAtlas;
        }
    }

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) {
        base.OnFill(verts, uvs, cols);

        UISpriteData origin = atlas.GetSprite("Special_WalkLight");
        Rect outer = new Rect(origin.x, origin.y, origin.width, origin.height);
        outer = NGUIMath.ConvertToTexCoords(outer, mainTexture.width, mainTexture.height);
        // The colors carry the light rect's texture coordinates in red and green instead of a
        // tint, one corner per vertex.
        cols.Clear();
        cols.Add(new Color(outer.xMin, outer.yMin, 0f));
        cols.Add(new Color(outer.xMin, outer.yMax, 0f));
        cols.Add(new Color(outer.xMax, outer.yMax, 0f));
        cols.Add(new Color(outer.xMax, outer.yMin, 0f));

        // Makes the next OnUpdate push the width and range to the material.
        m_initedMat = false;
        m_lightURange = new Vector2(outer.xMin, outer.xMax);

        Rect inner = new Rect(mSprite.x, mSprite.y, mSprite.width, mSprite.height);
        inner = NGUIMath.ConvertToTexCoords(inner, mainTexture.width, mainTexture.height);
        // Ratio of light aspect to sprite aspect: light 32x64 (0.5) on sprite 200x50 (4) gives
        // 0.125, so m_t1 = 0.875 * 2 = 1.75 s.
        m_widthLight2Sprite = (outer.width * inner.height) / (outer.height * inner.width);
        m_t1 = (1f - m_widthLight2Sprite) * m_duration;
    }

    protected override void OnUpdate() {
        base.OnUpdate();

        // Reads the renderer's shared material on every access.
        if (RendererMat != null) {
            if (!m_initedMat) {
                m_initedMat = true;
                RendererMat.SetFloat("_LightWidthToMain", m_widthLight2Sprite);
                RendererMat.SetVector("_LightURange", m_lightURange);
            }

            // Runs from 0 to 1 over m_duration.
            RendererMat.SetFloat("_TimeRate", m_timer/m_duration);

            m_timer += Time.deltaTime;
            // On the frame the timer wraps, _ReachBoundary keeps its last value; otherwise it is 1
            // after m_t1 and -1 before.
            if (m_timer > m_duration) {
                m_timer = 0f;
            } else if (m_timer > m_t1) {
                RendererMat.SetFloat("_ReachBoundary", 1f);
            } else {
                RendererMat.SetFloat("_ReachBoundary", -1f);
            }
        }
    }

    private Material RendererMat {
        get {
            Renderer renderer = GetComponent<Renderer>();
            return renderer != null ? renderer.sharedMaterial : null;
        }
    }

    public float Duration {
        set {
            // Rejects zero and negative values; m_t1 is recomputed with the last width ratio from
            // OnFill.
            if (value <= 0f) {
                throw new System.ArgumentException("value <= 0");
            }
            m_duration = value;
            m_t1 = (1f - m_widthLight2Sprite) * m_duration;
        }
    }
}
