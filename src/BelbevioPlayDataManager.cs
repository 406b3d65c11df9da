using UnityEngine;
using System;
using System.ComponentModel;
using System.IO;

/// Manage game data
class BelbevioPlayDataManager
{
	BelbevioPlayData playData;
	const char SEPARATOR = ' ';		//Array data file separator

	///	Constructor
	public BelbevioPlayDataManager()
	{

	}

	///	Start a new game
	public void Initialize()
	{
		if (playData == null)
		{
			playData = new BelbevioPlayData();
		}

		// A null value stores null for the key; GetData on such keys passes null to the converter.
		SetData<string>(BelbevioPlayData.Key.Date, null);
		SetData(BelbevioPlayData.Key.AppVer, "0.0.1");
		SetData(BelbevioPlayData.Key.EngineVer, "0.0.1");
		SetData(BelbevioPlayData.Key.ScriptLineNum, 0);
		SetData<string>(BelbevioPlayData.Key.CurrentCommand, null);
		SetData<string>(BelbevioPlayData.Key.SceneID, null);
		SetData<string>(BelbevioPlayData.Key.MessageText, null);
		SetData<string>(BelbevioPlayData.Key.NameText, null);
		SetData(BelbevioPlayData.Key.WindowVisible, false);
		SetData<string>(BelbevioPlayData.Key.LayerImage, null);
		SetData<string>(BelbevioPlayData.Key.LayerAlpha, null);
		SetData<string>(BelbevioPlayData.Key.LayerPosition, null);
		SetData<string>(BelbevioPlayData.Key.FadeColor, null);
		SetData<string>(BelbevioPlayData.Key.Bgm, null);
		SetData(BelbevioPlayData.Key.ContinueFlag, false);
		SetData(BelbevioPlayData.Key.ClearCount, 0);
		SetData<string>(BelbevioPlayData.Key.Parameters, null);

		Debug.Log("INIT_PLAY_DATA");
	}

	///	Save data to file
	public void Save()
	{
		if (playData != null)
		{
			string path = BelbevioConfig.PLAY_DATA_DIR;
			// JsonUtility only writes the public data array of BelbevioPlayData.
			string jsonStr = JsonUtility.ToJson(playData, prettyPrint: true);

			// Create the save directory if it does not exist
			if (!Directory.Exists(path)) { Directory.CreateDirectory(path); }

			// Write to disk
			path += BelbevioConfig.PlayDataFile;
			File.WriteAllText(path, jsonStr);

			Debug.Log("SAVE_PLAY_DATA");
		}
	}

	///	Load data from file
	public void Load()
	{
		string path = BelbevioConfig.PLAY_DATA_DIR + BelbevioConfig.PlayDataFile;
		if (File.Exists(path) == true)
		{
			string dataStr = File.ReadAllText(path);
			// The loaded object replaces the current one, so its array length comes from the file,
			// not from the Key enum.
			playData = JsonUtility.FromJson<BelbevioPlayData>(dataStr);
			Debug.Log("LOAD_PLAY_DATA");
		}
		else
		{
			// A missing file starts a new game and writes it straight away, so a later Load finds
			// a file.
			Initialize();
			Save();
		}
	}

	///	Set, store, and register a value of type "T"
	public void SetData<T>(BelbevioPlayData.Key key, T value)
	{
		if (value != null)
		{
			// Values are stored as strings via ToString, e.g. true becomes "True", which
			// BooleanConverter reads back.
			playData.data[(int)key] = value.ToString();
		}
		else
		{
			playData.data[(int)key] = null;
		}
	}

	///	Store array data obtained from parameters
	public void SetArrayData(BelbevioPlayData.Key key, string[] array)
	{
		// A space separator means elements that contain spaces split into extra items when read
		// back.
		playData.data[(int)key] = string.Join(SEPARATOR.ToString(), array);
	}

	///	Returns the value of type "T" corresponding to the key that was passed
	public T GetData<T>(BelbevioPlayData.Key key)
	{
		string val = playData.data[(int)key];
		Type type = typeof(T);

		if (type == typeof(int))
		{
			return (T)new Int32Converter().ConvertFromString(val);
		}
		else if (type == typeof(float))
		{
			return (T)new SingleConverter().ConvertFromString(val);
		}
		else if (type == typeof(string))
		{
			return (T)new StringConverter().ConvertFromString(val);
		}
		else if (type == typeof(bool))
		{
			return (T)new BooleanConverter().ConvertFromString(val);
		}
		else
		{
			// Types other than int, float, string and bool return the default value without
			// reading the stored string.
			return default(T);
		}
	}

	///	Returns array data corresponding to the key passed
	public string[] GetArrayData(BelbevioPlayData.Key key)
	{
		string data = playData.data[(int)key];
		if (data != null)
		{
			// An empty stored string splits into one empty element, not an empty array.
			return data.Split(SEPARATOR);
		}
		return null;
	}
}
