// Stand-in for the NMT transcoder COM library: a property container. It holds every property whose
// name starts with its prefix, writable and unrestricted unless the container lists the values it
// supports, and keeps the values it is given; a property never set reads as null. Limits the
// container set itself are read-only.
using System;
using System.Collections.Generic;

namespace NMTTranscoderLib
{
    internal class NMProfilePropertyContainer : INMProfilePropertyContainer
    {
        private readonly string _prefix;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly HashSet<string> _readOnly = new HashSet<string>();
        private readonly Dictionary<string, SupportedValues> _lists = new Dictionary<string, SupportedValues>();

        public NMProfilePropertyContainer(string prefix)
        {
            _prefix = prefix;
        }

        internal void Set(string name, object value)
        {
            _values[name] = value;
            _readOnly.Add(name);
        }

        /// <summary>
        /// The values the property supports.
        /// </summary>
        internal void SetList(string name, IEnumerable<object> values)
        {
            _lists[name] = new SupportedValues(new List<object>(values));
        }

        public bool get_IsPropertySupported(string name)
        {
            return name != null && name.StartsWith(_prefix, StringComparison.Ordinal);
        }

        public bool get_IsPropertyReadOnly(string name)
        {
            return _readOnly.Contains(name);
        }

        public object get_PropertyValue(string name)
        {
            Check(name);
            object value;
            return _values.TryGetValue(name, out value) ? value : null;
        }

        public void set_PropertyValue(string name, object value)
        {
            Check(name);
            if (_readOnly.Contains(name))
            {
                throw new InvalidOperationException(name + " is read-only");
            }
            _values[name] = value;
        }

        public INMProfilePropertyValues get_CurrentValues(string name)
        {
            Check(name);
            SupportedValues list;
            return _lists.TryGetValue(name, out list) ? list : SupportedValues.Unrestricted;
        }

        /// <summary>The values a property supports; without a list, any value.</summary>
        private sealed class SupportedValues : INMProfilePropertyValues, INMVariantList
        {
            internal static readonly SupportedValues Unrestricted = new SupportedValues(null);

            private readonly List<object> _values;

            public SupportedValues(List<object> values)
            {
                _values = values;
            }

            public string RestrictionType
            {
                get { return _values == null ? "RestrictionType.Infinite" : "RestrictionType.List"; }
            }

            public INMVariantList ValueList
            {
                get { return _values == null ? null : this; }
            }

            public object Min
            {
                get { return null; }
            }

            public object Max
            {
                get { return null; }
            }

            public object Alignment
            {
                get { return null; }
            }

            public int Count
            {
                get { return _values.Count; }
            }

            public object get_ValueByIndex(int index)
            {
                return _values[index];
            }
        }

        private void Check(string name)
        {
            if (!get_IsPropertySupported(name))
            {
                throw new ArgumentException(name + " is not a property of this container", "name");
            }
        }
    }
}
