// Base of the saved data classes: each saves itself to PlayerPrefs as JSON.
using System.Collections;
using LitJson;
using UnityEngine;

public class RWData
{
	public void Save(string key)
	{
		JsonData data = JsonMapper.ToObject(JsonMapper.ToJson(this));
		// LitJson also writes the static prefsKey, which it cannot set back when reading.
		((IDictionary)data).Remove("prefsKey");
		PlayerPrefs.SetString(key, data.ToJson());
		PlayerPrefs.Save();
	}
}
