/*
 * Each frame sets a uniform scale equal to the object's distance from the plane through the target
 * facing its forward direction, times distCOE and clamped between minScale and maxScale. Example:
 * a distance of 8 with distCOE 0.5 gives scale 4, and a distance of 20 gives 10, which is clamped
 * to 5.
 */
using UnityEngine;

public class ScaleRelativeToCamera : MonoBehaviour
{
    public Transform distanceTarget;
    public Camera cam;
    public float dist;
    Plane plane;
    public float maxScale = 5;
    public float minScale = 1;
    public float distCOE = 1;

    void Start()
    {
        if (null == cam)
        {
            // With no camera assigned, the main camera is used, and its transform also becomes the
            // default distance target.
            cam = Camera.main;
        }
        if (!distanceTarget)
        {
            distanceTarget = cam.transform;
        }
    }

    void Update()
    {
        plane = new Plane(distanceTarget.transform.forward, distanceTarget.transform.position);
        dist = Mathf.Abs(plane.GetDistanceToPoint(transform.position));
        dist *= distCOE;
        dist = dist > maxScale ? maxScale : dist;
        dist = dist < minScale ? minScale : dist;

        transform.localScale = dist * Vector3.one;
    }
}
