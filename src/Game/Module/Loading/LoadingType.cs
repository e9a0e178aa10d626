namespace Game.Module.Loading
{
    /// <summary>
    /// The loading overlay's styles.
    /// </summary>
    public enum LoadingType
    {
        Normal,
        Match,
        Progress
    }
}
