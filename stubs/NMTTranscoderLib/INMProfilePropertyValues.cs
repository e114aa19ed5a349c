// Stand-in for the NMT transcoder COM library: the supported values of a profile property.
using System;

namespace NMTTranscoderLib
{
    public interface INMProfilePropertyValues
    {
        string RestrictionType { get; }

        INMVariantList ValueList { get; }

        object Min { get; }

        object Max { get; }

        object Alignment { get; }
    }
}
