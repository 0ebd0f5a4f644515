/// <summary>
/// Mini-game identifiers, event codes and the four ways a mini-game ends.
/// </summary>
public enum	EMiniGame {
    BALLISTICS_MINIGAME = 0,
};

public enum	EMiniGameEvent {
    NONE = 0,    
};

public enum EMiniGameStatus {
    EMINIGAME_WON = 0,
    EMINIGAME_LOST,
    EMINIGAME_RETREAT,
    EMINIGAME_TIMEOUT,
};
