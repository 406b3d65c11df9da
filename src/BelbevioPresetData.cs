using UnityEngine;
using System.Collections.Generic;

/// Preset Data Array
class BelbevioPresetData
{
	Dictionary<string, int> labelList;
	Dictionary<string, string> imageList;
	Dictionary<string, string> soundList;
	Dictionary<string, string> modelList;

	///	Constructor
	public BelbevioPresetData()
	{
		imageList = new Dictionary<string, string>();
		labelList = new Dictionary<string, int>();
		soundList = new Dictionary<string, string>();
		modelList = new Dictionary<string, string>();
	}

	///	Empty all the arrays
	public void Clear()
	{
		imageList.Clear();
		labelList.Clear();
		soundList.Clear();
		modelList.Clear();
	}

	///	Store the data you received in an array
	public void SetData(string[] scriptData)
	{
		// Labels record the index in scriptData, so the script array passed here must be the one
		// later jumped through by line number.
		for (int i = 0; i < scriptData.Length; i++)
		{
			string line = scriptData[i];
			if (line.StartsWith("#"))
			{
				// Tokens are split on single spaces, so double spaces produce empty tokens and
				// shift the arguments.
				string[] tokens = line.Split(' ');
				switch (tokens[0])
				{
					case BelbevioCommandList.SET_LABEL:
						// Dictionary.Add throws on a repeated label or ID, so each must appear
						// once per script; call Clear before loading another.
						labelList.Add(tokens[1], i);
						Debug.Log("**LABEL " + tokens[1] + " " + i);
						break;
					case BelbevioCommandList.LOAD_IMAGE:
						imageList.Add(tokens[1], tokens[2]);
						Debug.Log("**IMG_LOAD " + tokens[1] + " " + tokens[2]);
						break;
					case BelbevioCommandList.LOAD_SOUND:
						// Only the part before the first dot is kept, e.g. "bgm01.ogg" is stored
						// as "bgm01", which suits Resources.Load.
						soundList.Add(tokens[1], tokens[2].Split('.')[0]);
						Debug.Log("**SND_LOAD " + tokens[1] + " " + tokens[2]);
						break;
					case BelbevioCommandList.LOAD_MODEL:
						modelList.Add(tokens[1], tokens[2]);
						Debug.Log("**MODEL_LOAD " + tokens[1] + " " + tokens[2]);
						break;
				}
			}
		}
	}

	///	Return the read image file information corresponding to the ID passed
	public Sprite GetSprite(string id)
	{
		if (imageList.ContainsKey(id))
		{
			// Each call loads the sprite again; BelbevioObjectManager.Clear unloads the sprites held by
			// image layers.
			return Resources.Load<Sprite>(BelbevioConfig.IMAGE_FILE_DIR + imageList[id]);
		}
		return null;
	}

	///	Return the image file name corresponding to the ID passed
	public string GetImageName(string id)
	{
		if (imageList.ContainsKey(id))
		{
			return imageList[id];
		}
		return null;
	}

	///	Returns the line number corresponding to the label
	public int GetLabelNum(string label)
	{
		if (labelList.ContainsKey(label))
		{
			return labelList[label];
		}
		// An unknown label returns 0, which is the same as a label on the first line.
		return 0;
	}

	///	Returns the file name corresponding to the ID that was passed
	public string GetSoundName(string id)
	{
		if (soundList.ContainsKey(id))
		{
			return soundList[id];
		}
		return null;
	}

	///	Returns the file name corresponding to the ID that was passing
	public string GetModelName(string id)
	{
		if (modelList.ContainsKey(id))
		{
			return modelList[id];
		}
		return null;
	}

	///	Destroy
	public void Destroy()
	{
		labelList.Clear();
		labelList = null;
		imageList.Clear();
		imageList = null;
		soundList.Clear();
		soundList = null;
		modelList.Clear();
		modelList = null;
		Debug.Log("DESTROY_BELBEVIO_PRESET_DATA");
	}
}
