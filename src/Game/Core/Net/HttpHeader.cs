namespace Game.Core.Net
{
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// HTTP header collection
    /// </summary>
    public class HttpHeader
    {
        /// <summary>
        /// Keys are stored lower-cased and trimmed, so any casing finds the same list. Each name
        /// keeps all of its values in insertion order.
        /// </summary>
        private readonly Dictionary<string, List<string>> _headers = new Dictionary<string, List<string>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpHeader"/> class.
        /// </summary>
        public HttpHeader()
        {
        }

        /// <summary>
        /// Adds the header.
        /// </summary>
        /// <param name="name">Header name.</param>
        /// <param name="value">Value.</param>
        public void AddHeader(string name, string value)
        {
            // Both name and value are normalised before use, so a null name or value throws here.
            name = name.ToLower().Trim();
            value = value.Trim();

            if (!_headers.ContainsKey(name))
            {
                _headers[name] = new List<string>();
            }

            _headers[name].Add(value);
        }

        /// <summary>
        /// Adds the header.
        /// </summary>
        /// <param name="line">Line.</param>
        public void AddHeader(string line)
        {
            // Splits at the first colon only, so "Host: a:80" gives name "Host" and value "a:80".
            // Lines without a colon are dropped silently.
            int index = line.IndexOf(':');

            if (index == -1)
            {
                return;
            }

            string[] parts = new string[2];
            parts[0] = line.Substring(0, index).Trim();
            parts[1] = line.Substring(index + 1).Trim();

            this.AddHeader(parts[0], parts[1]);
        }

        /// <summary>
        /// Sets the header. If matched names are found, remove the first and override it.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="value">Value.</param>
        public void SetHeader(string name, string value)
        {
            name = name.ToLower().Trim();
            value = value.Trim();

            if (!_headers.ContainsKey(name))
            {
                _headers[name] = new List<string>();
            }

            // Replaces every earlier value for the name, not only the first, so exactly one value
            // is left.
            _headers[name].Clear();
            _headers[name].TrimExcess();
            _headers[name].Add(value);
        }

        /// <summary>
        /// Flat out all headers
        /// </summary>
        /// <returns>List of headers in plain`name: value` form</returns>
        public List<string> GetHeaders()
        {
            List<string> list = new List<string>();

            foreach (string name in _headers.Keys)
            {
                foreach (string value in _headers[name])
                {
                    list.Add(name + ": " + value);
                }
            }

            return list;
        }

        /// <summary>
        /// Gets the header entries.
        /// </summary>
        /// <returns>The header entries.</returns>
        /// <param name="name">Name of the key, case-insensitive and trimmed automatically.</param>
        public List<string> GetHeaders(string name)
        {
            name = name.ToLower().Trim();

            if (!_headers.ContainsKey(name))
            {
                return new List<string>();
            }

            // Returns the stored list itself, so changes the caller makes alter the header set. A
            // missing name gets a fresh empty list.
            return _headers[name];
        }

        /// <summary>
        /// Gets last header specified.
        /// </summary>
        /// <returns>The last value.</returns>
        /// <param name="name">Name.</param>
        public string GetHeader(string name)
        {
            name = name.ToLower().Trim();

            if (!_headers.ContainsKey(name))
            {
                // An empty string means "not present"; HttpRequest relies on this when it fills in
                // defaults.
                return string.Empty;
            }

            // When a name was added more than once, the last value wins.
            return _headers[name][_headers[name].Count - 1];
        }

        /// <summary>
        /// Removes all headers
        /// </summary>
        public void Clear()
        {
            _headers.Clear();
        }

        /// <summary>
        /// To the string format.
        /// </summary>
        /// <returns>As string</returns>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            foreach (string name in _headers.Keys)
            {
                foreach (string value in _headers[name])
                {
                    // Names go out lower-cased. Dictionary enumeration order is not guaranteed, so
                    // header order on the wire is not fixed.
                    builder.Append(name + ": " + value + "\r\n");
                }
            }

            return builder.ToString();
        }
    }
}
