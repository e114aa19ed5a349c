using System;
using System.Collections.Generic;
using System.Globalization;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Properties of one media object, held by key, e.g. to be stored by the metadata provider.
    /// </summary>
    public class PropertyContainer : IPropertyContainer
    {
        private readonly Dictionary<IPropertyKey, object> values = new Dictionary<IPropertyKey, object>();

        /// <summary>
        /// The keys of the held properties.
        /// </summary>
        public IEnumerable<IPropertyKey> Keys
        {
            get { return values.Keys; }
        }

        public bool HasProperty(IPropertyKey key)
        {
            return values.ContainsKey(Checked(key));
        }

        public object TryGetObject(IPropertyKey key)
        {
            object value;
            return values.TryGetValue(Checked(key), out value) ? value : null;
        }

        /// <summary>
        /// The value as text (numbers and dates in the invariant culture); null when not held.
        /// </summary>
        public string GetString(IPropertyKey key)
        {
            object value = TryGetObject(key);
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public void SetString(IPropertyKey key, string value)
        {
            values[Checked(key)] = value;
        }

        /// <summary>
        /// The value as a time; DateTime.MinValue when not held or no time.
        /// </summary>
        public DateTime GetTimestamp(IPropertyKey key)
        {
            object value = TryGetObject(key);
            if (value is DateTime)
            {
                return (DateTime)value;
            }
            DateTime parsed;
            var text = value as string;
            return text != null && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out parsed) ? parsed : DateTime.MinValue;
        }

        public void SetDouble(IPropertyKey key, double value)
        {
            values[Checked(key)] = value;
        }

        public void SetBytes(IPropertyKey key, byte[] value)
        {
            values[Checked(key)] = value;
        }

        public void SetObject(IPropertyKey key, object value)
        {
            values[Checked(key)] = value;
        }

        public void Remove(IPropertyKey key)
        {
            values.Remove(Checked(key));
        }

        private static IPropertyKey Checked(IPropertyKey key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            return key;
        }
    }
}
