/*
 * Moves this object and its active descendants onto the BgUI layer once, at Start.
 */
using UnityEngine;

public class BgUIInit : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        Transform[] outputTransform = this.GetComponentsInChildren<Transform>();
        foreach (Transform tran in outputTransform)
        {
            tran.gameObject.layer = LayerMask.NameToLayer("BgUI");
        }
	}
}
