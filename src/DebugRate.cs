/*
 * Opens the select scene's rating popup whenever this object is clicked.
 */
using UnityEngine;

public class DebugRate:MonoBehaviour
{

    void OnClick()
    {
        SelectSceneContainer.Instance.popupManager.PopupRating();
    }  
}
