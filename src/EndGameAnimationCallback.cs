/*
 * Relays an animation event named AnimationComplete to GameManager to open the end-of-game popup.
 */
using UnityEngine;

public class EndGameAnimationCallback : MonoBehaviour 
{
	void AnimationComplete()
	{
		GameManager.GetInstance.TriggerEndOfGamePopup();
	}
}
