using UnityEngine;

public class ChangeBtnState : MonoBehaviour 
{
	[SerializeField] private UIWidget selectedWidget;
	
	[SerializeField] private UIWidget unselectedWidget;
	
	private UIPlayTween tweener;
	// Use this for initialization
	
	void OnEnable () {
		// Looked up on every enable. A missing UIPlayTween skips the tweens.
		tweener = GetComponent<UIPlayTween>();
	}
	
	public void OnBtnSelected()
	{
		// Nothing changes unless both widgets are assigned.
		if(selectedWidget && (unselectedWidget))
		{
			selectedWidget.gameObject.SetActiveRecursively(true);
			
			unselectedWidget.gameObject.SetActiveRecursively(false);
			
			if(tweener) //stupid hack for playing a uiplayforward in both pressed and unpressed
			{
				// Group 10 is played on select and group 11 on unselect. resetOnPlay restarts each
				// tween from its beginning.
				tweener.tweenGroup = 10;
				tweener.resetOnPlay = true;
				tweener.Play(true);
			}
		}
	}
	
	public void OnBtnUnselected()
	{
		if(selectedWidget && (unselectedWidget))
		{
			selectedWidget.gameObject.SetActiveRecursively(false);
			
			unselectedWidget.gameObject.SetActiveRecursively(true);
			if(tweener) //stupid hack for playing a uiplayforward in both pressed and unpressed
			{
				tweener.tweenGroup = 11;
				tweener.resetOnPlay = true;
				tweener.Play(true);
			}
		}
	}
}
