namespace Game.Module.ReLogin
{
    /// <summary>
    /// How the relogin panel tries again: on the player's tap or by itself.
    /// </summary>
    public enum ReLoginType
    {
        Manual,
        Auto
    }
}
