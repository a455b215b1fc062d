// The saved game state: player data and settings, loaded from PlayerPrefs on first use or made new.
using System;
using System.Globalization;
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

	static GameData()
	{
		// LitJson's own DateTime text depends on the culture; the round-trip form does not.
		JsonMapper.RegisterExporter<DateTime>((t, w) => w.Write(t.ToString("o", CultureInfo.InvariantCulture)));
		JsonMapper.RegisterImporter<string, DateTime>(s => DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
	}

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
