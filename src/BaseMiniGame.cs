/// <summary>
/// Base for mini-games: stores a scene name and a listener given at construction, and offers start,
/// pause, resume and stop hooks that do nothing unless overridden.
/// </summary>
public class BaseMiniGame
{
    public readonly IMiniGameListener miniGameListener;
    
    protected string minigameSceneName;

    public BaseMiniGame(string sceneName, IMiniGameListener listener)
    {
        minigameSceneName = sceneName;
        miniGameListener = listener;
    }

    public virtual void StartMiniGame()
    {
        
    }

    public virtual void PauseMiniGame()
    {
        
    }

    public virtual void ResumeMiniGame()
    {

    }

    public virtual void StopMiniGame()
    {

    }
}
