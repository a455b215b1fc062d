/*
 * Brings the saved character and board lists up to date with the config on Awake. When a saved
 * list has fewer entries than the config names, each config entry whose name is not saved yet is
 * inserted at its config index, then every saved entry gets its list position as Id. Entries
 * already saved keep their state because matching is by name. Game data is then saved and the
 * object destroys itself.
 */
using UnityEngine;

public class ConfigChecker : MonoBehaviour {
    void Awake() {
        CheckCharacters();
        CheckBoards();
        GameData.Instance.Save();
        Destroy(gameObject);
    }
    /// <summary>
    /// check characters
    /// </summary>
    void CheckCharacters() {
        // The check runs only when the saved list is shorter; with equal or more entries nothing
        // is compared. Example: 5 config names and 3 saved characters means all 5 names are
        // checked.
        if(GameData.Instance.playerData.characters.Count < ConfigManager.charactersConfig.names.Length) {//data outdated
            for(int i = 0; i < ConfigManager.charactersConfig.names.Length; i ++) {
                if(!FoundCharDataByName(ConfigManager.charactersConfig.names[i])) {//not found, insert
                    // Level 0 attributes come from the base arrays and level 5 from the limit
                    // arrays; every config array is indexed by i, so each must be at least as long
                    // as names.
                    Character.Attributes upgradeableLevel0Attr = new Character.Attributes();
                    upgradeableLevel0Attr.maxForwardSpeed = ConfigManager.charactersConfig.moveSpeeds[i];
                    upgradeableLevel0Attr.skillingSpeed = ConfigManager.charactersConfig.rollSpeeds[i];
                    upgradeableLevel0Attr.inAirGravAcc = ConfigManager.charactersConfig.inAirGravAcc[i];
                    Character.Attributes upgradeableLevel5Attr = new Character.Attributes();
                    upgradeableLevel5Attr.maxForwardSpeed = ConfigManager.charactersConfig.limitMoveSpeeds[i];
                    upgradeableLevel5Attr.skillingSpeed = ConfigManager.charactersConfig.limitRollSpeeds[i];
                    upgradeableLevel5Attr.inAirGravAcc = ConfigManager.charactersConfig.limitInAirGravAcc[i];
                    Character character = new Character(i, ConfigManager.charactersConfig.names[i], upgradeableLevel0Attr, upgradeableLevel5Attr, ConfigManager.charactersConfig.owned[i]);
                    // Inserting at the config index keeps order: saved [A, C] with config [A, B,
                    // C] gets B at index 1, giving [A, B, C].
                    GameData.Instance.playerData.characters.Insert(i, character);
                }
            }
            // Insertion shifts later entries, so Ids are renumbered; in the example above C's Id
            // goes from 1 to 2.
            ResetCharDataIds();
        }
    }
    /// <summary>
    /// found player data of character by its name
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    bool FoundCharDataByName(string name) {
        for(int i = 0; i < GameData.Instance.playerData.characters.Count; i ++) {
            // Matching is exact string equality on the name, so a renamed config entry counts as
            // new.
            if(GameData.Instance.playerData.characters[i].Name == name) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// reset id of every player data
    /// </summary>
    void ResetCharDataIds() {
        for(int i = 0; i < GameData.Instance.playerData.characters.Count; i ++) {
            GameData.Instance.playerData.characters[i].Id = i;
        }
    }
    /// <summary>
    /// check boards
    /// </summary>
    void CheckBoards() {
        // Same rule as for characters: only runs when fewer boards are saved than config names.
        if(GameData.Instance.playerData.boards.Count < ConfigManager.boardConfig.names.Length) {//data outdated
            for(int i = 0; i < ConfigManager.boardConfig.names.Length; i ++) {
                if(!FoundBoardDataByName(ConfigManager.boardConfig.names[i])) {//not found, insert
                    // A board is built from just its index, name and owned flag.
                    Board board = new Board(i, ConfigManager.boardConfig.names[i], ConfigManager.boardConfig.owned[i]);
                    GameData.Instance.playerData.boards.Insert(i, board);
                }
            }
            // Renumbers board Ids to list positions after insertions.
            ResetBoardDataIds();
        }
    }
    /// <summary>
    /// found player data of board by its name
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    bool FoundBoardDataByName(string name) {
        for(int i = 0; i < GameData.Instance.playerData.boards.Count; i ++) {
            if(GameData.Instance.playerData.boards[i].Name == name) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// reset id of every player data
    /// </summary>
    void ResetBoardDataIds() {
        for(int i = 0; i < GameData.Instance.playerData.boards.Count; i ++) {
            GameData.Instance.playerData.boards[i].Id = i;
        }
    }
}
