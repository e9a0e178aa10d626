/// <summary>
/// Registers a module's socket and event listeners.
/// </summary>
public interface IProxy
{
    void ProxyAddListener();
}
