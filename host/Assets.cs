// The few assets the match cannot start without: the level and the character prefabs.
using UnityEngine;

public static class Assets
{
	public static void Register()
	{
	}
}
