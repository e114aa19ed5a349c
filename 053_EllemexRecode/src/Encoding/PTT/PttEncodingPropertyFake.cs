/*
 * Reports one fixed value as a supported, read-only property whose only allowed value is that one,
 * offered as a one-item list.
 */
using System.Collections.Generic;
using Ellemex.Recode.CommonContracts.Encoding;

namespace Ellemex.Recode.Encoding.PTT
{
    /// <summary>
    /// A property the transcoder does not hold: it reports one fixed value and takes no other.
    /// </summary>
    public class PttEncodingPropertyFake<T> : EncoderPropertyBase<T>
    {
        private readonly T _value;

        public PttEncodingPropertyFake(T value)
        {
            _value = value;
            IsSupported = true;
            IsReadOnly = true;
        }

        public override T Value
        {
            get { return _value; }
            // Writes are dropped, so the value never changes after construction.
            set { }
        }

        public override PropertyRestriction Restriction
        {
            get { return PropertyRestriction.List; }
        }

        public override SupportedValueRange<T> SupportedRange
        {
            // No range is given because the restriction is List; RangeHelpers.IsValueInRange
            // answers false for it.
            get { return null; }
        }

        public override IEnumerable<T> SupportedValues
        {
            get { return new List<T> { _value }; }
        }
    }
}
