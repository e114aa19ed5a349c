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

        /// <summary>
        /// The value as an int (numbers and text in the invariant culture); 0 when not held or no number.
        /// </summary>
        public int GetInt32(IPropertyKey key)
        {
            return (int)GetDouble(key);
        }

        /// <summary>
        /// The value as a double (numbers and text in the invariant culture); 0 when not held or no number.
        /// </summary>
        public double GetDouble(IPropertyKey key)
        {
            object value = TryGetObject(key);
            if (value == null || value is DateTime || value is byte[] || value is Dimension)
            {
                return 0;
            }
            double result;
            return double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        /// <summary>
        /// The value as a width and height; a text "W x H" (or "W:H") is read too. Empty when not held.
        /// </summary>
        public Dimension GetDimension(IPropertyKey key)
        {
            object value = TryGetObject(key);
            if (value is Dimension)
            {
                return (Dimension)value;
            }
            var text = value as string;
            if (text != null)
            {
                string[] parts = text.Split('x', 'X', ':');
                int width, height;
                if (parts.Length == 2 && int.TryParse(parts[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out width)
                    && int.TryParse(parts[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out height))
                {
                    return new Dimension { Width = width, Height = height };
                }
            }
            return new Dimension();
        }

        public void SetDouble(IPropertyKey key, double value)
        {
            values[Checked(key)] = value;
        }

        public void SetInt32(IPropertyKey key, int value)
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
