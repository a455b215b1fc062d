/*
 * Holds from and to anchors beside a required TweenTransform.
 */
using UnityEngine;

[RequireComponent(typeof(TweenTransform))]
public class TweenTransformEx : MonoBehaviour
{
    public GameObject FromAnchor;
	public GameObject ToAnchor;
}
