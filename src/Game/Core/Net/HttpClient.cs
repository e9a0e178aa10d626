namespace Game.Core.Net
{
    /// <summary>
    /// Constants of the raw HTTP writer.
    /// </summary>
    public static class HttpClient
    {
        /// <summary>
        /// The line end HTTP requires: CR LF.
        /// </summary>
        public static readonly byte[] Eol = { 13, 10 };
    }
}
