/// <summary>
/// A panel that UICanvasManager shows and hides.
/// </summary>
public interface IPanel
{
    void ShowPanel();

    void HidePanel(bool destroyAfterAnimation = true);
}
