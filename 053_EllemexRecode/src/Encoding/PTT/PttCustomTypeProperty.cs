/*
 * Turns raw values of the named transcoder property on the container into T2 and back, handing
 * each conversion in either direction to the converter given at construction; T1 only types that
 * converter.
 */
using System;
using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding.PTT
{
    /// <summary>
    /// A property whose transcoder values map to typed values through a converter table.
    /// </summary>
    public class PttCustomTypeProperty<T1, T2> : PttEncoderProperty<T2>
    {
        private readonly PropertyConverter<T1, T2> _converter;

        public PttCustomTypeProperty(INMProfilePropertyContainer container, string propertyName, PropertyConverter<T1, T2> converter)
            : base(container, propertyName)
        {
            _converter = converter;
        }

        protected override T2 Convert(object value)
        {
            return _converter.Convert(value);
        }

        protected override object ConvertBack(T2 value)
        {
            return _converter.ConvertBack(value);
        }
    }
}
