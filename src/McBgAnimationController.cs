/*
 * Scrolls the background diagonally right and down by BgScrollSpeed each frame, wrapping by one
 * 256-unit pattern so the tiled pattern appears endless.
 */
using UnityEngine;

public class McBgAnimationController : MonoBehaviour {
    private float patternWidth = 256.0f;
    private float patternHeight = 256.0f;

	void Start () {
        
	}
	
	void Update () {
		Vector3 pos = transform.localPosition;
		pos.x += McConfig.BgScrollSpeed;
		if ( pos.x > patternWidth / 2 ) pos.x -= patternWidth;
		pos.y -= McConfig.BgScrollSpeed;
		if ( pos.y < -patternHeight / 2 ) pos.y += patternHeight;
		transform.localPosition = pos;
	}
}
