/*
 * Keeps a single manager, created on the first GetInstance call, that caches one mini-game per
 * type and builds each one the first time it is requested.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniGameManager
{
	private Dictionary<EMiniGame, BaseMiniGame> miniGamesDict;

	private MiniGameManager (){
	}

	private static MiniGameManager instance = null;
	public static MiniGameManager GetInstance(){
		if (instance == null) {
			instance = new MiniGameManager ();
		}
		return instance;
	}
		
	public BaseMiniGame GetMiniGame(EMiniGame miniGameType){
		if (miniGamesDict == null) {
			miniGamesDict = new Dictionary<EMiniGame, BaseMiniGame> ();
		}
		if (miniGamesDict.ContainsKey (miniGameType)) {
			return miniGamesDict [miniGameType];
		}

		// Only the ballistics type gets an object, paired with a new handler; any other type is
		// cached as null and keeps returning null.
		BaseMiniGame miniGame = null;
		switch (miniGameType) {
		case EMiniGame.BALLISTICS_MINIGAME:
			miniGame = new BallisticsMiniGame (new MiniGameHandler ());			
			break;
		}
		miniGamesDict.Add (miniGameType, miniGame);
		return miniGame;
	}
}
