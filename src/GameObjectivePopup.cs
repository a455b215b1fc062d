/*
 * Previews the level's three objectives, all shown ticked, and plays the popup's open tween with
 * the dimmer on. Cancel closes the top popup through the parent PopupManager.
 */
using UnityEngine;

public class GameObjectivePopup : PopupBase {

	[SerializeField]
	private UIButton cancelButton;

	[SerializeField]
	private ObjectiveItem[] items;

	void OnEnable()
	{
		EventDelegate.Add(cancelButton.onClick, PressCancel);
	}

	void OnDisable()
	{
		EventDelegate.Remove(cancelButton.onClick, PressCancel);
	}

	/// <summary>
	/// Turns the dimmer off when a tween finishes. The finish handler is removed only when the
	/// tween group is 1.
	/// </summary>
	protected override void TweenOver()
	{
		dimmer.active = false;
		if (tweener.tweenGroup == 1)
		{
			EventDelegate.Remove(tweener.onFinished, TweenOver);
		}
	}

	public void Show(ConfigManager.LevelConfig.LevelInfo levelInfo) {
		if (dimmer == null || tweener == null) {
			Init();
		}

		items[0].SetContent("Finish", true);
		items[1].SetContent("Get score > " + levelInfo.score, true);
		// Modes other than Time show the rank objective.
		if (levelInfo.level_mode == ConfigManager.LevelConfig.LevelMode.Time)
		{
			items[2].SetContent("Use Time < " + levelInfo.time + "s", true);
		}
		else
		{
			items[2].SetContent("Get Rank < " + levelInfo.rank, true);
		}


		dimmer.active = true;
		tweener.tweenGroup = 0;
		// Set so the popup stays active after the open tween ends.
		tweener.disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;
		tweener.Play (true);
	}

	private void PressCancel()
	{
		transform.parent.GetComponent<PopupManager>().CloseTopPopup();
	}

}
