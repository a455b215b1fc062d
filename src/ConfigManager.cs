// The game's config tables: each static class is filled on first use from Resources/Config/<class name> (JSON).
using System;
using System.Collections.Generic;
using System.Reflection;
using LitJson;
using UnityEngine;
using ConfigManager.LevelConfig;

namespace ConfigManager.LevelConfig
{
	public enum LevelMode { Time, Rank, Flag }

	public class AiInfo
	{
		public int char_id;   // 1-based index into the characters
		public int board_id;  // 1-based index into the boards
		public double speed;  // the AI's max forward speed
	}

	public class LevelInfo
	{
		public int level_id;
		public LevelMode level_mode;
		public string map;
		public int score;
		public int time;
		public int rank;
		public int flag_num;
		public int reward;
		public AiInfo[] ais;
	}
}

namespace ConfigManager
{
	static class ConfigFile
	{
		// Sets every public static field of t from the same-named key of its JSON file.
		public static void Fill(Type t)
		{
			JsonData data = JsonMapper.ToObject((Resources.Load("Config/" + t.Name) as TextAsset).text);
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				// Wrapped in an array: LitJson does not read a bare scalar.
				Array one = (Array)JsonMapper.ToObject("[" + data[f.Name].ToJson() + "]", f.FieldType.MakeArrayType());
				f.SetValue(null, one.GetValue(0));
			}
		}
	}

	public static class levelConfig
	{
		public static List<LevelInfo> levelConfigs;

		static levelConfig()
		{
			JsonMapper.RegisterImporter<string, LevelMode>(s => (LevelMode)Enum.Parse(typeof(LevelMode), s));
			ConfigFile.Fill(typeof(levelConfig));
		}

		public static LevelInfo GetLevelInfo(int id)
		{
			return levelConfigs.Find(l => l.level_id == id);
		}

		// The one level table here is already the low-end one (no more than 30 levels), so nothing changes.
		public static void ConfigLevelForLowPerformDevice()
		{
		}
	}

	public static class charactersConfig
	{
		public static string[] names, modelNames, skinNames, mottos;
		public static double[] moveSpeeds, rollSpeeds, inAirGravAcc, limitMoveSpeeds, limitRollSpeeds, limitInAirGravAcc;
		public static bool[] owned;
		public static int[] prices;

		static charactersConfig() { ConfigFile.Fill(typeof(charactersConfig)); }
	}

	public static class boardConfig
	{
		public static string[] names, modelNames, skinNames;
		public static bool[] owned;
		public static double[] moveSpeeds, inAirGravAcc, rollSpeeds;
		public static int[] prices;

		static boardConfig() { ConfigFile.Fill(typeof(boardConfig)); }
	}

	public static class coinItemConfig
	{
		public static int[] coinNums;
		public static float[] prices;  // dollars

		static coinItemConfig() { ConfigFile.Fill(typeof(coinItemConfig)); }
	}

	public static class spItemConfig
	{
		public static int[] spNums;
		public static int[] prices;  // coins

		static spItemConfig() { ConfigFile.Fill(typeof(spItemConfig)); }
	}

	public static class joystickConfig
	{
		// Stick angles in degrees: forward up to the first, light turn, hard turn up to the last, brake beyond.
		public static float maxSpeedUpAngle, maxSpeedUpWhileTurningAngle, maxTurningAngle;

		static joystickConfig() { ConfigFile.Fill(typeof(joystickConfig)); }
	}
}
