/*
 * Shows a full-screen album picture with a mirrored pair of side panels, fades them all in, waits
 * for a tap, then fades them out and destroys itself. A StateManager runs the three state methods
 * from Update. An iTween value tween writes into the shared alpha field through SetValue, and each
 * fading state copies alpha into every image color each frame. Initialize must run before the
 * first Update, since it creates the state manager and the images.
 */
using UnityEngine;
using UnityEngine.UI;

public class McAlbumImageController : MonoBehaviour {
    private StateManager stateManager;

    private Image albumImage;
    private Image[] sideBg;
    private Button button;
    private float alpha;

    public void Initialize(SceneBase scene, string cgName)
    {
        stateManager = new StateManager();
        stateManager.Goto( StateFadeIn );

        gameObject.transform.SetParent( scene.GetCanvas().transform );
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.transform.localScale = Vector3.one;

        var sprite = Resources.Load<Sprite>( "ExternalData/cg/" + cgName );
        albumImage = gameObject.AddComponent<Image>();
        albumImage.sprite = sprite;
        // The sprite's bounds are scaled by 100 to get the rect size; for example, bounds of 10.24
        // by 7.68 give a 1024 by 768 rect.
        albumImage.rectTransform.sizeDelta = sprite.bounds.size * 100.0f;
        // Starts fully transparent so nothing shows before the fade-in tween first updates alpha.
        albumImage.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );

        button = gameObject.AddComponent<Button>();
        button.transition = Selectable.Transition.None;

        sideBg = new Image[2];
        for( int i = 0; i < sideBg.Length; i++ )
        {
            sideBg[i] = Instantiate( Resources.Load<Image>( "Prefabs/AlbumSideImage" ) );
            sideBg[i].transform.SetParent( gameObject.transform );
            // For i = 0 the panel is flipped (x scale -1) and placed at x 500. For i = 1 it keeps
            // x scale 1 at x -500, which gives a mirrored pair on either side of the picture.
            sideBg[i].transform.localScale = new Vector3( 2.0f * i - 1.0f, 1.0f, 1.0f );
            sideBg[i].transform.localPosition = new Vector3( 500.0f - 1000.0f * i, 0.0f, 0.0f );
            sideBg[i].color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
        }
    }

    private void SetValue( float value )
    {
        alpha = value;
    }
	
	void Update()
	{
        stateManager.Update();
	}

	private void StateFadeIn( bool first )
	{
		if( first )
		{
			// Started only on the state's first run; the tween then calls SetValue by name over
			// AlbumAnimeTime, raising alpha from 0 to 1.
			iTween.ValueTo( gameObject, iTween.Hash( "from", 0.0f, 
			                                         "to", 1.0f, 
			                                         "time", McConfig.AlbumAnimeTime,
			                                         "easetype", iTween.EaseType.easeOutQuad,
			                                         "onupdate", "SetValue" ) );
		}

		albumImage.color = new Color( 1.0f, 1.0f, 1.0f, alpha );
		for( int i = 0; i < sideBg.Length; i++ )
		{
			sideBg[i].color = new Color( 1.0f, 1.0f, 1.0f, alpha );
		}

		// The click listener is added only once the image is fully shown, so taps during the
		// fade-in do nothing. Switching to StateIdle straight after keeps it from being added
		// again.
		if( alpha >= 1.0f )
		{
			button.onClick.AddListener( () =>
			{
				stateManager.Goto( StateFadeOut );
			});
			stateManager.Goto( StateIdle );
		}
	}

    private void StateFadeOut( bool first )
	{
		if( first )
		{
			// alpha is still 1 from the fade-in, so it is reset before the new 0-to-1 tween, and
			// the colors use 1 - alpha to run the fade backwards.
			alpha = 0.0f;
			iTween.ValueTo( gameObject, iTween.Hash( "from", 0.0f, 
			                                         "to", 1.0f, 
			                                         "time", McConfig.AlbumAnimeTime,
			                                         "easetype", iTween.EaseType.easeOutQuad,
			                                         "onupdate", "SetValue" ) );
		}
		
		albumImage.color = new Color( 1.0f, 1.0f, 1.0f, 1.0f - alpha );
		for( int i = 0; i < sideBg.Length; i++ )
		{
			sideBg[i].color = new Color( 1.0f, 1.0f, 1.0f, 1.0f - alpha );
		}
		
		if( alpha >= 1.0f )
		{
			Destroy( gameObject );
		}
	}

	private void StateIdle( bool first )
	{

	}

	private void OnDestroy()
	{
		/// iTween
		iTween.Stop( gameObject );

        button.onClick.RemoveAllListeners();
        button = null;
        
		Destroy( albumImage.gameObject );
		albumImage.sprite = null;
		albumImage = null;

		for( int i = 0; i < sideBg.Length; i++ )
		{
			Destroy( sideBg[i].gameObject );
			sideBg[i] = null;
		}
		sideBg = null;

        button = null;

        Resources.UnloadUnusedAssets();

        Debug.Log( "DESTROY_ALBUM_IMAGE" );
	}
}
