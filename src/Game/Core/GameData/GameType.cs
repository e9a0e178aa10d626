namespace Game.Core.GameData
{
    /// <summary>
    /// The current game mode; Game_PVE is 0.
    /// </summary>
    public enum GameType
    {
        Game_PVE,
        Game_PVP,
        Game_PVE_like_PVP,
        Game_Reward
    }
}
