/*
 * Confirms leaving the app. Show shows a small full-screen ad when one is ready and moves the
 * title and buttons apart to make room; otherwise it uses the compact layout. While enabled, the
 * popup listens for that ad closing to restore the compact layout. The buttons quit, show more
 * games, or hide the ad and close.
 */
using UnityEngine;

public class ExitAppPopup : PopupBase {

	public UILabel debugLabel;

	public UILabel titleLabel;
	public UIButton yesButton;
	public UIButton cancelButton;
	public UIButton moreGameButton;

	void OnEnable()
	{
		EventDelegate.Add(yesButton.onClick, ExitApp);
		EventDelegate.Add(cancelButton.onClick, Cancel);
		EventDelegate.Add(moreGameButton.onClick, MoreGame);
		Platform.Instance.RegisterFullScreenExitClosedListener(CloseAd);
	}

	void OnDisable()
	{
		EventDelegate.Remove(yesButton.onClick, ExitApp);
		EventDelegate.Remove(cancelButton.onClick, Cancel);
		EventDelegate.Remove(moreGameButton.onClick, MoreGame);
		Platform.Instance.UnRegisterFullScreenExitClosedListener(CloseAd);
	}

	public override void Show()
	{
		Debug.LogWarning("ExitAppPopup show");
		base.Show();
		if (Platform.IsFullScreenSmallReady())
		{
			Platform.ShowFullScreenExitSmall();
			ShowAd();
		}
		else
		{
			CloseAd();
		}
	}

	void MoreGame()
	{
		Platform.ShowMoreGames();
	}

	void Cancel()
	{
		Platform.HideFullScreenSmall();
		transform.parent.GetComponent<PopupManager>().CloseTopPopup();
	}

	void ExitApp()
	{
		Application.Quit();
	}

	private void ShowAd()
	{
		// Ad layout: the title goes to y 170 and the buttons to y -180.
		titleLabel.transform.SetLocalPositionY(170);
		yesButton.transform.SetLocalPositionY(-180);
		cancelButton.transform.SetLocalPositionY(-180);
		moreGameButton.transform.SetLocalPositionY(-180);
	}

	private void CloseAd()
	{
		// Compact layout: the title goes to y 85 and the buttons to y -90. It is used with no ad
		// or after the ad closes.
		titleLabel.transform.SetLocalPositionY(85);
		yesButton.transform.SetLocalPositionY(-90);
		cancelButton.transform.SetLocalPositionY(-90);
		moreGameButton.transform.SetLocalPositionY(-90);
	}

}
