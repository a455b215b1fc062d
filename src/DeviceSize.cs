/*
 * Shows the screen size in pixels and in inches on the attached UILabel when the object starts.
 */
using UnityEngine;

public class DeviceSize : MonoBehaviour {
	UILabel label;
	// Use this for initialization
	void Start () {
		label = GetComponent<UILabel>();
		int widthInPixel = Screen.width;
		int heightInPixel = Screen.height;
		// When Screen.dpi reports 0, the inch values are shown as 0 instead of dividing by zero.
		float widthInInch = Screen.dpi.Equals (0) ? 0 : widthInPixel / Screen.dpi;
		float heightInInch = Screen.dpi.Equals (0) ? 0 : heightInPixel/ Screen.dpi;
		label.text = string.Format ("widthInPixel: {0}, heightInPixel: {1} \n widthInInch: {2}, heightInInch: {3}",
		                            widthInPixel,
                                    heightInPixel,
                                    widthInInch,
                                    heightInInch);
        label.MakePixelPerfect();
	}

}
