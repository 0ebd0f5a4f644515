/*
 * Adds GetActive to GameObject, which reports activeInHierarchy, so an inactive parent counts.
 */
using UnityEngine;
 
public static class GameObjectExtensions
{
    public static bool GetActive(this GameObject target)
    {
        return target.activeInHierarchy;
    }       
}
