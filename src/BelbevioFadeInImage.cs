/*
 * Fades one image layer from transparent to opaque over several frames. Entry picks the layer by
 * index, activates it and sets its alpha to 0. Update then raises the alpha each frame and reports
 * Execute until it reaches 1, at which point it reports Complete.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wes画像フェードインクラス.
/// </summary>
class BelbevioFadeInImage : BelbevioCommand
{
	Image targetLayer;

	float fadeTime;

	public BelbevioFadeInImage( BelbevioEngine engine) {
		Initialize( engine, false);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="code"></param>
	/// <returns></returns>
	public override void Entry( string[] code)
	{
		// 対象レイヤー取得
		int layer = int.Parse( code[1]);
		// code[1] must parse as an integer layer index, or int.Parse throws.
		targetLayer = engine.GetGameObject( BelbevioObjectManager.ObjectName.ImageLayer, layer).GetComponent<Image>();

		// アクティブ化
		targetLayer.gameObject.SetActive( true);

		// アルファ値初期化
		SetImageAlpha( 0.0f);

		// フェードタイム取得
		if( code.Length > 2 ) {
			fadeTime = float.Parse( code[2], System.Globalization.CultureInfo.InvariantCulture);
		} else {
			fadeTime = BelbevioConfig.DEFAULT_FADE_TIME;
		}

		Debug.Log( targetLayer.color.ToString());

		Debug.Log( "**IMAGE_FADE_IN " + fadeTime);
	}

	/// <summary>
	/// 完了監視
	/// </summary>
	/// <returns></returns>
	public override ResponseType Update()
	{
		float alpha = targetLayer.color.a;
		// Releasing the left mouse button skips straight to full opacity. Otherwise Lerp clamps
		// its t, so each frame adds deltaTime / fadeTime, capped at 1. With fadeTime 2 and 0.016 s
		// frames, alpha rises by 0.008 per frame and takes about 125 frames.
		if( Input.GetMouseButtonUp( 0) ) {
			// 強制終了
			alpha = 1.0f;
		} else {
			// アルファ値を計算
			alpha += Mathf.Lerp( 0.0f, 1.0f, Time.deltaTime / fadeTime);
			alpha = Mathf.Min( alpha, 1.0f);
		}
		SetImageAlpha( alpha);

		if( alpha >= 1.0f ) {
			// 完了
			return ResponseType.Complete;
		} else {
			// 実行中
			return ResponseType.Execute;
		}
	}

	/// <summary>
	/// 解放
	/// </summary>
	public override void Destroy()
	{
		// 変数解放
		targetLayer = null;

		Debug.Log( "DESTROY_BELBEVIO_FADE_IN_IMAGE");
	}

	/// <summary>
	/// イメージアルファ値を設定する
	/// </summary>
	/// <param name="alpha"></param>
	void SetImageAlpha( float alpha)
	{
		Color fadeColor = targetLayer.color;
		fadeColor.a = alpha;
		targetLayer.color = fadeColor;
	}
}
