/*
 * Maps the sound ID in code[1] to an asset name through preset data, then loads and plays it as
 * background music. Without an argument it does nothing.
 */
using UnityEngine;

class BelbevioPlayBgm : BelbevioCommand {

	public BelbevioPlayBgm(BelbevioEngine engine){
		Initialize(engine,true);
	}

	public override void Entry(string[] code){
		if(code.Length > 1){
			string bgm = code[1];
			string assetName = engine.presetData.GetSoundName(bgm);
			AudioManager.Load(assetName,AudioManager.AudioType.Bgm,true);
			AudioManager.Play(assetName,0);
			
			Debug.Log("**BGM_PLAY " + assetName);
		}
	}
}
