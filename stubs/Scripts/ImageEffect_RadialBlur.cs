// Stand-in for the ImageEffect_RadialBlur camera effect script: on/off state only, nothing drawn.
using UnityEngine;

public class ImageEffect_RadialBlur : MonoBehaviour
{
    public bool activated;

    public void Activate() { activated = true; }

    public void Deactivate() { activated = false; }
}
