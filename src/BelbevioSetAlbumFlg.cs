/*
 * Unlocks the album entry for the image ID in code[1]. The ID is mapped to an image file name and
 * the extension is stripped. If that name's flag is not yet set, it is set and saved at once, so
 * already unlocked entries cause no write.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アルバム解除の管理
/// </summary>
class BelbevioSetAlbumFlg : BelbevioCommand {

    // アルバムデータ管理
	private BelbevioAlbumDataManager albumDataManager;


    /// <summary>
    /// コンストラクタ
    /// </summary>
	public BelbevioSetAlbumFlg(BelbevioEngine engine){
		Initialize(engine,true);
		// One manager per command instance, reused by every Entry.
		albumDataManager = new BelbevioAlbumDataManager();
	}

	public override void Entry(string[] code){
		if(code.Length > 1){

            // 画像の番号
            string imageID = code[1];

            // 画像の名前
			string imageName = engine.presetData.GetImageName(imageID);

            // 拡張子を除く
            imageName = System.IO.Path.GetFileNameWithoutExtension(imageName);

			// The flag key is the bare file name, so "a.png" and "a.jpg" share one flag.
			bool albumFlg = albumDataManager.GetAlbumFlg(imageName);
            

            // アルバムフラグの確認
			if(!albumFlg){
                // 未解除ならアルバムをアンロック
				albumDataManager.SetAlbumFlg(imageName,true);
				Debug.Log("**SET_ALBUM_FLG " + imageName);
				albumDataManager.Save();
			}
		}
	}

	public override void Destroy(){
		albumDataManager = null;
		Debug.Log("DESTROY_BELBEVIO_SET_ALBUM_FLG");
	}

	public override void SetGameData(){

	}
}
