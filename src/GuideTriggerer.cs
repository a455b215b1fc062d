/*
 * Trigger volume that fires once, the first time an object whose root is named Player enters; it
 * waits for the end of that frame and then asks the guide manager to show its current step.
 */
using UnityEngine;
using System.Collections;

public class GuideTriggerer : MonoBehaviour
{
    private GuideManager guideMngr;
    private bool triggered = false;

    void Start()
    {
        guideMngr = FindObjectOfType(typeof(GuideManager)) as GuideManager;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!triggered && other.transform.root.name == "Player" && guideMngr)
        {
            triggered = true;
            StartCoroutine(DelayTrigger());
        }
    }

    private IEnumerator DelayTrigger()
    {
        yield return new WaitForEndOfFrame();
        guideMngr.TriggerGuide();
    }
}
