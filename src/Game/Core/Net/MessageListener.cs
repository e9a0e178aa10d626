namespace Game.Core.Net
{
    /// <summary>
    /// Handles one frame received from the game server.
    /// </summary>
    public delegate void MessageListener(ushort cmdID, GameResponse resp);
}
