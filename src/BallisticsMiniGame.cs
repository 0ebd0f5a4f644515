/*
 * A mini-game that hands the base the scene name "MainMenu" and a listener; starting it runs the
 * base start and then loads the scene named by minigameSceneName.
 */
using com.ootii.Messages;

using UnityEngine;

public class BallisticsMiniGame : BaseMiniGame
{
	public BallisticsMiniGame (IMiniGameListener listener) : base ("MainMenu",listener)
	{


	}


	override public void StartMiniGame(){
		base.StartMiniGame ();

		// This load runs only after the base start has returned.
		Application.LoadLevel (minigameSceneName);

	}

	override public void PauseMiniGame(){
		base.PauseMiniGame ();

	}

	override public void ResumeMiniGame(){
		base.ResumeMiniGame ();

	}

	override public void StopMiniGame(){
		base.StopMiniGame ();

	}


}
