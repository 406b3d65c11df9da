/*
 * Manages IMAGE_LAYER_MAX image layers that show sprites from the asset bundle. Their alpha, image
 * ID and position are kept as string arrays for play data. The constructor restores each layer
 * from saved data, or fills missing slots from the layer's current state, so the arrays describe
 * every layer. Entry assigns an image and local position to the layer numbered by code[1], or
 * clears it, then writes that layer back into the arrays. SetGameData copies the arrays to play
 * data.
 */
using UnityEngine;
using UnityEngine.UI;

class BelbevioSetImage : BelbevioCommand {

    // 画像の設定されるレイヤー
	private Image[] layerArray;
	/// <summary>
	/// One alpha string per layer, indexed by layer number.
	/// </summary>
	private string[] imageAlpha;
	/// <summary>
	/// Image ID per layer; an empty string means no image is shown.
	/// </summary>
	private string[] imageName;
	/// <summary>
	/// Three entries per layer, x, y, z at i*3 to i*3+2; layer 2 uses indexes 6, 7 and 8.
	/// </summary>
	private string[] imagePosition;
	
	public BelbevioSetImage(BelbevioEngine engine){

		Initialize(engine,true);

		layerArray = new Image[BelbevioConfig.IMAGE_LAYER_MAX];

        // 画像のアルファ
		imageAlpha = engine.playData.GetArrayData(BelbevioPlayData.Key.LayerAlpha);
		if(imageAlpha == null){
			imageAlpha = new string[layerArray.Length];
		}

        // 画像の名前
        imageName = engine.playData.GetArrayData(BelbevioPlayData.Key.LayerImage);
		if (imageName == null) {
			imageName = new string[layerArray.Length];
        }

        // レイヤーの位置
		imagePosition = engine.playData.GetArrayData(BelbevioPlayData.Key.LayerPosition);
		if (imagePosition == null) {
			// Three slots per layer for the position.
			imagePosition = new string[layerArray.Length * 3];
		}

        // 画像を挿入していく箇所
		for(int i = 0 ; i < layerArray.Length ; i++){
            // ImageLayerを設定
            Image layer = engine.GetGameObject(BelbevioObjectManager.ObjectName.ImageLayer,i).GetComponent<Image>();
            // 無効化
			layer.gameObject.SetActive(false);
			// Every layer starts inactive and is reactivated below only when a non-empty image ID
			// was saved.
			Color color = layer.color;
            // アルファ値が保存されている場合
			if(imageAlpha[i] != null){
                // 画像のアルファ値を小数化
				color.a = float.Parse(imageAlpha[i]);
                // 透明度を設定
				layer.color = color;
			}else{
                // ない場合は現在のアルファ値を入れる
                imageAlpha[i] = color.a.ToString();
			}
			
			if(imageName[i] != null){
				if(imageName[i].Length > 0){
                    // 画像を有効化
					layer.gameObject.SetActive(true);
					SetSprite(layer,imageName[i]);
					
					Debug.Log(imageName[i]);
				}
			}else{
                // nullの場合は空で設定
                imageName[i] = string.Empty;
            }

			// The GameObject name records which image ID is on the layer; Entry compares against
			// it to avoid reloading.
			layer.name = imageName[i];
			
            // 背景の位置を3点かくにん
			if(imagePosition[i * 3] != null){
                // レイヤーの状態を挿入
				float x = float.Parse(imagePosition[i * 3]);
				float y = float.Parse(imagePosition[i * 3 + 1]);
				float z = float.Parse(imagePosition[i * 3 + 2]);
				
                // 設定する位置を挿入
				layer.transform.position = new Vector3(x,y,z);
			}else{
                // 設定する位置を挿入がなかった場合に、すでにあるものを格納
				Vector3 pos = layer.transform.position;
				// Saved positions are world space (transform.position), whereas Entry places
				// layers by localPosition.
				imagePosition[i * 3] = pos.x.ToString();
				imagePosition[i * 3 + 1] = pos.y.ToString();
				imagePosition[i * 3 + 2] = pos.z.ToString();
			}
			
			layerArray[i] = layer;
		}
	}

	public override void Entry(string[] code){
        // レイヤー番号
		int index = int.Parse(code[1]);
		Image layer = layerArray[index];

		// With an image ID in code[2] the layer is shown; with only an index it is cleared.
		if(code.Length > 2){
			// レイヤーを有効化
			layer.gameObject.SetActive(true);
			
			// Without coordinates the layer goes to local (0,0,0).
			float x = 0;
			float y = 0;
			
            // ファイル名
			string fileName = code[2];

            // 画像が変わる場合
			if(layer.name != fileName){
                // すでに充てがわれているものを取り消して新しくアサインする
				if(layer.sprite != null){
					// The old sprite came from Sprite.Create in SetSprite, so it is destroyed
					// explicitly before the new one is made.
					Object.Destroy(layer.sprite);
				}
				
				SetSprite(layer,fileName);
                // 今のImageLayerに名前を付けてあげる
				layer.name = fileName;
                // スケールを初期化
				layer.transform.localScale = Vector3.one;

				// Lets Unity release the replaced texture once nothing references it.
				Resources.UnloadUnusedAssets();
			}
			
            // code[3]が設定されている場合（描写位置を確認して場所を決めてあげる）
			if(code.Length > 3){
                // 設定されている位置情報を格納（X軸Y軸）
				string arg1 = code[3];
				// code[4] is required whenever code[3] is given.
				string arg2 = code[4];
				
				// Each coordinate is either a variable name read through engine.parameter or a
				// literal number such as "120.5".
				if(engine.parameter.CheckVariable(arg1)){
					x = engine.parameter.GetValue(arg1);
				}else{
					x = float.Parse(arg1, System.Globalization.CultureInfo.InvariantCulture);
				}
				
                if(engine.parameter.CheckVariable(arg2)){
					y = engine.parameter.GetValue(arg2);
				}else{
					y = float.Parse(arg2, System.Globalization.CultureInfo.InvariantCulture);
				}
			}
			layer.transform.localPosition = new Vector3(x, y, 0);
			
			Debug.Log("**IMG " + code[1] + " " + code[2] + " " + x + " " + y);
		}else{
            // ファイル名が渡されていなかったら
            // Layerからスプライト画像向けのデータを解除
			layer.sprite = null;
            // 名前を初期化
			layer.name = string.Empty;
            // 画像を非表示に
			layer.gameObject.SetActive(false);
			
			Debug.Log("**IMG_DELETE " + code[1]);
			
			Resources.UnloadUnusedAssets();
		}
		
		// The layer's state is copied back so a later SetGameData saves it, including an empty
		// name after a clear.
		imageAlpha[index] = layer.color.a.ToString();
		imageName[index] = layer.name;
		imagePosition[index * 3] = layer.transform.position.x.ToString();
		imagePosition[index * 3 + 1] = layer.transform.position.y.ToString();
		imagePosition[index * 3 + 2] = layer.transform.position.z.ToString();
	}

	public override void SetGameData(){
		engine.playData.SetArrayData(BelbevioPlayData.Key.LayerAlpha,imageAlpha);
		engine.playData.SetArrayData(BelbevioPlayData.Key.LayerImage,imageName);
		engine.playData.SetArrayData(BelbevioPlayData.Key.LayerPosition,imagePosition);
	}

	public override void Destroy(){
		if(layerArray != null){
			for (int i = 0; i < layerArray.Length; i++) {
				if (layerArray[i] != null) {
                    layerArray[i].sprite = null;
					layerArray[i] = null;
				}
			}
		}
		layerArray = null;
		imageAlpha = null;
		imageName = null;
		imagePosition = null;
        Debug.Log ("DESTROY_BELBEVIO_SET_IMAGE");
	}

    /*
     * INFO:
     * Sprite設定
     * 取得してもらう引数Imageはレイヤーを配置する対象
     */
	private void SetSprite(Image image,string id){

        // 実態があるfullpathを格納
		string fileName = engine.presetData.GetImageName(id);
        // 名前の確認
		string assetName = fileName.Split(new char[]{'.'})[0].ToLower();

        // アセットバンドルから読み込み
        Object obj = engine.assetBundle.LoadAsset(assetName, fileName);

        Texture2D texture = obj as Texture2D;
        // ここでスプライト作成
        image.sprite = Sprite.Create(texture,
                                            new Rect(0,0,texture.width,texture.height),
                                            Vector2.zero);

        // ImageのサイズをSpriteのサイズで初期化
		Vector2 sizeDelta = new Vector2();
		// Sprite.Create defaults to 100 pixels per unit, so bounds times 100 is the texture size
		// in pixels; a 512×256 texture gives 512×256.
		sizeDelta.x = image.sprite.bounds.size.x * 100;
        sizeDelta.y = image.sprite.bounds.size.y * 100;
        
		float rate = 1f;
		// Case-sensitive check on the file name: names starting with "bg" are drawn four times
		// larger, so 480×270 becomes 1920×1080.
		if(fileName.StartsWith("bg")){
			rate = 4f;
		}
		
		image.rectTransform.sizeDelta = sizeDelta * rate;
	}
}
