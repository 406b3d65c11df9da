/*
 * Plays a one-second touch effect: the sprite grows from nothing to double size while sliding down
 * and fading out, and the object destroys itself when the tween completes. All effects share the
 * static touchCnt to pick the sprite. A plain touch restarts at sprite 0, and each move touch
 * advances one, wrapping to 0 past the last.
 */
using UnityEngine;

public class McTouchEffect : MonoBehaviour 
{
    private Sprite[] touchEffects = null;
    
    private float tweenValue = 0.0f;
    private UnityEngine.UI.Image image;
    private Vector3 startPos;

    //===========================================================================
    // static
    //===========================================================================
    private static int touchCnt = 0;
    
    public void Initialize( Canvas canvas, Vector3 pos, bool move = false  )
    {
        if( touchEffects == null)
        {
            touchEffects = Resources.LoadAll<Sprite>( "Images/effect/touch_effect" );
        }
        
        gameObject.transform.SetParent( canvas.transform, false );
        gameObject.transform.localScale = Vector3.one;
        gameObject.transform.position = pos;
        startPos = gameObject.transform.localPosition;
        
        image = GetComponent<UnityEngine.UI.Image>();
        Color color = image.color;
        // Starts transparent so the sprite stays hidden until the first SetValue sets alpha.
        color.a = 0.0f;
        image.color = color;

        if( !move ) 
        {
            touchCnt = 0;
        }
        else
        {
            touchCnt += 1;
            // For example, with four sprites a plain touch shows 0 and the following move touches
            // show 1, 2, 3, 0.
            if( touchCnt > touchEffects.Length - 1 )
            {
                touchCnt = 0;
            }
        }
        image.sprite = touchEffects[touchCnt];
        
        iTween.ValueTo( gameObject, iTween.Hash( "from", 0.0f, 
            "to", 1.0f, 
            "time", 1.0f,
            "easetype", iTween.EaseType.easeOutQuad,
            "onupdate", "SetValue",
            "oncomplete", "OnComplete",
            "oncompletetarget", gameObject ) );
    }

    private void OnDestroy()
    {
        /// iTween
        iTween.Stop( gameObject );

        for( int i = 0; i < touchEffects.Length; i++ )
        {
            touchEffects[i] = null;
        }
        touchEffects = null;

        image.sprite = null;
        image = null;

        Debug.Log( "DESTROY_TOUCH_EFFECT" );
    }
    
    //===========================================================================
    // iTween
    //===========================================================================
    /// <summary>
    /// iTween
    /// </summary>
    private void OnComplete()
    {
        Destroy( gameObject );
    }
    
    /// <summary>
    /// Tween
    /// </summary>
    /// <param name="value">Tween</param>
    private void SetValue( float value )
    {
        tweenValue = value;
        
        Vector3 pos = transform.localPosition;
        // Each tween update moves the effect one unit down, so the distance depends on how many
        // updates run, not on elapsed time.
        pos.y -=  1.0f;
        transform.localPosition = pos;

        // Scale runs from 0 to 2 while alpha runs from 1 to 0; at value 0.5 the sprite is at full
        // size and half transparent.
        Vector3 scale = new Vector3( value, value, value );
        scale *= 2.0f;
        transform.localScale = scale;

		Color color = image.color;
		color.a = 1.0f - value;
		image.color = color;
    }
} 
