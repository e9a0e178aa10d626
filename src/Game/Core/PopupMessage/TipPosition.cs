namespace Game.Core.PopupMessage
{
    /// <summary>
    /// Where a toast tip is shown on the screen.
    /// </summary>
    public enum TipPosition
    {
        Top,
        Middle,
        Bottom
    }
}
