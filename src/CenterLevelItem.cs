// Sits on the level grid: CenterOn moves the grid so the given item sits at the grid parent's origin.
using UnityEngine;

public class CenterLevelItem : MonoBehaviour
{
	public GameObject centeredObject;

	public void CenterOn(Transform target)
	{
		centeredObject = target.gameObject;
		Vector3 offset = transform.parent ? transform.parent.InverseTransformPoint(target.position) : target.position;
		transform.localPosition -= offset;
	}
}
