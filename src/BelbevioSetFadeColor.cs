/*
 * Sets the fade layer's RGB colour and keeps it in play data. The constructor hides the layer and
 * restores a saved array of per-channel strings, or prepares four "0.0" slots. Entry applies a
 * named colour or six-digit hex code from code[1], black by default, and leaves alpha alone.
 * SetGameData writes the layer's four channels back.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

class BelbevioSetFadeColor : BelbevioCommand {

	private Image fadeLayer;
	private string[] colorData;

	public BelbevioSetFadeColor(BelbevioEngine engine){
		Initialize(engine,true);
		
		fadeLayer = engine.GetGameObject(BelbevioObjectManager.ObjectName.FadeLayer,-1).GetComponent<Image>();
		
		fadeLayer.gameObject.SetActive(false);
		// Fadeの色を取得
		colorData = engine.playData.GetArrayData(BelbevioPlayData.Key.FadeColor);
		
		if(colorData == null){
			// Four slots match Color's r, g, b, a indices 0 to 3. SetGameData overwrites them, so
			// these zeros are never applied to the layer.
			colorData = Enumerable.Repeat("0.0",4).ToArray();
		}else{
			Color color = fadeLayer.color;
			for (int i = 0; i < colorData.Length; i++) {
				// fadeLayerの色値を設定
				// 数字をfloat型に変換（小数点を含めた数字）
				color[i] = float.Parse(colorData[i]);
			}
			fadeLayer.color = color;
		}
	}

    // 色のカラーコードとか名前の確認
	public override void Entry(string[] code){
		string colorCode = "000000";
		if(code.Length > 1){
			
			colorCode = code[1];
			
			// Names not listed fall through and are read as hex; "FF8000" gives r 1, g about 0.5,
			// b 0.
			switch(colorCode){
				case "BLACK":
					colorCode = "000000";
					break;
				case "WHITE":
					colorCode = "FFFFFF";
					break;
				case "RED":
					colorCode = "FF0000";
					break;
				case "GREEN":
					colorCode = "00FF00";
					break;
				case "BLUE":
					colorCode = "0000FF";
					break;
			}
		}
		
		SetColorCode(fadeLayer, colorCode);
		
	}

	public override void Destroy(){
		fadeLayer = null;
		colorData = null;
		Debug.Log("DESTROY_BELBEVIO_SET_FADE_COLOR");
	}

	public override void SetGameData(){
		
		Color color = fadeLayer.color;
		for (int i = 0; i < colorData.Length; i++) {
			colorData[i] = color[i].ToString();
		}
		engine.playData.SetArrayData(BelbevioPlayData.Key.FadeColor,colorData);
	}

	// カラーコードを色値に適用していく
	private void SetColorCode(Image image, string code){
		
		Color color = image.color;
		
		// Each two-digit pair is parsed as hex and scaled to 0..1: "80" is 128, and 128/255 ≈
		// 0.502. The code needs at least six characters.
		color.r = int.Parse(code.Substring(0,2),System.Globalization.NumberStyles.HexNumber) / 255f;
		color.g = int.Parse(code.Substring(2,2),System.Globalization.NumberStyles.HexNumber) / 255f;
		color.b = int.Parse(code.Substring(4,2),System.Globalization.NumberStyles.HexNumber) / 255f;
		
		image.color = color;
	}

}
