using UnityEngine;

/// <summary>
/// 游戏状态
/// </summary>
public enum GameState
{
    /// <summary>
    /// Values run 0 to 3 in this order; NONE is the default.
    /// </summary>
    NONE,
    READY,
    GAME,
    GAMED,
}
