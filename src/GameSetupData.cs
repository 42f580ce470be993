/*
 * Editor-created asset holding the default grid spacing, player and crate movement speeds limited
 * to 0 to 1, and the undo key.
 */
using UnityEngine;

[CreateAssetMenu]
public class GameSetupData : ScriptableObject
{
    [Header("Game Properties")]
    [Tooltip("Distance of one grid. Default = 1.0f")]
    public float tileDist = 1.0f;

    [Header("Speed")]
    [Tooltip("Speed of player's movement. Default = 0.5f")]
    [Range(0, 1)]
    public float playerMoveSpeed = 0.5f;
    [Tooltip("Speed of crate's movement. Default = 0.5f")]
    [Range(0, 1)]
    public float crateMoveSpeed = 0.5f;
    
    [Header("Undo")]
    [Tooltip("Button for Undo. Default = X")]
    public KeyCode undoKey = KeyCode.X;
}
