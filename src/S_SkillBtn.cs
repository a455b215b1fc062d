/*
 * Swaps between a pressed and an unpressed widget as the button is held: on enable both are shown,
 * and each press event shows exactly one of them.
 */
using UnityEngine;

public class S_SkillBtn : MonoBehaviour {
	[SerializeField]
	UIWidget pressedWidget;
	[SerializeField]
	UIWidget unpressedWidget;
	[SerializeField]
	UISprite pressedSprite;
	
	// Use this for initialization
	void Awake () {
	
	}
	void OnEnable(){
		pressedWidget.gameObject.SetActiveRecursively( true );
		unpressedWidget.gameObject.SetActiveRecursively( true );
	}
	
	void OnPress( bool isPressing ){
		pressedWidget.gameObject.SetActiveRecursively( isPressing );
		unpressedWidget.gameObject.SetActiveRecursively( !isPressing );
	}
	
	
}
