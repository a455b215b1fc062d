using UnityEngine;

/// <summary>
/// Lists groups to show when passed; no behaviour is shown here.
/// </summary>
public class CoinGroupEndTriggerer : MonoBehaviour {
	public int[] showGroup;
    string PlayerName = "Player";

	// Hides the groups behind the first listed one, then shows the listed groups.
	void OnTriggerEnter(Collider other) {
		if (other.transform.root.name == PlayerName) {
			GameCoinManager.Instance.HidePrevGroups(showGroup[0]);
			foreach (int id in showGroup) {
				GameCoinManager.Instance.ShowGroup(id);
			}
		}
	}
}
