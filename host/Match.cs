// The "ImageTerrain" scene: the match.
using UnityEngine;

public static class Match
{
	public static void Build()
	{
	}
}
