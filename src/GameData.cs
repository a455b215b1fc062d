// The saved game state: player data and settings, loaded from PlayerPrefs on first use or made new.
using LitJson;
using UnityEngine;

public class GameData
{
	private static GameData instance;

	public static GameData Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameData();
			}
			return instance;
		}
	}

	public PlayerData playerData;
	public SettingData settingData;

	private GameData()
	{
		settingData = Load<SettingData>(SettingData.prefsKey) ?? new SettingData();
		playerData = Load<PlayerData>(PlayerData.prefsKey) ?? new PlayerData();
	}

	private static T Load<T>(string key) where T : class
	{
		string json = PlayerPrefs.GetString(key);
		return string.IsNullOrEmpty(json) ? null : JsonMapper.ToObject<T>(json);
	}

	public void Save()
	{
		playerData.Save(PlayerData.prefsKey);
		settingData.Save(SettingData.prefsKey);
	}
}
