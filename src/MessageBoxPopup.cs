// A message popup: a title, a text and an OK button that closes it.
using UnityEngine;

public class MessageBoxPopup : PopupBase
{
	public UILabel titleLabel;
	public UILabel infoLabel;
	public UIButton okButton;

	void OnEnable()
	{
		EventDelegate.Add(okButton.onClick, Ok);
	}

	void OnDisable()
	{
		EventDelegate.Remove(okButton.onClick, Ok);
	}

	public void CallNotification(UINotificaionArgs e)
	{
		titleLabel.text = e.Title;
		infoLabel.text = e.Information;
		Show();
	}

	private void Ok()
	{
		transform.parent.GetComponent<PopupManager>().CloseTopPopup();
	}
}
