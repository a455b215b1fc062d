/*
 * Limited-time bundle offer. Buy bills the last coin SKU unless the offer was already bought. The
 * callback grants the "Rainbow" board, the "Yuki" character and 30000 coins, marks the offer
 * bought, closes the popup and saves. Each frame, Update polls the remaining time from the main
 * menu and closes the popup once it reaches zero.
 */
using UnityEngine;

public class LimitedTimeOfferPopup : PopupBase {

	public UIButton buyButton;

	private System.TimeSpan timeLeft;

	int coinNum = 30000;

	void OnEnable()
	{
		EventDelegate.Add(buyButton.onClick, Buy);
	}

	void OnDisable()
	{
		EventDelegate.Remove(buyButton.onClick, Buy);
	}

	private void Buy()
	{
		if (GameData.Instance.settingData.boughtLimitedTimeOffer) return;

		AudioManager.Instance.PlayBtnSound();

		// 购买需要回调，回调方法应该注册为委托
		Platform.Instance.RegisterOnPurchaseListener(BuyCallback);
		// The offer always uses the last SKU index, and BuyCallback checks for the same index.
		Platform.Billing(Platform.coinSkus.Length - 1);
	}

	private void BuyCallback(int idx)
	{
		// Purchases of other packs reach this callback too, so they are ignored here.
		if (idx != Platform.coinSkus.Length - 1)
		{
			Debug.LogWarning("idx is not limitedTimeOffer");
			return;
		}

		foreach (Board board in GameData.Instance.playerData.boards)
		{
			if (board.Name == "Rainbow")
			{
				board.OwnedByPlayer = true;
				break;
			}
		}

		foreach (Character ch in GameData.Instance.playerData.characters)
		{
			if (ch.Name == "Yuki")
			{
				ch.OwnedByPlayer = true;
				break;
			}
		}
		Platform.FlurryLog_BuyCoin(idx);
		CoinManager.Instance.AddCoin(coinNum, true);
		GameData.Instance.settingData.boughtLimitedTimeOffer = true;
		transform.parent.GetComponent<PopupManager>().ClosePopup(this);
		GameData.Instance.Save();
	}

	private void RefreshTimeLeftLabel()
	{
		if (timeLeft.TotalSeconds <= 0)
		{
			transform.parent.GetComponent<PopupManager>().ClosePopup(this);
		}
	}

	// Update is called once per frame
	void Update () {
		var newTimeLeft = MainMenuSceneMgr.Instance.beginningUiCtrl.GetTimeLeft();
		// The close check runs only when the remaining time changes, and it closes at zero or
		// below.
		if(!newTimeLeft.Equals(timeLeft))
		{
			timeLeft = newTimeLeft;
			RefreshTimeLeftLabel();
		}
	}
}
