/*
 * Scenario scene: creates a BelbevioEngine on start, updates it every frame through its single
 * state and destroys it on exit.
 */
using UnityEngine;

public class SceneScenario : SceneBase {

	private BelbevioEngine belbevioEngine;
	
	public SceneScenario() {
	}

	protected override void Initialize() {
		//	ゲームはここから
		belbevioEngine = new BelbevioEngine(false);
		SetState(StateExecEngine);
	}

	protected override void Destroy() {
		belbevioEngine.Destroy();
		belbevioEngine = null;
		Debug.Log("DESTROY_SCENE_SCENARIO");
	}

	private void StateExecEngine(bool first) {
		belbevioEngine.Update();
	}
}
