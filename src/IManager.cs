/// <summary>
/// A manager that GameManager sets up once at start.
/// </summary>
public interface IManager
{
    void Init();
}
