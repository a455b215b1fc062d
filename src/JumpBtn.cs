/*
 * Jump button that acts according to the player's main state. On the ground, press calls PreJump
 * and release calls Jump; in the air, press and release switch the grab-front skill on and off.
 * isPressed pairs each press with its release, so one press leads to one action, and SetPressed
 * lets other code set it directly.
 */
using UnityEngine;

[ExecuteInEditMode]
public class JumpBtn : UIButton{
	
	private CharacterContainer charCtnr;
	public UISprite pressingSprite;
	private bool isPressed;
	
	
	/// <summary>
	/// Sets the inherited UIButton hover and pressed tints to white; press feedback comes from
	/// pressingSprite instead.
	/// </summary>
	void Awake(){
		hover = Color.white;
		pressed = Color.white;
		disabledColor = Color.black;
	}
	// Use this for initialization
	void Start () {
		charCtnr = MainSceneContainer.Instance.GetCharContainer( "Player" );
		
		if( !pressingSprite ){
			// Falls back to a child named sptPressed when no sprite is assigned.
			pressingSprite = transform.Find("sptPressed").GetComponent<UISprite>();
		}
		pressingSprite.enabled = false;
	}
	
	void FixedUpdate(){
	}
	
	/// <summary>
	/// setPressed.
	/// </summary>
	public void SetPressed( bool pressed ){
		isPressed = pressed;
	}
	
	/// <summary>
	/// Raises the press event.
	/// </summary>
	public void OnPress( bool pressed ){
		
		pressingSprite.enabled = pressed;
		if( pressed ){
			//jump
			if( charCtnr.CurrMainState == CharacterContainer.MainState.OnGround ){
				if( !isPressed ){
					isPressed = true;
					charCtnr.charCtrl.PreJump();	
				}
			}
			else if(charCtnr.CurrMainState == CharacterContainer.MainState.InAir ){
				//change to grab front
				if( !isPressed ){
					isPressed = true;
					MainSceneContainer.Instance.GetCharContainer( "Player" ).skillCtrl.CanRoll = true;
					MainSceneContainer.Instance.GetCharContainer( "Player" ).skillCtrl.OnGrabFront(true);
				}
				return;	
			}
			
		}
		else{
			//jump
			if( isPressed && charCtnr.CurrMainState == CharacterContainer.MainState.OnGround ){
				charCtnr.charCtrl.Jump();
				isPressed = false;
			}
			//change to grab front
			else if(charCtnr.CurrMainState == CharacterContainer.MainState.InAir && isPressed ){
				isPressed = false;
				MainSceneContainer.Instance.GetCharContainer( "Player" ).skillCtrl.CanRoll = true;
				MainSceneContainer.Instance.GetCharContainer( "Player" ).skillCtrl.OnGrabFront(false);
			}			
		}
	}
}
