namespace Game.Core.Net
{
    /// <summary>
    /// The message bytes of one frame received from the game server.
    /// </summary>
    public class GameResponse
    {
        public byte[] ProtobufBody;

        public GameResponse(byte[] body)
        {
            ProtobufBody = body;
        }
    }
}
