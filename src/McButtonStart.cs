/*
 * Plays the start sound; SetDisable swaps the sprite and switches to the cancel sound instead.
 */
using UnityEngine;

public class McButtonStart : McButton {
	
	private void Awake() {
		clickSound = McAudioResources.SeStart;
	}

	public void SetDisable(Sprite sprite) {
		SetImage(sprite);
		clickSound = McAudioResources.SeCancel;
	}

}
