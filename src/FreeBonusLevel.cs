/*
 * Destroys its own object immediately on Awake, so its fields go unused.
 */
using UnityEngine;
using Interactive;

public class FreeBonusLevel : MonoBehaviour {

    public UISprite bg;
    public UILabel timeRemainingLabel;
    public UILabel bonusLevelLabel;

	void Awake () {
        DestroyImmediate (gameObject);
	}

	void Start () {
	
	}
}
