/*
 * Fades one image layer from opaque to transparent and then empties it. Entry selects the layer by
 * the integer in code[1], activates it and sets its alpha to 1. Update lowers the alpha each
 * frame, reporting Execute until it reaches 0 and Complete from then on.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wes画像フェードアウトクラス.
/// </summary>
class BelbevioFadeOutImage : BelbevioCommand
{
	Image targetLayer;

	float fadeTime;

	public BelbevioFadeOutImage( BelbevioEngine engine) {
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
		targetLayer = engine.GetGameObject( BelbevioObjectManager.ObjectName.ImageLayer, layer).GetComponent<Image>();

		// アクティブ化
		targetLayer.gameObject.SetActive( true);

		// アルファ値初期化
		SetImageAlpha( 1.0f);

		// フェードタイム取得
		if( code.Length > 2 ) {
			fadeTime = float.Parse( code[2], System.Globalization.CultureInfo.InvariantCulture);
		} else {
			fadeTime = BelbevioConfig.DEFAULT_FADE_TIME;
		}

		Debug.Log( targetLayer.color.ToString());

		Debug.Log( "**IMAGE_FADE_OUT " + fadeTime);
	}

	/// <summary>
	/// 完了監視
	/// </summary>
	/// <returns></returns>
	public override ResponseType Update()
	{
		float alpha = targetLayer.color.a;
		// Releasing the left mouse button jumps straight to 0. Otherwise alpha falls by deltaTime
		// / fadeTime per frame, floored at 0, so fadeTime 0.5 with 0.02 s frames takes 25 frames.
		if( Input.GetMouseButtonUp( 0) ) {
			// 強制終了
			alpha = 0.0f;
		} else {
			// アルファ値を計算
			alpha -= Mathf.Lerp( 0.0f, 1.0f, Time.deltaTime / fadeTime);
			alpha = Mathf.Max( alpha, 0.0f);
		}
		SetImageAlpha( alpha);

		// Only a layer holding a sprite is cleared, renamed to empty and deactivated. A layer
		// without a sprite stays active at alpha 0.
		if( alpha <= 0.0f ) {
			// イメージ解放
			if( targetLayer.sprite != null ) {
				// スプライト解放
				targetLayer.sprite = null;

				// オブジェクト名変更
				targetLayer.name = string.Empty;

				// 非アクティブ化
				targetLayer.gameObject.SetActive( false);
			}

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
		targetLayer = null;

		Debug.Log( "DESTROY_BELBEVIO_FADE_OUT_IMAGE");
	}

	/// <summary>
	/// イメージアルファ値を設定する
	/// </summary>
	/// <param name="alpha"></param>
	void SetImageAlpha( float alpha)
	{
		Color color = targetLayer.color;
		color.a = alpha;
		targetLayer.color = color;
	}
}
