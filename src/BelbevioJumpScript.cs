using UnityEngine;

/// <summary>
/// Switches the engine to the script whose id is the first argument; code[1] is required.
/// </summary>
class BelbevioJumpScript : BelbevioCommand {
	
	public BelbevioJumpScript(BelbevioEngine engine){
		Initialize(engine,true);
	}

	public override void Entry(string[] code){
		string scriptId = code[1];
		engine.JumpScript(scriptId);
		Debug.Log("**JUMP " + scriptId);
	}
}
