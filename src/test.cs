/*
 * Logs time since startup at start and on click; each click clones this object.
 */
using UnityEngine;

public class test : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Debug.LogWarning(Time.realtimeSinceStartup);
	}
	
    void OnClick()
    {
        Debug.LogWarning(Time.realtimeSinceStartup);
        Instantiate(gameObject);
    }
}
