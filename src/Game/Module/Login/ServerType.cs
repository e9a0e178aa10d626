namespace Game.Module.Login
{
    /// <summary>
    /// Keys of LoginModule's server addresses.
    /// </summary>
    public enum ServerType
    {
    }
}
