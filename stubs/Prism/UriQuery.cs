// Stand-in for Prism 4 (Microsoft.Practices.Prism), which no registry serves: only the members the backup program calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Microsoft.Practices.Prism
{
    /// <summary>
    /// The name/value pairs of a navigation URI's query. ToString gives "?a=1&amp;b=2", escaped.
    /// </summary>
    public class UriQuery : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> entries = new List<KeyValuePair<string, string>>();

        public UriQuery()
        {
        }

        public UriQuery(string query)
        {
            if (string.IsNullOrEmpty(query))
                return;
            foreach (string pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string name = equals < 0 ? pair : pair.Substring(0, equals);
                string value = equals < 0 ? string.Empty : pair.Substring(equals + 1);
                Add(Uri.UnescapeDataString(name), Uri.UnescapeDataString(value));
            }
        }

        /// <summary>The first value under the name, or null.</summary>
        public string this[string key]
        {
            get
            {
                foreach (var entry in entries)
                {
                    if (string.Equals(entry.Key, key, StringComparison.Ordinal))
                        return entry.Value;
                }
                return null;
            }
        }

        public void Add(string name, string value)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            entries.Add(new KeyValuePair<string, string>(name, value ?? string.Empty));
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            if (entries.Count == 0)
                return string.Empty;
            var builder = new StringBuilder("?");
            for (int i = 0; i < entries.Count; i++)
            {
                if (i > 0)
                    builder.Append('&');
                builder.Append(Uri.EscapeDataString(entries[i].Key)).Append('=').Append(Uri.EscapeDataString(entries[i].Value));
            }
            return builder.ToString();
        }
    }
}
