/// <summary>
/// A map layer's kind, which sets how far it follows the camera.
/// </summary>
public enum MapType
{
    Map_Background
}
