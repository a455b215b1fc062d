using UnityEngine;

/// <summary>
/// Coin object use IPoolable so that it can be recycled.
/// </summary>
public class CoinTriggerer : MonoBehaviour, IPoolable {
    /// <summary>
    /// Called when a coin returns to the pool: it is hidden and can be collected again.
    /// </summary>
    void IPoolable.IReset() {
        gameObject.SetActiveRecursively(false);
        triggered = false;
    }

    void IPoolable.IDestroy() {
        GameObject.Destroy(gameObject);
    }

    bool triggered = false;
    string PlayerName = "Player";

    // The player catches the coin once: it flies to the coin counter.
    void OnTriggerEnter(Collider other) {
        if (!triggered && other.transform.root.name == PlayerName) {
            triggered = true;
            GameCoinManager.Instance.OnCatchCoin(gameObject);
        }
    }
}
