/*
 * Fades in the model shown under the engine's model object, which the constructor fetches once.
 * Entry takes the BelbevioModelBase on that object's first child, sets its material to transparent
 * white and reads the fade time. Update then raises the material alpha each frame until it reaches
 * 1.
 */
using UnityEngine;

/// <summary>
/// モデルのフェードインクラス.
/// </summary>
class BelbevioFadeInModel : BelbevioCommand
{
	GameObject modelObject;
	BelbevioModelBase model;
	Material material;

	float fadeTime;

	public BelbevioFadeInModel( BelbevioEngine engine) {
		Initialize( engine, false);

		modelObject = engine.GetGameObject( BelbevioObjectManager.ObjectName.ModelObject, -1);
	}

	public override void Entry (string[] code)
	{
		// 対象モデル取得
		model = modelObject.transform.GetChild( 0).GetComponent<BelbevioModelBase>();

		// Without a BelbevioModelBase the material stays unset, and Update completes at once.
		if( model != null ) {
			// マテリアル取得
			material = model.GetMaterial();

			// アルファ値を初期化
			material.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f);

			// フェード時間取得
			fadeTime = BelbevioConfig.DEFAULT_FADE_TIME;
			if( code.Length > 1 ) {
				fadeTime = float.Parse( code[1], System.Globalization.CultureInfo.InvariantCulture);
			}

			Debug.Log( "**MODEL_FADE_IN " + fadeTime);
		}
	}

	/// <summary>
	/// 削除
	/// </summary>
	public override void Destroy()
	{
		modelObject = null;
		model = null;
		material = null;

		Debug.Log( "DDESTROY_BELBEVIO_FADE_IN_MODEL");
	}

	public override ResponseType Update()
	{
		// A null material means there is nothing to fade: either no model was found, or an earlier
		// fade already finished and cleared it.
		if( material == null ) return ResponseType.Complete;
		Color color = material.color;

		if( Input.GetMouseButtonUp( 0) ) {
			// 強制終了
			color.a = 1.0f;
		} else {
			// アルファ値を計算
			color.a += Mathf.Lerp( 0.0f, 1.0f, Time.deltaTime / fadeTime);
			color.a = Mathf.Min( color.a, 1.0f);
		}

		material.color = color;

		if( color.a >= 1.0f ) {
			// 完了
			model = null;
			// Clearing these references makes later Update calls return Complete at once until the
			// next Entry.
			material = null;

			return ResponseType.Complete;
		} else {
			// 実行中
			return ResponseType.Execute;
		}
	}
}
