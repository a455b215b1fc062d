/*
 * One objective row: it shows the text and a tick that is visible when done.
 */
using UnityEngine;

public class ObjectiveItem : MonoBehaviour {

	[SerializeField]
	private UILabel content;
	[SerializeField]
	private GameObject finished;

	public void SetContent(string val, bool finished)
	{
		content.text = val;
		this.finished.active = finished;
	}
}
