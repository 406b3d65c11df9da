/*
 * Keeps the player's save state in two static objects shared by every instance. UserData holds
 * plain typed fields, and McSerializeUserData holds what is written to disk. Save copies the
 * UserData fields into commonData strings indexed by Key and writes the whole object as JSON,
 * while Load reads it back and converts those strings into the UserData fields. The first instance
 * constructed loads from disk, creating a fresh save when no file exists.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Serializable
/// </summary>
public class McUserDataManager 
{
    public class UserData
    {
        // Serialize
        public string   saveTime;
        public string   appVer;

        public int      day;
        public bool     continueFlg;
        public int      clearCnt;
    }
    
    /// <summary>
    /// Member order sets each commonData index, and Dummy, the last member, gives the slot count,
    /// so new keys belong before Dummy.
    /// </summary>
    public enum Key
    {
        // Serialize
        SaveTime,
        AppVer,
        
        Day,
        ContinueFlg,
        ClearCnt,

        Dummy
    }
    
    //===========================================================================
    // static
    //===========================================================================
    private static UserData userData;
    private static McSerializeUserData serializeData = null;
    
    public McUserDataManager()
    {
        // Only the first instance creates UserData and loads; later instances share the same
        // static data.
        if( userData == null )
        {
            userData = new UserData();
            
            Load();
        }
    }

    public void Initialize()
    {
        // Existing data is zeroed in place; it is created here only when nothing has been loaded.
        if( serializeData == null )
        {
            /// idKey
            serializeData = new McSerializeUserData( (int)Key.Dummy );
        }

        Debug.Log( serializeData.eventStatusList );
        for( int i = 0; i < serializeData.currentStatus.Length; i++ ) 
        {
            serializeData.currentStatus[i] = 0;
            serializeData.startStatus[i]   = 0;
        }
        userData.clearCnt = 0;

        // Newgame then copies the zeroed startStatus into currentStatus and sets day 1.
        Newgame();

        Debug.Log( "INITIALIZE_USER_DATA" );
    }

    /// <summary>
    /// NewGame
    /// </summary>
    public void Newgame()
    {
        // Newgame
        userData.day          = 1;
        userData.continueFlg  = false;
        // Restores the status snapshot taken by UpdateStartStatus, so a new game restarts from the
        // status held at that point.
        serializeData.startStatus.CopyTo( serializeData.currentStatus, 0 );
        serializeData.currentEventList.Clear();
        serializeData.eventStatusList.Clear();

        Debug.Log( "RESTART_USER_DATA" );
    }

    public McUserDataManager.UserData GetUserData()
    {
        return userData;
    }
    
    public void Save()
    {
        // Each field is stored in its ToString form; for example, true becomes "True", which
        // GetData later converts back.
        SetData( Key.SaveTime, System.DateTime.Now.ToString() );
        SetData( Key.AppVer, Application.version );
        
        SetData( Key.Day, userData.day );
        SetData( Key.ContinueFlg, userData.continueFlg );
        SetData( Key.ClearCnt, userData.clearCnt );
        
        // SaveData
        string path = McConfig.UserDataDir;

        // serializeData
        string str = JsonUtility.ToJson( serializeData, true );
        
        if( !Directory.Exists( path ) )
        {
            Directory.CreateDirectory( path );
        }

        path += McConfig.UserDataFile;
        File.WriteAllText( path, str );

        Debug.Log( "SAVE_USER_DATA: " + path );
    }
    
    public void Load()
    {   
        string path = McConfig.UserDataDir + McConfig.UserDataFile;
        if( File.Exists( path ) )
        {
            string data = File.ReadAllText( path );
            serializeData = JsonUtility.FromJson<McSerializeUserData>( data );

            Debug.Log( "LOAD_USER_DATA: " + path );
        }
        else
        {
            // With no file, defaults are built and saved first, so the GetData calls below read
            // the values Save just wrote into commonData.
            Initialize();
            Save();
        }

        userData.saveTime    = GetData<string>( Key.SaveTime );
        userData.appVer      = GetData<string>( Key.AppVer ); 
        userData.day         = GetData<int>( Key.Day );
        userData.continueFlg = GetData<bool>( Key.ContinueFlg );
        userData.clearCnt    = GetData<int>( Key.ClearCnt );
    }
    
    public int[] GetStatus()
    {
        // Returns the live array, so callers that change its entries change the data the next Save
        // writes.
        return serializeData.currentStatus;
    }

    public List<string> GetCurrentEvents()
    {
        return serializeData.currentEventList;
    }
    
    public bool GetEventStatus( string key )
    {
        if( serializeData.eventStatusList.ContainsKey( key ) ) 
        {
            return serializeData.eventStatusList[key];
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Adds the key on first use and overwrites it afterwards, so repeated keys never collide.
    /// </summary>
    public void SetEventStatus( string key, bool value )
    {
        if( serializeData.eventStatusList.ContainsKey( key ) ) 
        {
            serializeData.eventStatusList[key] = value;
        }
        else
        {
            serializeData.eventStatusList.Add( key, value );
        }
    }

    public void UpdateStartStatus()
    {
        serializeData.currentStatus.CopyTo( serializeData.startStatus, 0 );
    }

    /// <summary>
    /// Converts the stored string with the TypeConverter matching T; types not checked here return
    /// default(T).
    /// </summary>
    private T GetData<T>( Key key )
    {
        string data = serializeData.commonData[(int)key];
        
        System.Type type = typeof(T);
        if( type == typeof(int) )
        {
            return (T)(object)( new System.ComponentModel.Int32Converter().ConvertFromString( data ) );
        }
        if( type == typeof(float) )
        {
            return (T)(object)( new System.ComponentModel.DoubleConverter().ConvertFromString( data ) );
        }
        if( type == typeof(string) ) 
        {
            return (T)(object)( new System.ComponentModel.StringConverter().ConvertFromString( data ) );
        }
        if( type == typeof(bool) )
        {
            return (T)(object)( new System.ComponentModel.BooleanConverter().ConvertFromString( data ) );
        }
        
        return default(T);
    }
    
    private void SetData<T>( Key key, T value )
    {
        serializeData.commonData[(int)key] = value.ToString();
        
        Debug.Log( "Update Status" );
    }
}
