/*
 * A TypeConverter that turns a comma-separated string into a List of enum T values, parsing each
 * part case-insensitively. The static constructor asserts that T is an enum.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;

namespace CalmeVan.Converters
{
    public class EnumValueListConverter<T> : TypeConverter where T : struct
    {
        static EnumValueListConverter() { Trace.Assert(typeof(T).IsEnum, "EnumValueListConverter applied to wrong type!"); }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        { return Type.GetTypeCode(sourceType) == TypeCode.String; }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            string svalue = value as string;
            if (null != svalue)
            {
                IList<T> values = new List<T>();
                // For example "left,Right" yields [Left, Right]. Enum.Parse accepts spaces around
                // each name, but it throws on an empty part, such as the one after a trailing
                // comma.
                string[] tmp = svalue.Split(',');
                for (int i = 0; i < tmp.GetLength(0); i++)
                    values.Add((T)Enum.Parse(typeof(T), tmp[i], true));
                return values;
            }

            Trace.Fail("Invokation of EnumValueListConverter:ConvertFrom(..., object) with illegal object");
            return null;
        }
    }
}
