/*
 * Credits popup whose cancel button closes the top popup through the PopupManager on its parent.
 */
using UnityEngine;

public class CreditPopup : PopupBase {

	public UIButton cancelButton;

	void OnEnable()
	{
		EventDelegate.Add(cancelButton.onClick, Cancel);
	}

	void OnDisable()
	{
		EventDelegate.Remove(cancelButton.onClick, Cancel);
	}

	private void Cancel()
	{
		transform.parent.GetComponent<PopupManager>().CloseTopPopup();
	}
}
