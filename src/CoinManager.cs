/*
 * Keeps the player's coin total in one scene-wide instance, loaded from saved player data in Awake
 * and saved again on every AddCoin. AddCoin also tweens a display value to the new total and
 * passes it to MoreCoin's label on each step.
 */
using UnityEngine;
using DG.Tweening;

public class CoinManager : MonoBehaviour {
	
	private long coin;

	private static CoinManager _instance;
	
	public MoreCoin moreCoin;
	
	private Tweener coinTweener;
	private long tmpCoin;
	/// <summary>
	/// Reused if found in the scene, otherwise created on a new GameObject on first read.
	/// </summary>
	public static CoinManager Instance
	{
		get
		{
			if(!_instance)
			{
				_instance = FindObjectOfType(typeof(CoinManager)) as CoinManager;
				if(!_instance)
				{
					_instance = new GameObject("CoinManager").AddComponent(typeof(CoinManager)) as CoinManager;
				}
			}
			return _instance;
		}
	}
		
	public long Coin
	{
		get { return coin; }
	}

	void Awake ()
	{
		if (_instance != null && _instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }
		_instance = this;

        coin = GameData.Instance.playerData.coin;
		
        tmpCoin = coin;
		
		moreCoin = FindObjectOfType(typeof(MoreCoin)) as MoreCoin;
	}

    public void AddCoin(int num, bool save)
	{
		// The label counts from the old total to the new one over one second, ignoring time scale,
		// e.g. 100 plus 50 runs 100 to 150; a tween still playing is killed first.
		tmpCoin = coin;
		coin += num;
		GameData.Instance.playerData.coin = coin;
		GameData.Instance.playerData.Save(PlayerData.prefsKey);
		
		if(moreCoin)
		{
			if(coinTweener != null && coinTweener.IsPlaying())
			{
				coinTweener.Kill();
			}
			coinTweener = DOTween.To(()=> tmpCoin, x => tmpCoin = x, coin, 1f).SetUpdate(true).OnUpdate(UpdateLabel);
		}
	}

    public void AddSp(int num, bool save)
	{
		GameData.Instance.playerData.sp += num;
		GameData.Instance.playerData.Save(PlayerData.prefsKey);
		SelectSceneContainer.Instance.spLabel.text = GameData.Instance.playerData.sp.ToString();
	}
	
	private void UpdateLabel()
	{
		moreCoin.UpdateLabel(tmpCoin);
	}
}
