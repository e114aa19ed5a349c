using System;
using NMTTranscoderLib;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;

namespace Ellemex.Recode.Encoding.PTT
{
    public class PttDoubleProperty : PttEncoderProperty<double>
    {
        protected override double Convert(object value)
        {
            return System.Convert.ToDouble(value);
        }

        protected override object ConvertBack(double value)
        {
            return value;
        }

        public PttDoubleProperty(INMProfilePropertyContainer container, string propertyName)
            : base(container, propertyName)
        {
        }
    }
}
