using UnityEngine;

/// <summary>
/// BGM / SE
/// </summary>
internal class McAudioResources
{
    /// <summary>Title BGM </summary>
    public static readonly string BgmTitle = "bgm_title";
    /// <summary>Map BGM </summary>
    public static readonly string BgmMap   = "bgm_map";
    /// <summary> SE </summary>
    public static readonly string SeStart  = "se_start";
    /// <summary> SE </summary>
    public static readonly string SeOk     = "se_ok";
    /// <summary> SE </summary>
    public static readonly string SeCancel = "se_cancel";
    /// <summary> SE</summary>
    public static readonly string SeResult = "se_result";
}
