/*
 * Button variant whose clicks play the OK sound effect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class McButtonOk : McButton {
	
	private void Awake() {
		clickSound = McAudioResources.SeOk;
	}
}
