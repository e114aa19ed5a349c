using System;
using System.IO;
using System.Xml.Serialization;

namespace DesktopClientLib.ServiceHttpClient
{
    /// <summary>
    ///     Service query parameters issued by service client.
    /// </summary>
    public class ServiceQueryParams
    {
        /// <summary>
        /// Holds the already-encoded query without a leading "?".
        /// </summary>
        private String query = "";

        public ServiceQueryParams()
        {
        }

        /// Add a key/value to query parameters.
        public void Add(String key, String value)
        {
            // A null value drops the whole pair, so the key is not sent at all.
            if (value != null)
            {
                if (query.Length > 0)
                {
                    query += "&";
                }
                // Both key and value are escaped. E.g. Add("path", "/sdcard/My File") appends
                // "path=%2Fsdcard%2FMy%20File".
                query = query + Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(value);
            }
        }

        /// Add a key/value to query parameters with a Boolean value.
        public void Add(String key, Boolean value)
        {
            // Sent in lower case as "true" or "false".
            Add(key, value ? "true" : "false");
        }

        /// Add a key/value to query parameters with an integer number value.
        public void Add(String key, Int32 value)
        {
            Add(key, value.ToString());
        }

        /// Add a key/value to query parameters with a 64-bit integer value.
        public void Add(String key, Int64 value)
        {
            Add(key, value.ToString());
        }

        /// Add a key/value to query parameters with an object of visible fields and properties.
        public void Add<T>(String key, T value)
        {
            // Types without a specific overload are sent as their XML serialization. A null value
            // adds nothing.
            if (value != null)
            {
                StringWriter sw = new StringWriter();
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                xmlSerializer.Serialize(sw, value);
                Add(key, sw.ToString());
            }
        }

        /// Get the full query string.
        public String getQueryString()
        {
            return query;
        }
    }
}
