/*
 * Holds the world positions of one group of coins and places pooled coin objects at them.
 * SetCoinPositions fills positions from three coordinate arrays. Show activates the group and,
 * unless coins are already out, takes one coin from GameCoinManager's pool per position. Hide
 * hands the coins back and deactivates the group.
 */
using UnityEngine;

public class CoinGroup : MonoBehaviour {
    public int Id { get; set; }
	public Vector3[] coinPositions;
    GameCoinManager coinManager;
    CoinTriggerer[] coinTriggers;

	public void SetCoinPositions(double[] x_s, double[] y_s, double[] z_s) {
		if (x_s == null || y_s == null || z_s == null) {
			return;
		}
		// The count comes from x_s, so y_s and z_s must be at least as long.
		coinPositions = new Vector3[x_s.Length];
		for (int i=0; i<x_s.Length; i++) {
			coinPositions[i] = new Vector3((float)x_s[i], (float)y_s[i], (float)z_s[i]);
		}
	}

	public void Show() {
		gameObject.active = true;
        // Returning here means a second Show before Hide takes no more coins from the pool.
        if (coinTriggers != null && coinTriggers.Length > 0)
        {
            return;
        }            
        if (!coinManager) {
            coinManager = GameCoinManager.Instance;
        }
        coinTriggers = new CoinTriggerer[coinPositions.Length];
        for (int i = 0; i < coinPositions.Length; i++)
        {
            CoinTriggerer ct = coinManager.coinPool.Obtain();
            // If the pool hands back no coin, that slot stays null.
            if (ct)
            {
                ct.transform.position = coinPositions[i];
                ct.transform.localScale = Vector3.one;
                // "D3" pads to three digits: i = 7 names it Coin007.
                ct.name = "Coin" + i.ToString("D3");
                ct.transform.parent = transform;
                ct.gameObject.SetActiveRecursively(true);
                coinTriggers[i] = ct;
            }
        }
	}
	
	public void Hide() {
        if (coinTriggers != null)
        {
            for (int i = 0; i < coinTriggers.Length; i++)
            {
                coinManager.coinPool.Free(coinTriggers[i]);
            }
            coinTriggers = null;
        }
		gameObject.active = false;
	}
}
