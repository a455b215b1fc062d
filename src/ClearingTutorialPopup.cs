/*
 * Popup shown after the tutorial level. Its back button plays the button sound and makes sure
 * level 2 is unlocked. It then hides the in-game feature view and returns to level selection. Show
 * also shows the feature view.
 */
using UnityEngine;

public class ClearingTutorialPopup : PopupBase {

	public UIButton backButton;

	void OnEnable()
	{
		EventDelegate.Add(backButton.onClick, GoBack);
	}

	void OnDisable()
	{
		EventDelegate.Remove(backButton.onClick, GoBack);
	}

	private void GoBack()
	{
		AudioManager.Instance.PlayBtnSound();
		// The unlock only raises highestLevelId to 2, so a player who has gone further keeps their
		// progress.
		if (GameData.Instance.playerData.highestLevelId < 2)
		{
			GameData.Instance.playerData.highestLevelId = 2;
			GameData.Instance.playerData.Save(PlayerData.prefsKey);
		}
		Platform.HideFeatureViewInGame();
		SceneManager.SwitchToSelecting();
	}

	public override void Show()
	{
		base.Show();
		Platform.ShowFeatureViewInGame();
	}

	public override void Hide()
	{
		base.Hide();
		Debug.LogWarning("Close Clearing Tutorial");
	}
}
