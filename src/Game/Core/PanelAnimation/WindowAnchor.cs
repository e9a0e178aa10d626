namespace Game.Core.PanelAnimation
{
    /// <summary>
    /// The screen edge a panel slides in from.
    /// </summary>
    public enum WindowAnchor
    {
        Left,
        Right,
        Top,
        Bottom
    }
}
