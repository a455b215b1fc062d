/*
 * A single coin pack in the shop. Init fills in the label, price, sprite and ad-free badge. A
 * click registers BuyCoinCallback with Platform and starts billing for this item's index. The
 * callback credits coins by the index that Platform reports.
 */
using UnityEngine;

public class CoinItem : MonoBehaviour {

	[SerializeField]
	private UILabel coinNumLabel;
	[SerializeField]
	private UILabel priceLabel;
	[SerializeField]
	private UISprite foregroundSprite;
	[SerializeField]
	private UISprite adFreeSprite;

	private int coinNum;
	private int index;
	private float price;

	// Use this for initialization
	void Awake () {
		UIButton btn = gameObject.GetComponent<UIButton>();
		EventDelegate.Add(btn.onClick, OnCoinItem_Clicked);
	}

	void OnCoinItem_Clicked()
	{
		AudioManager.Instance.PlayBtnSound();
		Platform.Instance.RegisterOnPurchaseListener(BuyCoinCallback);
		Platform.Billing(index);
	}

	private void BuyCoinCallback(int idx)
	{
		// The index comes from Platform, not from this item, so an index outside coinCount is only
		// logged and grants nothing.
		if(idx < Platform.coinCount.Length)
		{
			CoinManager.Instance.AddCoin(Platform.coinCount[idx], true);
			Platform.FlurryLog_BuyCoin(idx);

			// After a purchase in the selecting scene, the warehouse warning is refreshed for the
			// new coin total.
			if (SceneManager.CurrScene == SceneManager.SceneEnum.SELECTING)
			{
				SelectSceneContainer.Instance.InitWarehouseWarningAfterBuyCoin();
			}
		}
		else
		{
			Debug.LogWarning("idx is not coin");
		}


	}

	public void Init(int index, int coinNum, float price)
	{
		// The ad-free badge shows for prices above 4.98, so 4.99 shows it and 2.99 does not.
		adFreeSprite.gameObject.active = (price > 4.98f);
		this.index = index;
		this.coinNum = coinNum;
		this.price = price;
		priceLabel.text = "$" + price;
		coinNumLabel.text = coinNum.ToString();
		// The sprite name is built from the coin amount, so each amount needs a matching "coin"
		// sprite.
		foregroundSprite.spriteName = "coin" + coinNum;
		foregroundSprite.MakePixelPerfect();
	}

}
