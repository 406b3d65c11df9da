/*
 * Sets up a reusable map icon from one event data row. It picks the character sprite and event
 * badge, decides from the row's KEY_PARAM whether the player's current status unlocks the event,
 * and wires a click that opens the info window and guide bar. The click handler captures the
 * locked or unlocked result chosen in Initialize, so Initialize must run again whenever the status
 * or the row changes. Show pops the icon in from zero scale.
 */
using UnityEngine;
using DbAccess;

public class McMapIcon : MonoBehaviour 
{
    public void Initialize( SceneMap scene, DataRow dataRow, int day, bool read )
    {
        gameObject.SetActive( true );
        // Hidden at zero scale until Show springs it to full size.
        gameObject.transform.localScale = Vector3.zero;
        
        // The icon is reused, so the sprite from its last setup is released before a new one is
        // assigned.
        if( GetComponent<UnityEngine.UI.Image>().sprite != null )
        {
            Resources.UnloadAsset( GetComponent<UnityEngine.UI.Image>().sprite );
        }
        var iconId = (int)dataRow["CHARA_ID"];
        var atlas = Resources.LoadAll<Sprite>( "Images/map/map_icon" );
        var sprite = atlas[iconId];
        GetComponent<UnityEngine.UI.Image>().sprite = sprite;

        UnityEngine.UI.Image eventImage = transform.FindChild( "EventIcon" ).GetComponent<UnityEngine.UI.Image>();
        // Read events hide the badge. Unread Sub events get badge sprite 0, and any other type
        // gets sprite 1.
        if( read ) eventImage.gameObject.SetActive( false );
        else 
        {   
            var eventSprites = Resources.LoadAll<Sprite>( "Images/map/event_icon" );
            var eventType = (int)dataRow["EVENT_TYPE"];
            if( eventType == McEventMaster.EventType.Sub )
            {
                eventImage.sprite = eventSprites[0];
            }
            else
            {
                eventImage.sprite = eventSprites[1];
            }
        }

        int[] currentStatus = scene.userDataManager.GetStatus();
        
        // KEY_PARAM is a comma list of integers matched by position to the status array. Each
        // entry must parse, and there must be no more entries than status values.
        string[] str = dataRow["KEY_PARAM"].ToString().Split(',');
        int[] statusParams = new int[str.Length];
        for( int i = 0; i < statusParams.Length; i++ )
        {
            statusParams[i] = int.Parse( str[i] );
        }
        
        var dialogType = McInfoWindow.DialogType.OkCancel;
        
        int[] requiredStatus = new int[statusParams.Length];
        bool unlockEvent = true;
        for( int i = 0; i < statusParams.Length; i++ )
        {
            // Any single value below its requirement locks the event; for example, KEY_PARAM
            // 10,0,5 against status 12,0,3 locks it on the third entry.
            if( currentStatus[i] < statusParams[i] )
            {
                unlockEvent = false;
            }

            requiredStatus[i] = statusParams[i] - currentStatus[i];
        }
        
        if( !unlockEvent )
        {
            dialogType = McInfoWindow.DialogType.Single;
            
            UnityEngine.UI.Image iconImage = gameObject.GetComponent<UnityEngine.UI.Image>();
            iconImage.color = new Color( 0.3f, 0.3f, 0.3f, 1.0f );
        }
        else GetComponent<UnityEngine.UI.Image>().color = Color.white;
        
        McStatusWindowController.GuideType guideType = McStatusWindowController.GuideType.Add;
        if( dialogType == McInfoWindow.DialogType.Single )
        {
            guideType = McStatusWindowController.GuideType.NotEnough;
        }
        
        // The icon object is reused, so the previous event's handler is removed first.
        GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
        GetComponent<UnityEngine.UI.Button>().onClick.AddListener( () =>
        {
            /// SE
            AudioManager.Play( McAudioResources.SeOk, 0.0f );
            
            ShowInfoWindow( scene, dataRow, day, dialogType );

            scene.ShowGuideBar( dataRow, guideType );
        });
    }

    private void OnDestroy()
    {
        GetComponent<UnityEngine.UI.Image>().sprite = null;

        Debug.Log( "DESTROY_MAP_ICON" );
    }
    
    public void Show()
    {
        iTween.ScaleTo( gameObject, iTween.Hash( 
            "scale", Vector3.one,
            "time", 0.3f,
            "easetype", iTween.EaseType.spring ) );
    }

    private void ShowInfoWindow( SceneMap scene, DataRow dataRow, int day, McInfoWindow.DialogType type )
    {
        var prefab = Resources.Load<McInfoWindow>( "Prefabs/InfoWindowDialog" );
        var window = Instantiate<McInfoWindow>( prefab );
        window.transform.SetParent( scene.GetCanvas().transform );
        window.transform.localScale = Vector3.one;
        window.transform.localPosition = Vector3.zero;
        
        window.Initialize( dataRow, day, type );
        
        // Only an unlocked event's dialog gets an OK action that runs the event; both kinds hide
        // the guide bar on cancel.
        if( type == McInfoWindow.DialogType.OkCancel )
        {
            window.SetAction( McInfoWindow.ActionType.Ok, () =>
            {
                scene.ExecEvent( dataRow );
            });
        }
        window.SetAction( McInfoWindow.ActionType.Cancel, () =>
        {
            scene.HideGuideBar();
        });
    }
}
