/// <summary>
/// Shared enums for game mode, overall game state, pillar behaviour types and time of day.
/// </summary>
public enum GameModes
{
    PERSIST,
    ROLLING
}

/// <summary>
/// Pillars, the player and the lighting update only in Active; the menu routines set Transitioning
/// during fades.
/// </summary>
public enum GameState
{
    Active,
    Paused,
    Transitioning,
    MainMenu,
    GameOver
}

public enum PillarTypes
{
    Close,
    Far,
    OneUse,
    Starting,
    Goal,
    Used,
    Tick,
    Static,
    TimeToggle
}

public enum ToD
{
    Night,
    Morning,
    Day,
    Evening
}
