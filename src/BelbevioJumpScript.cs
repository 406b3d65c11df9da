using UnityEngine;

/// <summary>
/// Jumps to the line of the label given as the first argument; code[1] is required.
/// </summary>
class BelbevioJumpScript : BelbevioCommand {
	
	public BelbevioJumpScript(BelbevioEngine engine){
		Initialize(engine,true);
	}

	public override void Entry(string[] code){
		string label = code[1];
		engine.JumpScript(label);
		Debug.Log("**JUMP " + label);
	}
}
