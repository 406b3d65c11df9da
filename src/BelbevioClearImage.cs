using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wes画像Layerクリア.
/// </summary>
class BelbevioClearImage : BelbevioCommand
{
	public BelbevioClearImage( BelbevioEngine engine) {
		Initialize( engine, true);
	}

	public override void Entry( string[] code)
	{
		// 画像Layerのクリア
		for( int i = 0; i < BelbevioConfig.IMAGE_LAYER_MAX; i++ ) {
			// Every image layer up to BelbevioConfig.IMAGE_LAYER_MAX is emptied, named empty and
			// hidden.
			GameObject belbevioImageLayer = engine.GetGameObject( BelbevioObjectManager.ObjectName.ImageLayer, i);

			// Image取得
			Image image = belbevioImageLayer.GetComponent<Image>();

			// スプライト解放
			image.sprite = null;

			// オブジェクト名変更
			image.name = string.Empty;

			// 非アクティブに変更
			image.gameObject.SetActive( false);
		}
	}
}
