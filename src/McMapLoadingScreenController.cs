/*
 * Shows a loading overlay with the current day in a balloon. Initialize parents it to the canvas,
 * hides the balloon at zero scale and sets the text, then idles until StartAnim makes the balloon
 * grow to full size over half a second.
 */
using UnityEngine;

public class McMapLoadingScreenController : MonoBehaviour 
{
    private StateManager stateManager;

    private GameObject balloon;
    private UnityEngine.UI.Text dayText;

    public void Initialize( Canvas canvas, int day )
    {
        transform.SetParent( canvas.transform );
        transform.localPosition= Vector3.zero;
        transform.localScale = Vector3.one;

        stateManager = new StateManager();

        balloon = gameObject.transform.FindChild( "Balloon" ).gameObject;
        balloon.transform.localScale = Vector3.zero;
        dayText = balloon.transform.FindChild( "DayText" ).GetComponent<UnityEngine.UI.Text>();
        // A day of -1 shows a placeholder in place of the number.
        if( day != -1 )
        {
            dayText.text = day + "日目";
        }
        else
        {
            dayText.text = "??日目";
        }
        
        stateManager.Goto( StateIdle );
    }

    public void StartAnim()
    {
        stateManager.Goto( StateAnimeStart );
    }

    private void Update()
    {
        // Update can run before Initialize creates the state manager, so the null check skips
        // those frames.
        if( stateManager != null )
        {
            stateManager.Update();   
        }
    }
	
    private void OnDestroy()
    {
        /// iTween
        iTween.Stop( balloon.gameObject );

        stateManager = null;

        balloon = null;
        dayText = null;
        
        Debug.Log( "DESTROY_MAP_LOADING_SCREEN" );
    }

    private void StateIdle( bool first )
    {
    }

    private void StateAnimeStart( bool first )
    {
        if( first )
        {
            iTween.ScaleTo( balloon, iTween.Hash( "scale", Vector3.one, "time", 0.5f ) );
        }
    }
}
