using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wes画面フェードインクラス.
/// </summary>
class BelbevioFadeInScreen : BelbevioCommand
{
	Image targetLayer;

	float fadeTime;

	/// <summary>
	/// コンストラクタ 
	/// </summary>
	/// <param name="engine"></param>
	public BelbevioFadeInScreen( BelbevioEngine engine) {
		Initialize( engine, false);

		// イメージLayer取得
		targetLayer = engine.GetGameObject( BelbevioObjectManager.ObjectName.FadeLayer, -1).GetComponent<Image>();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="code"></param>
	/// <returns></returns>
	public override void Entry( string[] code)
	{
		// アクティブ化
		targetLayer.gameObject.SetActive( true);

		// アルファ値初期化
		SetImageAlpha( 1.0f);

		// フェードタイム取得
		if( code.Length > 1 ) {
			fadeTime = float.Parse( code[1], System.Globalization.CultureInfo.InvariantCulture);
		} else {
			fadeTime = BelbevioConfig.DEFAULT_FADE_TIME;
		}

		Debug.Log( targetLayer.color.ToString());

		Debug.Log( "**FADE_IN " + fadeTime);
	}

	/// <summary>
	/// 解放
	/// </summary>
	public override void Destroy()
	{
		targetLayer = null;

		Debug.Log( "DESTROY_BELBEVIO_FADE_IN_SCREEN");
	}

	/// <summary>
	/// 完了監視
	/// </summary>
	/// <returns></returns>
	public override ResponseType Update()
	{
		float alpha = targetLayer.color.a;

		// A mouse release removes the cover at once.
		if( Input.GetMouseButtonUp( 0) ) {
			// 強制終了
			alpha = 0.0f;
		} else {
			// アルファ値を計算
			alpha -= Mathf.Lerp( 0.0f, 1.0f, Time.deltaTime / fadeTime);
			alpha = Mathf.Max( alpha, 0.0f);
		}
		SetImageAlpha( alpha);

		if( alpha <= 0.0f ) {
			// 非アクティブ化
			targetLayer.gameObject.SetActive( false);
			
			// 完了
			return ResponseType.Complete;
		} else {
			// 実行中
			return ResponseType.Execute;
		}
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
