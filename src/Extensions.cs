// Transform and GameObject helpers the game calls as extension methods.
using System.Collections.Generic;
using UnityEngine;

public static class Extensions
{
	public static void SetLocalPositionX(this Transform t, float x)
	{
		Vector3 p = t.localPosition;
		p.x = x;
		t.localPosition = p;
	}

	public static void SetLocalPositionY(this Transform t, float y)
	{
		Vector3 p = t.localPosition;
		p.y = y;
		t.localPosition = p;
	}

	public static void SetLocalPositionZ(this Transform t, float z)
	{
		Vector3 p = t.localPosition;
		p.z = z;
		t.localPosition = p;
	}

	// Adds a T1 to every object in the tree (inactive ones too) that holds a T2; returns the added ones.
	public static T1[] AddComponentRecursively<T1, T2>(this GameObject go) where T1 : Component where T2 : Component
	{
		List<T1> added = new List<T1>();
		foreach (T2 holder in go.GetComponentsInChildren<T2>(true))
		{
			added.Add(holder.gameObject.AddComponent<T1>());
		}
		return added.ToArray();
	}

	public static void RemoveComponentRecursively<T>(this GameObject go) where T : Component
	{
		foreach (T c in go.GetComponentsInChildren<T>(true))
		{
			Object.Destroy(c);
		}
	}
}
