/*
 * Restarts a two-stage ripple each time the object is enabled: every ripple is hidden, and the
 * first is shown with its tweens reset. After interval seconds of real time the second follows,
 * and timing by real time keeps this working while Time.timeScale is 0.
 */
using UnityEngine;
using System.Collections;

public class Ripple : MonoBehaviour
{
    public GameObject[] ripples;
    float startTime;
    public float interval = 0.7f;

    void OnEnable()
    {
        for (int i = 0; i < ripples.Length; i++)
        {
			ripples[i].active = false;
        }

		StartCoroutine (AnimateRipple ());
	}

    void OnDisable()
    {
    }

	IEnumerator AnimateRipple(){
		ripples [0].active = true;
		UITweener[] tweeners = ripples[0].GetComponents<UITweener>();
		for (int j = 0; j < tweeners.Length; j++)
		{
			tweeners[j].ResetToBeginning();
            }
			startTime = Time.realtimeSinceStartup;
			while(Time.realtimeSinceStartup - startTime < interval){
				yield return null;
			}

			ripples [1].active = true;
			tweeners = ripples[1].GetComponents<UITweener>();
			for (int j = 0; j < tweeners.Length; j++)
			{
				tweeners[j].ResetToBeginning();
            }
		}
}
