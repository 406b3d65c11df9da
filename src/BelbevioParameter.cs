/*
 * Loads parameter names from the "@param" text asset, one per non-empty line, and keeps an int
 * array of PARAMETER_LENGTH values addressed by those names. GetValue and SetValue accept only
 * listed names: a "$" name maps to its line position, and any other listed name is parsed as the
 * index itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// Manage game parameters
class BelbevioParameter
{
	int[] parameterArray;
	List<string> parameterName;			//Parameter Array

	///	Constructor
	public BelbevioParameter(BelbevioEngine engine)
	{
		parameterArray = new int[BelbevioConfig.PARAMETER_LENGTH];
		parameterName = new List<string>();

		TextAsset parameterFile = (TextAsset)engine.assetBundle.LoadAsset(BelbevioConfig.SCRIPT_FILE_DIR + "@param", BelbevioConfig.PARAMETER_FILE_PATH);
		StringReader sr = new StringReader(parameterFile.text);
		Resources.UnloadAsset(parameterFile);
		while (sr.Peek() > -1)
		{
			string line = sr.ReadLine().Replace("\r", string.Empty);
			if (line.Length > 0)
			{
				parameterName.Add(line);
				// IndexOf finds the first match, so a duplicated name logs its first position.
				Debug.Log("PARAM_" + parameterName.IndexOf(line) + " " + line);
			}
		}
	}

	///	Returns the parameter value
	public int GetValue(string name)
	{
		if (parameterName.Contains(name))
		{
			int index = IndexOf(name);
			return parameterArray[index];
		}
		// Unknown names read as 0, and SetValue ignores them.
		return 0;
	}

	///	Set the parameter value
	public void SetValue(string name, int value)
	{
		if (parameterName.Contains(name))
		{
			int index = IndexOf(name);
			parameterArray[index] = value;
		}
	}

	///	Returns the subscript corresponding to the key you passed
	int IndexOf(string name)
	{
		if (CheckVariable(name))
		{
			return parameterName.IndexOf(name);
		}
		else
		{
			return int.Parse(name);
		}
	}

	///	if value has "$", return true
	public bool CheckVariable(string value)
	{
		if (value.StartsWith("$"))
		{
			return true;
		}
		return false;
	}

	///	Array Get
	public int[] ToArray()
	{
		// Returns the live array, so writes by the caller change the stored values.
		return parameterArray;
	}

	///	Destroy
	public void Destroy()
	{
		parameterArray = null;
		parameterName.Clear();
		parameterName = null;
		Debug.Log("DESTROY_BELBEVIO_PARAMETER");
	}
}
