using UnityEngine;

/// <summary>
/// change the bg layer to BgUI, or it will show behind the ThirdPersonFollowCamera
/// </summary>
public class InitBgUI : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // NGUITools.SetLayer applies the layer to this object and all its children.
        NGUITools.SetLayer(gameObject, LayerMask.NameToLayer("BgUI"));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
