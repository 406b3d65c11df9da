/*
 * Holds play state as one string per Key, and this public array is what JsonUtility saves.
 */
using UnityEngine;

/// BelbevioPlayData Manager Class
class BelbevioPlayData
{
	public enum Key
	{
		Date,
		AppVer,
		EngineVer,
		ScriptLineNum,
		CurrentCommand,
		SceneID,
		MessageText,
		NameText,
		WindowVisible,
		LayerImage,
		LayerAlpha,
		LayerPosition,
		FadeColor,
		Bgm,
		ContinueFlag,
		ClearCount,
		Parameters,
		Dummy,
	}

	public string[] data;

	public BelbevioPlayData()
	{
		// Dummy marks the end, so there are 17 slots, from Date at 0 to Parameters at 16.
		int length = (int)Key.Dummy;
		data = new string[length];

		Debug.Log("CREATE_PLAY_DATA");
	}
}
