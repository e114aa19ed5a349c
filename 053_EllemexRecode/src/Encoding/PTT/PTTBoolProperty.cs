/*
 * Maps a boolean onto the integer values the container holds. Any value that
 * System.Convert.ToInt64 accepts reads as true when nonzero, and writes go out as 1 or 0.
 */
using System;

using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding.PTT
{
    public class PttBoolProperty : PttEncoderProperty<bool>
    {
        protected override bool Convert(object value)
        {
            return System.Convert.ToInt64(value) != 0;
        }

        protected override object ConvertBack(bool value)
        {
            return (value ? 1 : 0);
        }

        #region Constructor

        public PttBoolProperty(INMProfilePropertyContainer container, string propertyName)
            : base(container, propertyName)
        {
        }
        #endregion
    }
}
