using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Ellemex.Library
{
    /// <summary>
    /// Reads a list of enum values from text such as "Image, Video" (names in any case), e.g. for
    /// a property set in XAML.
    /// </summary>
    public class EnumValueListConverter<T> : TypeConverter where T : struct
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }
            var values = new List<T>();
            foreach (string name in text.Split(','))
            {
                values.Add((T)Enum.Parse(typeof(T), name.Trim(), true));
            }
            return values;
        }
    }
}
