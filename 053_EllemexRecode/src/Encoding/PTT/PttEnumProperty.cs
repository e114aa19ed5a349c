using System;
using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding.PTT
{
    /// <summary>
    /// A property whose transcoder value is the name of an enum value.
    /// </summary>
    public class PttEnumProperty<T> : PttEncoderProperty<T> where T : struct
    {
        public PttEnumProperty(INMProfilePropertyContainer container, string propertyName)
            : base(container, propertyName)
        {
        }

        protected override T Convert(object value)
        {
            T result;
            return Enum.TryParse(System.Convert.ToString(value), true, out result) ? result : default(T);
        }

        protected override object ConvertBack(T value)
        {
            return value.ToString();
        }
    }
}
