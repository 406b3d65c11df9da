/*
 * Places one album icon on the scene canvas in a four-column grid. Unlocked entries show their own
 * icon and open the image when clicked; locked ones show a dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class McAlbumIconController : McButtonOk
{
	/// <summary>
	/// アルバムに表示する
	/// </summary>
	public void SetAlbumData( SceneBase scene,  int id, BelbevioAlbumDataManager.AlbumData albumData, bool flg)
	{
		transform.SetParent(scene.GetCanvas().transform);
		transform.localScale = Vector3.one;
		// Columns step 160 from x -240 to 240, and rows step 180 down from y 490: id 5 gives
		// column 1, row 1, so (-80, 310).
		transform.localPosition = new Vector3(-80 + 160 * ( id % 4 - 1), 490 - 180 * (id / 4), 0);
		
		if ( flg )
		{	
			Image image = gameObject.GetComponent<Image>();
			image.sprite = Resources.LoadAll<Sprite>("Images/album_icon/album_icon")[id];
			Initialize( () =>
			           {
				var albumImage = new GameObject("AlbumImage").AddComponent<McAlbumImageController>();
				albumImage.Initialize(scene, albumData.cgName);
			} );
		}
		else
		{
			Initialize( () =>
			           {
				scene.ShowDialog("まだ解放されていません", McUiDialog.Type.Single);
			});
		}
	}
}
