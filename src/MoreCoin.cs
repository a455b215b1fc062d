using UnityEngine;

/// <summary>
/// Shows the player's coin count and opens the shop when clicked. UpdateLabel lets others refresh
/// the count.
/// </summary>
public class MoreCoin : MonoBehaviour {

	public UILabel coinLabel;

	void Awake()
	{
		UpdateLabel(GameData.Instance.playerData.coin);
	}
	
	void OnClick()
	{
		AudioManager.Instance.PlayBtnSound();
			// Looks up the "PopupPanel" object under the scene root to reach the shop.
			PopupManager popupManager = transform.root.Find("PopupPanel").GetComponent<PopupManager>();
			if (popupManager)
			{
				popupManager.PopupShop();
			}
	}

	public void UpdateLabel(long coin)
	{
		coinLabel.text = coin.ToString();
	}
}
