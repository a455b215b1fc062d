using UnityEngine;

/// <summary>
/// Holding this button sets the player's GlideUpPressing; the first press in a scene is logged
/// once.
/// </summary>
public class GlideBtn : MonoBehaviour {

	private CharacterContainer charCtnr;
	public UISprite pressingSprite;
	bool isPressed;
	bool flurryLoged;
	// Use this for initialization
	void Start () {
		charCtnr = MainSceneContainer.Instance.GetCharContainer( "Player" );
		pressingSprite.enabled=false;
	}
	/// <summary>
	/// Releases glide input when the button is hidden, so the player does not keep gliding with no
	/// button under the finger.
	/// </summary>
	void OnDisable(){
		OnPress(false);
	}
	
	public void SetPressed( bool pressed ){
		isPressed = pressed;
	}
	public void OnPress(bool pressed){
		pressingSprite.enabled = pressed;
		// The player container may not exist yet at Start, so it is looked up again here.
		if( !charCtnr ){
			charCtnr = MainSceneContainer.Instance.GetCharContainer( "Player" );
		}
		// Without a player (e.g. at scene teardown) there is no glide input to set.
		if( charCtnr )
			charCtnr.inputCtrl.GlideUpPressing = pressed;	
		if( pressed && !flurryLoged ){
			flurryLoged = true;
			Platform.FlurryLog_LevelUseGlider( MainSceneContainer.Instance.levelInfo.level_id );
		}
	}
}
