namespace Game.GameModule
{
    /// <summary>
    /// The state of a match; the server's game_state carries these values.
    /// </summary>
    public enum GameState
    {
        Game_Normal,
        Game_Start,
        Game_OneDie,
        Game_LastGame,
        Game_End
    }

    /// <summary>
    /// The apples of the reward mode.
    /// </summary>
    public enum AppleType
    {
        Apple_Normal,
        Apple_Diamond
    }
}
