using UnityEngine;

/// <summary>
/// Lists groups to show when passed; no behaviour is shown here.
/// </summary>
public class CoinGroupEndTriggerer : MonoBehaviour {
	public int[] showGroup;
    string PlayerName = "Player";
}
