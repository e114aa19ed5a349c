using System;
using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding.PTT
{
    public class PttLongProperty : PttEncoderProperty<long>
    {
        public PttLongProperty(INMProfilePropertyContainer container, string propertyName)
            : base(container, propertyName)
        {
        }

        protected override long Convert(object value)
        {
            return System.Convert.ToInt64(value);
        }

        protected override object ConvertBack(long value)
        {
            return value;
        }
    }
}
