/*
 * One skill button (grab left, grab right or dance, chosen by skillType) that forwards press and
 * release to the player's skill controller. It starts disabled: pressingSprite then stays visible
 * as a dark translucent overlay and presses are ignored. SetEnable hides the overlay and resets
 * its colour, so the sprite becomes the press highlight.
 */
using UnityEngine;

public class SkillBtn : MonoBehaviour {
	
	public UISprite pressingSprite;
	public UISprite unpressingSprite;
	
	public SkillInputManager.SkillType skillType;
	private CharacterContainer charCtnr;
	bool skillEnabled = false;
	// Use this for initialization
	void Start () {
		charCtnr = MainSceneContainer.Instance.GetCharContainer( "Player" );
		if( !charCtnr ){
			Debug.LogError ( "SkillBtn.cs--CharCtnr is null" );
		}
		// Falls back to a child named sptUnPressed when not assigned.
		if( !unpressingSprite ){
			unpressingSprite = transform.Find("sptUnPressed").GetComponent<UISprite>();
		}
		
		SetDisable();
	}
	
	void OnEnable(){
		
	}
	void OnDisable(){
	
	}
	
	public void SetEnable(){
		skillEnabled = true;
		pressingSprite.enabled = false;
		pressingSprite.color = Color.white;
	}
	public void SetDisable(){
		skillEnabled = false;
		pressingSprite.enabled = true;
		// RGB 50, 30, 30 with alpha 135 of 255, roughly 53% opaque.
		pressingSprite.color = new Color(50.0f/255, 30.0f/255,30/255.0f, 135.0f/255);
	}
	public void OnPress( bool pressed ){
		if( skillEnabled ){
			pressingSprite.enabled = pressed;
			// CanRoll is set on both press and release, before the skill starts or is cancelled.
			MainSceneContainer.Instance.GetCharContainer( "Player" ).skillCtrl.CanRoll = true;
			if( pressed ){
				DoSkill();
			}
			else{
				CancelSkill();
			}
		}
	}


	/// <summary>
	/// Calls the handler for skillType with true; CancelSkill calls the same handler with false on
	/// release. A value matching no case does nothing.
	/// </summary>
	void DoSkill(){

		switch(skillType){
		case SkillInputManager.SkillType.GrabLeft:
			MainSceneContainer.Instance.GetCharContainer( "Player" ).skillCtrl.OnGrabLeft( true );
			break;
		case SkillInputManager.SkillType.GrabRight:
			MainSceneContainer.Instance.GetCharContainer( "Player" ).skillCtrl.OnGrabRight( true );
			break;
		case SkillInputManager.SkillType.Dance:
			MainSceneContainer.Instance.GetCharContainer( "Player" ).skillCtrl.OnDance( true );
			break;
		}

	}
	
	void CancelSkill(){
		switch(skillType){
		case SkillInputManager.SkillType.GrabLeft:
			MainSceneContainer.Instance.GetCharContainer( "Player" ).skillCtrl.OnGrabLeft( false );
			break;
		case SkillInputManager.SkillType.GrabRight:
			MainSceneContainer.Instance.GetCharContainer( "Player" ).skillCtrl.OnGrabRight( false );
			break;
		case SkillInputManager.SkillType.Dance:
			MainSceneContainer.Instance.GetCharContainer( "Player" ).skillCtrl.OnDance( false );
			break;
		}

    }
}
