using System;
using UnityEngine;

public class SavePlayerName : MonoBehaviour
{
    private const string errorText = "Invalid Name!";

    public GameObject nameYourPlayerObj;

    public UILabel errorLabel;

    public UIInput playerNameInput;

    // Use this for initialization
    void Start()
    {
        // The naming prompt only shows while no name is saved.
        if (!String.IsNullOrEmpty(GameData.Instance.playerData.name))
        {
            Destroy(this.nameYourPlayerObj);
        }
        this.errorLabel.text = string.Empty;
        if (this.playerNameInput == null)
        {
            Debug.LogError("PlayerNameLabel of script-'SavePlayerName' should be attached to!");
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// save player name, delete nameYourPlayerObj if name is valid else show the error text
    /// </summary>
    public void SaveName()
    {
        if (!this.IsNameValid(this.playerNameInput.value))
        {
            this.errorLabel.text = errorText;
        }
        else
        {
            // Only a valid name is saved; it is stored and written right away.
            Destroy(this.nameYourPlayerObj);
            GameData.Instance.playerData.name = this.playerNameInput.value;
            GameData.Instance.Save();
        }
    }

    bool IsNameValid(string name)
    {
        // Names that are empty or have any space are rejected; other whitespace such as tabs is
        // accepted.
        if (name == String.Empty || name.Contains(" "))
        {
            return false;
        }
        return true;
    }
}
