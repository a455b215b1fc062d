/*
 * Owns the in-game skill, jump and glide buttons. On enable it sets each skill button's type,
 * finds the dance button by child name if unassigned, shows the skill and jump buttons, and hides
 * the glide button. Show and Hide toggle the set together, and the enable and disable methods
 * switch all three skill buttons' usable state at once.
 */
using UnityEngine;

public class SkillInputManager : MonoBehaviour {
#region Attribute
	
	public bool CanInput{
		get;
		set;
	}
	
#endregion
	#region Constructor
	/// <summary>
	/// Values start at 1, so a field left at the default 0 matches no case in SkillBtn's switches.
	/// </summary>
	public enum SkillType{
		GrabLeft = 1,
		GrabRight = 2,
		Dance = 3,
	}
	
	public SkillBtn danceSkillButton;
	public SkillBtn leftSkillButton;
	public SkillBtn rightSkillButton;
	
	public GlideBtn glideButton;
	public JumpBtn jumpButton;
	
	SkillBtn currBtn;
	#endregion

	/// <summary>
	/// Types are set from the slot each button occupies, overriding inspector values.
	/// </summary>
	void OnEnable(){
		if( danceSkillButton )
			danceSkillButton.skillType = SkillType.Dance;
		if( leftSkillButton )
			leftSkillButton.skillType = SkillType.GrabLeft;
		if( rightSkillButton )
			rightSkillButton.skillType = SkillType.GrabRight;
		
		if( !danceSkillButton ){
			danceSkillButton = transform.Find("BtnDance").GetComponent<SkillBtn>();
			danceSkillButton.skillType = SkillType.Dance;
		}
		// Only the dance button has a fallback lookup; the left, right and jump buttons must be
		// assigned.
		danceSkillButton.gameObject.SetActiveRecursively( true );
		leftSkillButton.gameObject.SetActiveRecursively( true );
		rightSkillButton.gameObject.SetActiveRecursively( true );
 
		jumpButton.gameObject.SetActiveRecursively( true );
		if( glideButton ){
			glideButton.gameObject.SetActiveRecursively( false );	
		}
		

	}
	/// <summary>
	/// Sets the jump button's pressed flag directly, without a press event.
	/// </summary>
	internal void SetJumpPressed( bool pressed){
		jumpButton.SetPressed( pressed);
	}
	
	public void Show(){
		danceSkillButton.gameObject.SetActiveRecursively( true );
		leftSkillButton.gameObject.SetActiveRecursively( true );
		rightSkillButton.gameObject.SetActiveRecursively( true );
 
		jumpButton.gameObject.SetActiveRecursively( true );
		// The glide button is hidden by both Show and Hide.
		if( glideButton ){
			glideButton.gameObject.SetActiveRecursively( false );	
		}
	}
	
	public void Hide(){
		danceSkillButton.gameObject.SetActiveRecursively( false );
		leftSkillButton.gameObject.SetActiveRecursively( false );
		rightSkillButton.gameObject.SetActiveRecursively( false );
 
		jumpButton.gameObject.SetActiveRecursively( false );
		if( glideButton ){
			glideButton.gameObject.SetActiveRecursively( false );	
		}
	} 
	
	public void SetSkillBtnEnable(){
		danceSkillButton.SetEnable();
		leftSkillButton.SetEnable();
		rightSkillButton.SetEnable();
	}
	
	public void SetSkillBtnDisable(){
		danceSkillButton.SetDisable();
		leftSkillButton.SetDisable();
		rightSkillButton.SetDisable();
	}
}
