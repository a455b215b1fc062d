// Stand-in for the NGUIJoystick on-screen stick script: holds the stick's axis, which the host sets.
using UnityEngine;

public class NGUIJoystick : MonoBehaviour
{
    // -1..1 on each axis; zero when the stick is released.
    public Vector2 JoystickAxis { get; private set; }

    public void SetAxis(Vector2 v) { JoystickAxis = v; }

    // A hidden stick is a released one.
    void OnDisable() { JoystickAxis = default(Vector2); }
}
