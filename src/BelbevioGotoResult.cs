/*
 * Clears audio, then changes scene by code[1]. "SKIP" goes to the map without saving, "CLEAR"
 * saves user data and goes to the title, and no argument saves and goes to the map.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

class BelbevioGotoResult : BelbevioCommand {

	public BelbevioGotoResult(BelbevioEngine engine){
		Initialize(engine,false);
	}

	public override void Entry(string[] code){
		AudioManager.Clear();
		McUserDataManager userDataManager = new McUserDataManager();

		if (code.Length > 1) {
			// Any other value matches no case, so nothing is saved or loaded.
			switch (code [1]) {
			case "SKIP":
				SceneManager.LoadScene ("SceneMap");
				break;
			case "CLEAR":
				userDataManager.Save ();
				SceneManager.LoadScene("SceneTitle");
				break;
			}
		} else {
			userDataManager.Save ();
			SceneManager.LoadScene("SceneMap");
		}
	}
}
