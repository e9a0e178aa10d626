// Stand-in for the Unity engine: WWW, WWWForm and Ping over real .NET networking.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>An HTTP request on a background task; a coroutine waits on it with `yield return www`.</summary>
    public class WWW : IEnumerator, IDisposable
    {
        private static readonly HttpClient client = new HttpClient();

        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private volatile bool done;
        private byte[] body;
        private string failure;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        /// <summary>GET when postData is null, otherwise POST of postData with the given headers.</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
            }
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                    {
                        request.Content.Headers.Remove(header.Key);
                        request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
            }
            Task.Run(() => Send(request));
        }

        public string url { get; }

        public bool isDone => done;

        /// <summary>Null on success; the HTTP status line or the exception message on failure.</summary>
        public string error => done ? failure : null;

        public byte[] bytes => done ? body ?? new byte[0] : new byte[0];

        public string text => Encoding.UTF8.GetString(bytes);

        /// <summary>
        /// Unity reports download progress between 0 and 1 as data arrives; this stub gives 0 until
        /// the request finishes and then jumps straight to 1.
        /// </summary>
        public float progress => done ? 1f : 0f;

        /// <summary>The image in the reply; bytes that are no image give Unity's 8x8 stand-in texture.</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(8, 8);
                t.LoadImage(bytes);
                return t;
            }
        }

        public object Current => null;

        /// <summary>Keeps the waiting coroutine waiting until the request is done.</summary>
        public bool MoveNext()
        {
            return !done;
        }

        public void Reset()
        {
        }

        public void Dispose()
        {
            cancel.Cancel();
        }

        private async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token))
                {
                    body = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            done = true;
        }
    }

    /// <summary>Form fields sent URL-encoded, or as multipart/form-data once binary data is added.</summary>
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        private readonly List<(string name, byte[] data, string fileName, string mimeType)> files = new List<(string, byte[], string, string)>();
        private readonly string boundary = Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            files.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            { "Content-Type", files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=" + boundary }
        };

        public byte[] data
        {
            get
            {
                if (files.Count == 0)
                {
                    List<string> pairs = fields.ConvertAll(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value));
                    return Encoding.UTF8.GetBytes(string.Join("&", pairs));
                }
                MemoryStream stream = new MemoryStream();
                foreach (KeyValuePair<string, string> f in fields)
                {
                    Write(stream, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
                }
                foreach (var f in files)
                {
                    Write(stream, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"; filename=\"" + f.fileName
                        + "\"\r\nContent-Type: " + f.mimeType + "\r\n\r\n");
                    stream.Write(f.data, 0, f.data.Length);
                    Write(stream, "\r\n");
                }
                Write(stream, "--" + boundary + "--\r\n");
                return stream.ToArray();
            }
        }

        private static void Write(MemoryStream stream, string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s);
            stream.Write(b, 0, b.Length);
        }
    }

    /// <summary>An ICMP echo on a background task; time is the round trip in ms, or -1 on failure.</summary>
    public class Ping
    {
        private volatile bool done;
        private int roundTrip = -1;

        public Ping(string address)
        {
            this.ip = address;
            if (string.IsNullOrEmpty(address))
            {
                return;
            }
            Task.Run(() =>
            {
                try
                {
                    using (System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping())
                    {
                        System.Net.NetworkInformation.PingReply reply = ping.Send(address);
                        if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
                        {
                            roundTrip = (int)reply.RoundtripTime;
                        }
                    }
                }
                catch (Exception)
                {
                    roundTrip = -1;
                }
                done = true;
            });
        }

        public string ip { get; }

        public bool isDone => done;

        public int time => done ? roundTrip : -1;

        /// <summary>The .NET ping is released when its reply arrives, so nothing is left to free.</summary>
        public void DestroyPing()
        {
        }
    }
}
