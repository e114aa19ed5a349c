using System.Collections.Generic;

namespace Ellemex.Recode.CommonContracts.Encoding
{
    /// <summary>
    /// One setting of an encoder (width, bitrate, codec ...): its value, whether the encoder
    /// supports and lets it be changed, and which values it takes.
    /// </summary>
    public interface IEncoderProperty<T>
    {
        T Value { get; set; }

        bool IsSupported { get; }

        bool IsReadOnly { get; }

        PropertyRestriction Restriction { get; }

        SupportedValueRange<T> SupportedRange { get; }

        IEnumerable<T> SupportedValues { get; }

        bool SupportsValue(T value);

        /// <summary>
        /// Sets the value when the property is supported, writable and takes it; returns whether
        /// it was set.
        /// </summary>
        bool SetValueIfSupported(T value);
    }
}
