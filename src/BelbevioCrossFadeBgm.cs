/*
 * Cross-fades background music. code[1] and code[2] are preset ids that are mapped to sound names,
 * both tracks are loaded, and both are handed to AudioManager.BgmCrossFade.
 */
using UnityEngine;

class BelbevioCrossFadeBgm : BelbevioCommand
{
	public BelbevioCrossFadeBgm( BelbevioEngine engine) {
		Initialize( engine, true);
	}

	public override void Entry( string[] code)
	{
		string nameBefore = engine.presetData.GetSoundName( code[1]);
		string nameAfter = engine.presetData.GetSoundName( code[2]);

		AudioManager.Load( nameBefore, AudioManager.AudioType.Bgm, true);
		AudioManager.Load( nameAfter, AudioManager.AudioType.Bgm, true);

		// クロスフェード時間
		float fadeTime = BelbevioConfig.DEFAULT_FADE_TIME;

		// An optional code[3] overrides DEFAULT_FADE_TIME. It is parsed with the invariant
		// culture, so "1.5" reads the same on any locale.
		if( code.Length > 3 ) {
			fadeTime = float.Parse( code[3], System.Globalization.CultureInfo.InvariantCulture);
		}

		// The second script argument is passed first here and the first argument second.
		AudioManager.BgmCrossFade( nameAfter, nameBefore, fadeTime);

		Debug.Log( "**BGM_CROSS_FADE " + nameBefore + ", " + nameAfter);
	}
}
