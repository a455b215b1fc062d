/// <summary>
/// A static hub of parameterless game events: listeners subscribe to the events, and each Trigger
/// method raises its event only when at least one listener is attached. TriggerLevelFinished also
/// calls AIManager.ShowInterstitial, but only when LevelFinished has listeners.
/// </summary>
public static class GameEventManager {
    public delegate void GameEvent();

    public static event GameEvent GameOpenningStart;

    public static event GameEvent GameOpenningOver;

    public static event GameEvent GameStart;

    public static event GameEvent LevelFinished;

    public static event GameEvent GeneratedNewRacetrack;

    public static void TriggerGameOpenningStart() {
        if (GameOpenningStart != null) {
            GameOpenningStart();
        }
    }

    public static void TriggerGameOpenningOver() {
        if (GameOpenningOver != null) {
            GameOpenningOver();
        }
    }

    public static void TriggerGameStart() {
        if (GameStart != null) {
            GameStart();
        }
    }

    public static void TriggerLevelFinished() {
        if (LevelFinished != null) {
            LevelFinished();
            AIManager.ShowInterstitial();
        }
    }

    public static void TriggerGeneratedNewRacetrack() {
        if (GeneratedNewRacetrack != null) {
            GeneratedNewRacetrack();
        }
    }
}
