/*
 * Shop entry that sells sp for coins. Init stores the price and amount and sets the labels and an
 * sp-named sprite. A click spends the coins and adds sp, or opens the shop when coins fall short.
 */
using UnityEngine;

public class SpItem : MonoBehaviour {
    [SerializeField] private UILabel spNumLabel;
    [SerializeField] private UILabel priceLabel;
    [SerializeField] private UISprite foregroundSprite;

    int price;
    int spNum;

	// Use this for initialization
	void Awake () {
        UIButton sBtn = gameObject.GetComponent<UIButton>();
        // Registered in Awake, so clicks that come before Init use a price and amount of zero.
        EventDelegate.Add(sBtn.onClick, new EventDelegate.Callback(OnSpItem_Clicked));
    }

    void OnSpItem_Clicked()
    {
        AudioManager.Instance.PlayBtnSound();
        if (CoinManager.Instance.Coin >= price)
        {
            CoinManager.Instance.AddCoin(-price, true);
            CoinManager.Instance.AddSp(spNum, true);
        }
        else
        {
            SelectSceneContainer.Instance.popupManager.PopupShop();
        }
    }

	public void Init (int spNum, int price) {
        this.price = price;
        this.spNum = spNum;
        priceLabel.text = price.ToString();
        spNumLabel.text = spNum.ToString();
        foregroundSprite.spriteName = "sp" + spNum;
        foregroundSprite.MakePixelPerfect();
    }
}
