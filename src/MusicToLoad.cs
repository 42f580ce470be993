using UnityEngine;

/// <summary>
/// The name says it all.
/// </summary>
[System.Serializable]
public enum MusicToLoad
{
    /// <summary>
    /// NONE is 0, so an unset serialized field defaults to NONE.
    /// </summary>
    NONE,
    MENUMUSIC,
    GAMEMUSIC,
    CURRENT
}
