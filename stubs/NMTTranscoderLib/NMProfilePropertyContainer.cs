// Stand-in for the NMT transcoder COM library: a property container. It holds every property whose
// name starts with its prefix, unrestricted and writable, and keeps the values it is given; a
// property never set reads as null. Limits the container set itself are read-only.
using System;
using System.Collections.Generic;

namespace NMTTranscoderLib
{
    internal class NMProfilePropertyContainer : INMProfilePropertyContainer, INMProfilePropertyValues
    {
        private readonly string _prefix;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly HashSet<string> _readOnly = new HashSet<string>();

        public NMProfilePropertyContainer(string prefix)
        {
            _prefix = prefix;
        }

        internal void Set(string name, object value)
        {
            _values[name] = value;
            _readOnly.Add(name);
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
            return this;
        }

        public string RestrictionType
        {
            get { return "RestrictionType.Infinite"; }
        }

        public INMVariantList ValueList
        {
            get { return null; }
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

        private void Check(string name)
        {
            if (!get_IsPropertySupported(name))
            {
                throw new ArgumentException(name + " is not a property of this container", "name");
            }
        }
    }
}
