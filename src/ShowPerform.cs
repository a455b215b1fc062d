using UnityEngine;

public class ShowPerform : MonoBehaviour {
	
	public UILabel label;

	// Use this for initialization
	void Start () {
		
		// The tier is reported only after PerformManager is initialised.
		if (PerformManager.isInited)
		{
			label.text = "Perform:" + PerformManager.performance + ", " + "Quality:" + QualitySettings.GetQualityLevel() + "\nApi Level:" + Platform.GetSDKVersion();
		}
		else
		{
			label.text = "Perform not inited.";
		}
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
