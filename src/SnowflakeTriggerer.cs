using UnityEngine;
using System.Collections;

/// <summary>
/// Trigger will send message to GameCoinManager and the coins will fly to the UI coin tweener.
/// The snowflake and coin animation is "Wave_arrow"
/// </summary>
public class SnowflakeTriggerer : MonoBehaviour {
	bool triggered = false;
	string PlayerName = "Player";
	int getCoinNumEachSnowflake = 10;

	/// <summary>
	/// Hides the snowflake and call OnCatchSnowflake in GameCoinManager.cs
	/// </summary>
	void OnTriggerEnter(Collider other) {
		// The triggered flag makes each snowflake pay out once.
		if (!triggered && other.transform.root.name == PlayerName) {
			Hide();
			GameCoinManager.Instance.OnCatchSnowflake();
			triggered = true;
		}
	}

	void Hide() {
		transform.GetChild(0).gameObject.SetActiveRecursively(false);
	}

	IEnumerator FlyCoinInSequence(int num) {
		for (int i=0; i<num; i++) {
			CoinTriggerer ct = GameCoinManager.Instance.coinPool.Obtain();
			if (ct) {
				GameCoinManager.Instance.OnCatchCoin(ct.gameObject, true);
			}
			yield return new WaitForSeconds(0.1f);
		}
        GameCoinManager.Instance.coinPool.FreeAll();
	}
}
