/*
 * Holds the persisted save data in a shape JsonUtility can write. The event flag Dictionary is not
 * serializable, so the serialization callbacks copy it into parallel key and value lists before
 * writing and rebuild it from them after reading.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Serializable
/// </summary>
[System.Serializable]
internal class McSerializeUserData : ISerializationCallbackReceiver
{
    //===========================================================================
    // UnityEngineSerializable
    //===========================================================================
    public string[] commonData;
    [SerializeField]
    public int[] currentStatus;
    public int[] startStatus;
    public List<string> currentEventList;
    
    [System.NonSerialized]
    public Dictionary<string, bool> eventStatusList;
    [SerializeField]
    private List<string> eventStatusKeyList;
    [SerializeField]
    private List<bool> eventStatusValueList;
    
    /// <summary>
    /// arrayNum sizes the commonData string slots, and McUserDataManager passes Key.Dummy, giving
    /// one slot per key before it.
    /// </summary>
    public McSerializeUserData( int arrayNum )
    {
        commonData = new string[arrayNum];
        currentStatus = new int[5];
        startStatus = new int[5];
        currentEventList = new List<string>();
        eventStatusKeyList = new List<string>();
        eventStatusValueList = new List<bool>();
        eventStatusList = new Dictionary<string, bool>();
    }

    public void OnBeforeSerialize()
    {
        // A Dictionary's Keys and Values enumerate in matching order, so index i of both lists
        // forms one pair.
        eventStatusKeyList = eventStatusList.Keys.ToList();
        eventStatusValueList = eventStatusList.Values.ToList();
        
        Debug.Log( "USER_DATA_SERIALIZE" );
    }

    public void OnAfterDeserialize()
    {
        // Dictionary
        if( eventStatusList == null )
        {
            eventStatusList = new Dictionary<string, bool>();
        }
            
        // Key-Value
        for( int i = 0; i < eventStatusKeyList.Count; i++ )
        {
            var key = eventStatusKeyList[i];
            var value = eventStatusValueList[i];
            eventStatusList.Add( key, value );
        }
        // Once rebuilt, the lists are emptied and the Dictionary is the only live copy until the
        // next serialize refills them.
        eventStatusKeyList.Clear();
        eventStatusValueList.Clear();

        Debug.Log( "USER_DATA_DESERIALIZE" );
    }
}
