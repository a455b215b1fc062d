/*
 * Removes its own object in Start. Until then, a click starts a platform video ad; the coin fields
 * are not read here.
 */
using UnityEngine;
using Interactive;


public class FreeCoins : MonoBehaviour {

    public UISprite bg;
    public UILabel timeRemainingLabel;
    public UILabel coinNumLabel;
    public int[] getCoinTimeIntervals;
    public int[] getCoinNums;
    int counting = 0;
    bool canGetFreeCoin = false;
    void Start()
    {
        Destroy(gameObject);
    }
    // use platform video ads
    void OnClick()
    {
        Platform.PlayVideoAd();
    }

    bool GetFreeCoin()
    {
        return true;
    }
    void Update()
    {
    }
}
