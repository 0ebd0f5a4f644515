/*
 * Implements the mini-game listener callbacks as empty methods, so starts, pauses, resumes,
 * finishes and events reaching it do nothing.
 */
using UnityEngine;

public class MiniGameHandler : IMiniGameListener
{
	public MiniGameHandler ()
	{
	}


	#region IMiniGameListener implementation


	public void OnMiniGameStarted ()
	{
	}


	public void OnMiniGamePause ()
	{
			
	}


	public void OnMiniGameResume ()
	{
			
	}


	public void OnMiniGameFinished ()
	{
	}

	public void OnMiniGameEvent (EMiniGameEvent mgEvent, object payload)
	{
			
	}


	#endregion
}
