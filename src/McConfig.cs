/*
 * Holds read-only settings shared across the game: scene IDs, status and day limits, animation
 * timings, and file names for save data and the database.
 */
using UnityEngine;

internal class McConfig
{
	/// <summary>  URL.</summary>
	public static readonly string WebUrl = "http://studio.example/game/index.htm";
    /// <summary> ID.</summary>
    public static readonly string OpeningSceneId = "A0000";
    /// <summary> ID.</summary>
    public static readonly string BadEndSceneId = "Z0001";

    public static readonly int MaxStatus = 666;
    public static readonly int LevelCap = 50;

    public static readonly int PlayLimitDay = 30;

    public static readonly float SceneFadeTime = 0.5f;
    public static readonly int MapIconNum = 10;

	public static readonly float AlbumAnimeTime = 0.3f;

    public static readonly float BgScrollSpeed = 0.4f;

    /// <summary>
    /// Ends with a slash so McUserDataManager can append UserDataFile directly to build the save
    /// path.
    /// </summary>
    public static readonly string UserDataDir = Application.persistentDataPath + "/SaveData/";
    public static readonly string UserDataFile = "save.json";

    /// <summary> DB. </summary>
    public static readonly string DataBaseFile = "game_data.db";
}
