// Stand-in for the Math3d helper script: the vector angle helper the game calls.
using UnityEngine;

public static class Math3d
{
    // Signed angle in degrees from dirA to dirB around axis, both projected on the plane of axis.
    public static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis)
    {
        axis = axis.normalized;
        dirA = dirA - axis * Vector3.Dot(dirA, axis);
        dirB = dirB - axis * Vector3.Dot(dirB, axis);
        return Mathf.Atan2(Vector3.Dot(axis, Vector3.Cross(dirA, dirB)), Vector3.Dot(dirA, dirB)) * Mathf.Rad2Deg;
    }
}
