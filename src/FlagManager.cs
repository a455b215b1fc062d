/*
 * Scores the player's passes through numbered flags. Start gathers the flags and reads each flag's
 * Index from its name. TriggerFlag tracks the run of consecutive indices, and Evaluate scores that
 * run and adds flag energy.
 */
using UnityEngine;

public class FlagManager : MonoBehaviour {
	public FlagTriggerer[] flags;
	int prevFlagIdx;
	int continuousFlagCnt;
	UIController uiCtrl;
	ScoreManager scoreCtrl;

	void Awake() {
	}
	
	void Start () {
		InitFlags();
		uiCtrl = UIController.Instance;
		scoreCtrl = MainSceneContainer.Instance.GetCharContainer("Player").scoreCtrl;
	}

	void InitFlags() {
		if (flags == null || flags.Length == 0) {
			flags = transform.GetComponentsInChildren<FlagTriggerer>(true);
		}
		if (flags != null) {
			foreach (var f in flags) {
				// parse index
				string name = f.name;
				// "Flag12" gives 12; any other name pattern makes Convert throw.
				f.Index = System.Convert.ToInt32(name.Remove(0, "Flag".Length));

				// remove particle effect when worst perform mode
				if (PerformManager.IsWorstPerform()) {
					Transform particle = f.transform.Find("circle/particle");
					if (particle) {
						Destroy(particle.gameObject);
					}
				}
			}
		}
	}

	public void TriggerFlag(int index) {
		// prevFlagIdx starts at 0, so passing flag 1 first continues a run; flags 3, 4, 5 give
		// counts 1, 2, 3.
		if (index - prevFlagIdx != 1) {
			continuousFlagCnt = 0;
		}
		continuousFlagCnt++;
		prevFlagIdx = index;
		Evaluate();
        MainSceneContainer.Instance.PlayerFlagNum++;
	}

    bool IsSkiMaster()
    {
        // is not skip master as long as next flag active
        for (int i = 0; i < flags.Length; i++)
        {
            if (flags[i].Index == prevFlagIdx + 1)
            {
                return false;
            }
        }
        // is not skip master as long as prev flag active
        int preCircleFlagIdx = prevFlagIdx - continuousFlagCnt;
        for (int i = 0; i < flags.Length; i++)
        {
            if (flags[i].Index == preCircleFlagIdx)
            {
                return false;
            }
        }
        return true;
    }

	void Evaluate() {
		if (IsSkiMaster()) {
			// Run of 3: 100 + 100 + 50 = 250, versus 200 without the master bonus.
			int score = 100 + 50 * (continuousFlagCnt - 1) + 50;
			uiCtrl.ShowGateMasterSprite(score);
			scoreCtrl.AddLevelScore(score);
		} else {
			int score = 100 + 50 * (continuousFlagCnt - 1);
			uiCtrl.ShowGateTalentSprite(score);
			scoreCtrl.AddLevelScore(score);
		}

        scoreCtrl.AddFlagEnergy();
	}
}
