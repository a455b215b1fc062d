/*
 * Holds two fade overlays. One is a 1x1 texture used as a GUIStyle background, recoloured through
 * SetFadeColor. The other is a UI texture whose alpha SetFadeTexAlpha sets; it is found under
 * UIController as texFade if not assigned, and FadeOver destroys it.
 */
using UnityEngine;

public class MCameraFade : MonoBehaviour {
	public Texture2D fadeTex;
	public Color currColor=Color.black;
	public GUIStyle style;
	
	public UITexture fadeTex2;

	// Use this for initialization
	void Start () {
		currColor = Color.black;
		fadeTex = new Texture2D( 1,1 );
		fadeTex.SetPixel( 0,0,Color.black );
		// Apply uploads the pixel change to the GPU; without it the new colour is not shown.
		fadeTex.Apply();
		
		style = new GUIStyle();
		style.normal.background = fadeTex;
		if( !fadeTex2 ){
			fadeTex2 = UIController.Instance.transform.Find( "texFade" ).GetComponent<UITexture>();
			
		}
		if( fadeTex2 ){
			fadeTex2.gameObject.active = true;	
		}
	}
	
	public void SetFadeTexAlpha( float alpha ){
		fadeTex2.color = new Color( 1,1,1, alpha );
	}
	
	/// <summary>
	/// For unity gui mainly
	/// </summary>
	public void SetFadeColor( Color color ){
		currColor = color;
		fadeTex.SetPixel( 0,0,currColor );
		fadeTex.Apply();
	}
	
	public void FadeOver(){
		Destroy( fadeTex2.gameObject );
	}
	
}
