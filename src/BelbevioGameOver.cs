/*
 * Loads the title scene as soon as the command is entered; any arguments are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

class BelbevioGameOver : BelbevioCommand {

	public BelbevioGameOver(BelbevioEngine engine){
		Initialize(engine,false);
	}

	public override void Entry(string[] code){
		SceneManager.LoadScene("SceneTitle");
	}
}
