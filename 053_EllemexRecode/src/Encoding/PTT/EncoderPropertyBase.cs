using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Recode.CommonContracts.Encoding;

namespace Ellemex.Recode.Encoding.PTT
{
    /// <summary>
    /// The common rules of an encoder property: a list restriction takes the listed values, a
    /// range restriction the values from Min to Max, an unrestricted property any value, an
    /// unsupported one none.
    /// </summary>
    public abstract class EncoderPropertyBase<T> : IEncoderProperty<T>
    {
        public abstract T Value { get; set; }

        public virtual bool IsSupported { get; protected set; }

        public virtual bool IsReadOnly { get; protected set; }

        public abstract PropertyRestriction Restriction { get; }

        public abstract SupportedValueRange<T> SupportedRange { get; }

        public abstract IEnumerable<T> SupportedValues { get; }

        public virtual bool SupportsValue(T value)
        {
            if (!IsSupported)
            {
                return false;
            }
            switch (Restriction)
            {
                case PropertyRestriction.List:
                    return SupportedValues != null && SupportedValues.Contains(value);
                case PropertyRestriction.Range:
                    var range = SupportedRange;
                    if (range == null)
                    {
                        return false;
                    }
                    var comparer = Comparer<T>.Default;
                    return comparer.Compare(value, range.Min) >= 0 && comparer.Compare(value, range.Max) <= 0;
                case PropertyRestriction.Unsupported:
                    return false;
                default:
                    return true;
            }
        }

        public bool SetValueIfSupported(T value)
        {
            if (IsReadOnly || !SupportsValue(value))
            {
                return false;
            }
            Value = value;
            return true;
        }
    }
}
