using UnityEngine;

/// <summary>
/// The int values follow the declared order, so reordering members changes them.
/// </summary>
public enum MoveDirection { TOP, RGT, BOT, LFT }; // 0 : top, 1 : right, 2 : bot, 3 : left
/// <summary>
/// FWD is 0, so an unset field of this type holds FWD.
/// </summary>
public enum TimeMechanic { FWD, BWD };

public enum Owner {NONE, PLAYER, CRATE, COUNT}; // 0 : none, 1 : player, 2 : crate, 3 : counter
