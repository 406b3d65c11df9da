/*
 * Button behaviour driven by pointer events: pressing enlarges it slightly, releasing restores the
 * scale, and a click plays the sound a subclass chose, if any, before calling the listener given
 * to Initialize.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class McButton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler {

	private System.Action onClickAction;
	
	protected string clickSound;

	/// <summary>
	/// Replaces any earlier listener; only one action is kept.
	/// </summary>
	public void Initialize(System.Action onClickListener) {
		onClickAction = onClickListener;
	}

	public void OnPointerClick(PointerEventData eventData) {
		if (clickSound != null) {
			AudioManager.Play(clickSound);
		}
		if (onClickAction != null) onClickAction.Invoke();
	}

	public void OnPointerDown(PointerEventData eventData) {
		// Grows x and y by 5 percent while held; OnPointerUp sets them back to 1.0.
		transform.localScale = new Vector3(1.05f, 1.05f, 1.0f);
	}
	
	public void OnPointerUp(PointerEventData eventData) {
		transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}

	public void SetImage(Sprite sprite) {
		Image image = this.GetComponent<Image>();
		image.sprite = sprite;
	}

	public void RemoveOnClickListener() {
		onClickAction = null;
	}

	private void OnDestroy() {
		this.GetComponent<Image>().sprite = null;
		if (onClickAction != null) onClickAction = null;
		Debug.Log("DESTROY_BUTTON");
	}
}
