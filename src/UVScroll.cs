using UnityEngine;

public class UVScroll : MonoBehaviour {

    public float SpeedV = 0;
    public float SpeedU = 2f;

	// Use this for initialization
	void Start () {
        // Removed on the two lowest performance tiers, so the texture stays still there.
        if (PerformManager.IsLowPerform() || PerformManager.IsWorstPerform())
        {
            Destroy(this);
        }
	}
	
	// Update is called once per frame
	void FixedUpdate () {
        // The offset is derived from Time.time rather than accumulated. With SpeedU 2 it is -6
        // after 3 s.
        float offsetU = -Time.time * SpeedU ;
        
		if (renderer)
		{
    	    renderer.material.mainTextureOffset = new Vector2(offsetU, 0);
		}
	
	}
}
