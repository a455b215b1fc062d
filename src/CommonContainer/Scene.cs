/*
 * Static selections shared between scenes; SceneManager.SwitchToGame reads SelectedLevel.map.
 */
using UnityEngine;

namespace CommonContainer
{
	public class Scene{
		public static Character SelectedCharacter;
		public static Board SelectedBoard;
		public static ConfigManager.LevelConfig.LevelInfo SelectedLevel;
	}
}
