/*
 * When a collider enters, finishes the level for it if its root object's name is in the player
 * name list and the root has a CharacterContainer.
 */
using UnityEngine;
using System.Linq;

public class LevelFinishTrigger : MonoBehaviour {
	
	void OnTriggerEnter(Collider other) {
		// Matching is by the root object's name, so a renamed player root does not trigger the
		// finish.
		if(MainSceneContainer.Instance.playerNames.Contains(other.transform.root.name)) {
			CharacterContainer cc = other.transform.root.GetComponent<CharacterContainer>();
			if(cc) {
				cc.TriggerLevelFinish();
			}
		}
	}

}
