/*
 * Serializable holder for album open flags, which start as an empty list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
class BelbevioSerializeAlbumData
{
	[SerializeField]
	public List<bool> albumFlgList;		//Album Open/Close Flag Array

	//	Constructor
	public BelbevioSerializeAlbumData()
	{
		albumFlgList = new List<bool>();
		Debug.Log("CREATE_ALBUM_DATA");
	}
}
