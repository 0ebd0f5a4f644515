/// <summary>
/// Callbacks for a mini game's start, pause, resume, finish and its events.
/// </summary>
public interface IMiniGameListener
{
	void OnMiniGameStarted();
	void OnMiniGamePause();
	void OnMiniGameResume();
	void OnMiniGameFinished();
	void OnMiniGameEvent(EMiniGameEvent mgEvent, object payload);
}
