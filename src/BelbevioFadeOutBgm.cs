/*
 * Fades out background music. It maps the code[1] preset id to a sound name, loads that track,
 * then hands it to AudioManager.BgmFadeOut with the fade time from code[2] or DEFAULT_FADE_TIME.
 */
using UnityEngine;

class BelbevioFadeOutBgm : BelbevioCommand
{
	public BelbevioFadeOutBgm( BelbevioEngine engine) {
		Initialize( engine, true);
	}

	public override void Entry( string[] code)
	{
		string name = engine.presetData.GetSoundName( code[1]);

		AudioManager.Load( name, AudioManager.AudioType.Bgm, true);

		// フェードタイム
		float fadeTime = BelbevioConfig.DEFAULT_FADE_TIME;
		if( code.Length > 2 ) {
			fadeTime = float.Parse( code[2], System.Globalization.CultureInfo.InvariantCulture);
		}

		// BGMフェードアウト再生
		AudioManager.BgmFadeOut( name, fadeTime);

		Debug.Log( "**BGM_FADE_OUT " + name);
	}
}
