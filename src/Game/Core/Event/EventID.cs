namespace Game.Core.Event
{
    /// <summary>
    /// The events posted on the EventBus.
    /// </summary>
    public enum EventID
    {
        SceneExit,
        ChangeVolume,
        VolumeMute,
        CloseGameTime
    }

    /// <summary>
    /// Handles a posted event.
    /// </summary>
    public delegate void EventHandler(EventParameters parameters);
}
