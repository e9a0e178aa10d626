namespace Game.Core.Net
{
    using System;
    using System.IO;
    using System.Text;
    using UnityEngine;
    using ICSharpCode.SharpZipLib.Zip;

    /// <summary>
    /// HTTP request abstraction
    /// </summary>
    public class HttpRequest
    {
        private const string Protocol = "HTTP/1.1";

        /// <summary>
        /// HTTP method used
        /// </summary>
        public string Method = "GET";

        /// <summary>
        /// Request header collection
        /// </summary>
        public HttpHeader Header = new HttpHeader();

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpRequest"/> class.
        /// </summary>
        public HttpRequest(string method, string uri, byte[] data = null)
        {
            this.Method = method;
            // A relative or malformed uri throws UriFormatException here.
            this.Uri = new Uri(uri);
            this.PostData = data;
        }

        /// <summary>
        /// Gets or sets the URI.
        /// </summary>
        /// <value>The URI.</value>
        public Uri Uri { get; set; }

        /// <summary>
        /// Gets or sets the raw data in POST format.
        /// </summary>
        /// <value>The raw data.</value>
        public byte[] PostData { get; set; }

        /// <summary>
        /// Writes to stream. Use for sending request.
        /// </summary>
        /// <param name="output">Output.</param>
        public void WriteToStream(Stream output)
        {
            // Host and Content-Length are written with SetHeader, so they replace any values the
            // caller set.
            this.Initialize();

            BinaryWriter writer = new BinaryWriter(output);

            // Request line, for example "GET /a?b=1 HTTP/1.1". Only the path and query are sent;
            // the host travels in the Host header.
            writer.Write(
                Encoding.ASCII.GetBytes(
                    this.Method.ToUpper() + " " + this.Uri.PathAndQuery + " " + Protocol));

            writer.Write(HttpClient.Eol);
            writer.Write(Encoding.UTF8.GetBytes(this.Header.ToString()));
            // The blank line ends the header block. The body follows directly after it.
            writer.Write(HttpClient.Eol);

            if ((this.PostData != null) && (this.PostData.Length > 0))
            {
                writer.Write(this.PostData);
            }
        }

        private void Initialize()
        {
            this.Header.SetHeader("Host", this.Uri.Authority);

            if ((this.PostData != null) && (this.PostData.Length > 0))
            {
                this.Header.SetHeader("Content-Length", this.PostData.Length.ToString());
            }

            // Defaults apply only when the caller set nothing, because GetHeader returns empty for
            // an absent name.
            if (this.Header.GetHeader("User-Agent") == string.Empty)
            {
                this.Header.SetHeader("User-Agent", "UnityWeb/1.0");
            }

            if (this.Header.GetHeader("Connection") == string.Empty)
            {
                this.Header.SetHeader("Connection", "close");
            }

            if (!string.IsNullOrEmpty(this.Uri.UserInfo))
            {
                // User info such as "user:pass" becomes "Basic dXNlcjpwYXNz".
                this.Header.SetHeader("Authorization", "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(this.Uri.UserInfo)));
            }
        }
    }
}
