/*
 * Builds a name-keyed registry of the UI objects a scene uses. The constructor creates
 * IMAGE_LAYER_MAX full-screen Image layers under BgCanvas and looks up the other objects by name,
 * storing each under a key such as "MessageText_0" or "NameText". GetObject reads the same key
 * scheme, Clear resets text, sprites and visibility, and Destroy drops the registry. The
 * constructor must run while the named objects are active in the scene, because GameObject.Find
 * only returns active objects.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// Manage existing objects
class BelbevioObjectManager
{
	public enum ObjectName
	{
		ImageLayer,
		FadeLayer,
		NameText,
		MessageText,
		MessageWindow,
		CursorImage,
		SelectButton,
		SkipModeImage,
		ExitButton,
		EmotionBalloon,
		BgCanvas,
		ModelObject,
	}

	/// <summary>
	/// Keys are the ObjectName text, with "_" and the index appended for indexed objects; each key
	/// is added once, and adding a repeated key would throw.
	/// </summary>
	Dictionary<string, GameObject> gameObjectList;

	public BelbevioObjectManager()
	{
		gameObjectList = new Dictionary<string, GameObject>();

		GameObject canvas = GameObject.Find(ObjectName.BgCanvas.ToString());
		RectTransform canvasRect = canvas.GetComponent<RectTransform>();

		//Create Image Layer
		for (int i = 0; i < BelbevioConfig.IMAGE_LAYER_MAX; i++)
		{
			var name = ObjectName.ImageLayer.ToString() + "_" + i;
			var imageLayer = new GameObject(name).AddComponent<Image>();
			imageLayer.transform.SetParent(canvas.transform);
			imageLayer.transform.localScale = Vector3.one;
			imageLayer.transform.localRotation = Quaternion.Euler(Vector3.zero);
			imageLayer.rectTransform.sizeDelta = new Vector2(BelbevioConfig.SCREEN_WIDTH, BelbevioConfig.SCREEN_HEIGHT);
			imageLayer.rectTransform.anchoredPosition = Vector3.zero;
			imageLayer.transform.localPosition = Vector3.zero;
			imageLayer.color = new Color(1, 1, 1, 1);
			// With its name emptied, the layer can be reached only through this dictionary, not
			// through GameObject.Find.
			imageLayer.name = string.Empty;

			gameObjectList.Add(name, imageLayer.gameObject);
		}
		// Several objects below start hidden, so later code has to reach them through GetObject,
		// since Find cannot return inactive objects.
		InsertObject(ObjectName.NameText).GetComponent<Text>().text = string.Empty;
		for (int i = 0; i < BelbevioConfig.MESSAGE_LINE_MAX; i++)
		{
			InsertObject(ObjectName.MessageText, i).GetComponent<Text>().text = string.Empty;
		}
		InsertObject(ObjectName.MessageWindow);
		InsertObject(ObjectName.CursorImage).SetActive(false);
		for (int i = 0; i < BelbevioConfig.SELECT_BUTTON_MAX; i++)
		{
			InsertObject(ObjectName.SelectButton, i).SetActive(false);
		}
		InsertObject(ObjectName.FadeLayer);
		InsertObject(ObjectName.SkipModeImage).SetActive(false);
		InsertObject(ObjectName.ExitButton);
		InsertObject(ObjectName.EmotionBalloon);
		InsertObject(ObjectName.ModelObject);
	}

	///	Get reference to existing object
	public GameObject GetObject(ObjectName name, int index = -1)
	{
		string key = name.ToString();
		// An index of -1 or below keeps the bare name; SelectButton with index 2 gives
		// "SelectButton_2". Unregistered keys return null.
		if (index > -1)
		{
			key += "_" + index;
		}

		if (gameObjectList.ContainsKey(key))
		{
			return gameObjectList[key];
		}

		return null;
	}

	///	Add new object to the list
	GameObject InsertObject(ObjectName name, int index = -1)
	{
		string key = name.ToString();
		if (index > -1)
		{
			key += "_" + index;
		}

		// Find returns null when no active object has this name.
		GameObject gObject = GameObject.Find(key);

		gameObjectList.Add(key, gObject);
		Debug.Log("INSERT_OBJECT " + key);

		return gObject;
	}

	///	Clear existing objects
	public void Clear()
	{
		for (int i = 0; i < BelbevioConfig.IMAGE_LAYER_MAX; i++)
		{
			// Unloads any assigned sprite asset before dropping the reference, then hides the
			// layer.
			Image image = GetObject(ObjectName.ImageLayer, i).GetComponent<Image>();
			if(image.sprite != null) Resources.UnloadAsset(image.sprite);
			image.sprite = null;
			image.name = string.Empty;
			image.gameObject.SetActive(false);
		}
		GetObject(ObjectName.NameText).GetComponent<Text>().text = string.Empty;
		for (int i = 0; i < BelbevioConfig.MESSAGE_LINE_MAX; i++)
		{
			GetObject(ObjectName.MessageText, i).GetComponent<Text>().text = string.Empty;
		}
		GetObject(ObjectName.MessageWindow).SetActive(false);
		GetObject(ObjectName.CursorImage).SetActive(false);
		for (int i = 0; i < BelbevioConfig.SELECT_BUTTON_MAX; i++)
		{
			GetObject(ObjectName.SelectButton, i).SetActive(false);
		}
		GetObject(ObjectName.FadeLayer).SetActive(false);
		Debug.Log("CLEAR_BELBEVIO_OBJECT");
	}

	///	Destroy existing objects
	public void Destroy()
	{
		// Only the references are dropped; the GameObjects stay in the scene.
		gameObjectList.Clear();
		gameObjectList = null;
		Debug.Log("DESTROY_BELBEVIO_OBJECT");
	}
}
