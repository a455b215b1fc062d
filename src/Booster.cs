/*
 * Speeds the player up while a trigger is crossed. Entering it sets the player's shouldBoost flag,
 * and the DelayBoost coroutine clears the flag and later re-arms the booster. Meanwhile, each
 * frame steps the alpha of the child named Plane through ten levels.
 */
using UnityEngine;
using System.Collections;

public class Booster : MonoBehaviour
{
    /// <summary>
    /// Static, so one value is shared by every booster in the scene.
    /// </summary>
    public static float boostDuration = 1f;
    Transform door;
    bool canBoost = true;

    void OnTriggerEnter(Collider other)
    {
        // Compares the root's name, so a hit on any collider under the Player object counts.
        if (canBoost && other.transform.root.name == "Player")
        {
            MainSceneContainer.Instance.GetCharContainer("Player").charCtrl.shouldBoost = true;
            StartCoroutine(DelayBoost());
        }
    }

    /// <summary>
    /// Boost stays on for boostDuration (one second), then the booster is locked for five more seconds
    /// before it can fire again.
    /// </summary>
    IEnumerator DelayBoost()
    {
        // Cleared before the first wait, so entering again during the boost or cooldown starts no
        // second coroutine.
        canBoost = false;
        yield return new WaitForSeconds(boostDuration);
        MainSceneContainer.Instance.GetCharContainer("Player").charCtrl.shouldBoost = false;
        yield return new WaitForSeconds(5f);
        canBoost = true;
    }

    void Start()
    {
        if (!door)
        {
            door = transform.Find("Plane");
        }
    }

    void Update()
    {
        if (door)
        {
            Material mat = door.GetComponent<MeshRenderer>().sharedMaterial;
            // Time.time 3.47 gives 34 % 10 = 4, so alpha is 0.4; alpha climbs 0 to 0.9 once per
            // second.
            int t = ((int)(Time.time * 10f)) % 10;
            mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, t / 10f);
        }
    }
}
