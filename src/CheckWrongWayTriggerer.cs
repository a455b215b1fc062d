/*
 * When the player leaves this trigger, it runs up to three navigation steps chosen by inspector
 * flags, always in the order cancel checking, switch track points, begin checking.
 */
using UnityEngine;

public class CheckWrongWayTriggerer : MonoBehaviour
{
    public bool isCancelCheckWrongWay;
    public bool shouldBeginCheckWrongWay;
    public bool shouldSwitchRacePoints;
    string playerName = "Player";
    CharacterContainer charCtnr;

    void Start()
    {
        charCtnr = MainSceneContainer.Instance.GetCharContainer(playerName);
    }

    void OnTriggerExit(Collider other)
    {
        // Matches the collider's own name, not its root's.
        if (other.name == playerName)
        {
            // With both cancel and begin set, checking ends switched on, after any track switch.
            if (isCancelCheckWrongWay)
            {
                charCtnr.playerNavi.SetCheckWrongWay(false);
            }
            if (shouldSwitchRacePoints)
            {
                charCtnr.playerNavi.SwitchTrackPoints();
            }
            if (shouldBeginCheckWrongWay)
            {
                charCtnr.playerNavi.SetCheckWrongWay(true);
            }
        }
    }
}
