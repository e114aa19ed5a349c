// Stand-in for the NMT transcoder COM library: named properties of a profile.
using System;

namespace NMTTranscoderLib
{
    public interface INMProfilePropertyContainer
    {
        bool get_IsPropertySupported(string name);

        bool get_IsPropertyReadOnly(string name);

        object get_PropertyValue(string name);

        void set_PropertyValue(string name, object value);

        INMProfilePropertyValues get_CurrentValues(string name);
    }
}
