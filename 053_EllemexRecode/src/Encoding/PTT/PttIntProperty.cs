/*
 * An int property that reads container values through System.Convert.ToInt32, so values boxed as
 * other numeric types are accepted as well. When the container reports a range restriction, it
 * checks candidate values against SupportedRange through RangeHelpers, and otherwise it defers to
 * the base check.
 */
using System;

using NMTTranscoderLib;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;

namespace Ellemex.Recode.Encoding.PTT
{
    public class PttIntProperty : PttEncoderProperty<int>
    {
        protected override int Convert(object value)
        {
            return System.Convert.ToInt32(value);
        }

        protected override object ConvertBack(int value)
        {
            return value;
        }

        public override bool SupportsValue(int value)
        {
            if (Restriction != PropertyRestriction.Range)
                return base.SupportsValue(value);
            return RangeHelpers.IsValueInRange(SupportedRange, value);
        }

        public PttIntProperty(INMProfilePropertyContainer container, string propertyName)
            : base(container, propertyName)
        {
        }
    }
}
