/*
 * Lists ability kinds and playable character classes, each ending with an unknown entry.
 */
using UnityEngine;

public enum AbilityType
{
    eArc,
    eStraight,
    eMelee,
    ePassive,
    eWalk,
    eJump,
    eTeleport,
    eDecoy,
    eUnknown
}

public enum CharacterType
{
    Archer,
    Jester,
    Shadow,
    Wizard,
    Angel,
    Unknown,
}
