/*
 * Plays a short map animation: a character sprite walks across while eight captions pop in, then
 * AnimEnd is raised for SceneMap to poll. Initialize must run first, since it builds the state and
 * sequence managers and hides the window. PlayAnim then shows the window, loads the sprites and
 * enters StateCharaAnim, which Update drives every frame together with the sequence manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class McAnimWindowController : MonoBehaviour {

	public bool AnimEnd { get ; private set; }

	private StateManager stateManager;

	private SequenceManager sequenceManager;

	private Image chara;
	private Sprite[] sprite;
	private GameObject[] telop;

	private float timer;
	private int frameCnt;
	private float moveTimer;

	public void Initialize() {
		gameObject.SetActive(false);
		stateManager = new StateManager();
		stateManager.Goto(StateBlank);

		sequenceManager = new SequenceManager();

		telop = new GameObject[8];

		for (int i = 0; i < telop.Length; i++) {
			// Expects children Telop_0 to Telop_7; each starts at zero scale and hidden so the
			// later tween can grow it into view.
			telop[i] = transform.FindChild("Telop_"+i).gameObject;
			telop[i].transform.localScale = Vector3.zero;
			telop[i].SetActive(false);
		}
	}
	
	public void PlayAnim() {
		gameObject.SetActive(true);
		chara = transform.FindChild("Chara").GetComponent<Image>();
		sprite = Resources.LoadAll<Sprite>("Images/map/sd_chara");
		stateManager.Goto(StateCharaAnim);
	}

	private void Update() {
		sequenceManager.Update();
		stateManager.Update();
	}

	private void OnDestroy() {
		stateManager = null;
		sequenceManager = null;
		if (chara != null) {
			chara.sprite = null;
			chara = null;
		}
		if (sprite != null) {
			for (int i = 0; i < sprite.Length; i++) {
				sprite[i] = null;
			}
			sprite = null;
		}
		for (int i = 0; i < telop.Length; i++) {
			telop[i] = null;
		}
		telop = null;

		Debug.Log("DESTROY_ANIMATION_WINDOW");
	}

	private void StateCharaAnim(bool first) {
		if (first) {
			chara.sprite = sprite[0];

			sequenceManager.Add(1.0f, delegate () {
				for (int i = 0; i < telop.Length; i++) {
					telop [i].SetActive (true);
					// Each caption starts 0.1 s after the previous one, so Telop_3 starts at 0.3
					// s, then hops up 60 and comes back down 0.3 s after its start.
					iTween.ScaleTo (telop [i], iTween.Hash ("scale", Vector3.one, "time", 0.2f, "delay", (0.1f * i)));
					iTween.MoveAdd (telop [i], iTween.Hash ("y", 60.0f, "time", 0.2f, "delay", (0.1f * i), "easetype", iTween.EaseType.easeOutSine, "islocal", true));
					iTween.MoveAdd (telop [i], iTween.Hash ("y", -60.0f, "time", 0.2f, "delay", (0.1f * i + 0.3f), "easetype", iTween.EaseType.easeInOutSine, "islocal", true));
				}
			});

			sequenceManager.Add(2.5f, delegate() {
				AnimEnd = true;
			});
		}

		moveTimer += Time.deltaTime;
		Vector3 pos = chara.transform.localPosition;
		// Maps elapsed time onto x from -360 to 360 over four seconds; at 2 s, x = -360 + 720 * 2
		// / 4 = 0.
		pos.x = -360 + ((360 + 360)) * moveTimer / 4;
		chara.transform.localPosition = pos;

		timer += Time.deltaTime;
		if (timer > 0.15f) {
			timer = 0f;
			frameCnt++;
			// Cycles frames 0 to 7 every 0.15 s, so the sd_chara sheet needs at least eight
			// sprites.
			if (frameCnt > 7) {
				frameCnt = 0;
			}
			chara.sprite = sprite[frameCnt];
		}
	}

	private void StateBlank(bool first) {
	}
}
