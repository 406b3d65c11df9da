/*
 * Builds the album screen by setting up one icon per album entry from a single template icon found
 * in the scene, and wires the back button to return to the title scene. CreateBlurTexture shrinks
 * a texture by 8 and returns a blurred copy.
 */
using UnityEngine;

public class SceneAlbum : SceneBase
{
    protected override void Initialize()
    {   
        SceneFadeOut();

        int num = albumDataManager.GetAlbumNum();
        
        McAlbumIconController albumIcon = GameObject.Find( "AlbumIcon" ).GetComponent<McAlbumIconController>();

        // Counting down makes the clones before the template itself is set up, so index 0, the
        // template, comes last and every clone copies its untouched state.
        for( int i = num - 1; i >= 0; i-- )
        {   
            bool albumFlg = albumDataManager.GetAlbumFlg( i );

            BelbevioAlbumDataManager.AlbumData data = albumDataManager.GetAlbumData( i );
            McAlbumIconController icon = null;
            if( i > 0 ) icon = Instantiate( albumIcon );
            else icon = albumIcon;

            icon.SetAlbumData( this, i, data, albumFlg );
        }

        McButton button = GameObject.Find( "BackButton" ).GetComponent<McButton>();
        button.Initialize( () =>
            {
                ChangeScene( "SceneTitle" );
            });
        button = null;

		albumIcon = null;
    }

    protected override void Destroy()
    {
        Debug.Log( "DESTROY_SCENE_ALBUM" );
    }

	public Texture2D CreateBlurTexture( Texture2D tex ) 
	{
		// Sizes truncate: a 100-pixel width gives 12 columns, and the last 4 source pixels are
		// skipped. tex must be readable for GetPixels.
		int x = tex.width / 8;
        int y = tex.height / 8;
        
        Color[] pixels = tex.GetPixels( 0, 0, tex.width, tex.height );
		
		
		
		Color[] outData = new Color[x * y];
		
		Debug.Log( pixels.Length );
		Debug.Log( outData.Length );
		
		for( int i = 0; i < y; i++ )
		{
			for( int j = 0; j < x; j++ )
			{
				// Samples one pixel from each 8x8 block; row i starts eight source rows down, at
				// i*8*width (i*2048 for a 256-wide source).
				outData[i * x + j] = pixels[i * 8 * tex.width + j * 8];
			}
		}
		
		Color[] tempData = new Color[outData.Length];
		
		
		
		for( int i = 0;i < y; i++ )
		{
			for( int j = 0; j < x; j++ )
			{
				/// 5
				Color temp = outData[i * x + j];
				// temp already holds the center pixel and k = 0 adds it again, so an interior
				// pixel averages six values with the center counted twice.
				int cnt = 1;
                for( int k = -2; k < 3; k++ )
				{
					int xx = j + k;
					
					if( xx < 0 || xx >= x ) continue;
					
					temp += outData[i * x + xx];
					cnt++;
				}
				tempData[i * x + j] = temp / cnt;
			}
		}
		
		for( int i = 0; i < y; i++ )
		{
			for( int j = 0; j < x; j++ )
			{
				/// 5
				Color temp = outData[i * x + j];
                int cnt = 1;
                for( int k = -2; k < 3; k++ )
				{
					int yy = i + k;
					
					if( yy < 0 || yy >= y ) continue;
					
					temp += outData[yy * x + j];
					cnt++;
				}
				// The vertical average is also taken from the downsampled data, and halving the
				// sum makes each output pixel the mean of the horizontal and vertical results.
				tempData[i * x + j] += temp / cnt;
				
				tempData[i * x + j] /= 2;
			}
		}
		
		
		
		Texture2D blurTexture = new Texture2D( x, y );
		
		blurTexture.SetPixels( tempData );
		blurTexture.Apply();
		
		return blurTexture;
	}


    private new void OnDestroy()
    {
        base.OnDestroy();
    }
}
