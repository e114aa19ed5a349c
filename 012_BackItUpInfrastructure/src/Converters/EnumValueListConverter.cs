/*
 * Turns a comma-separated string of enum member names into an IList of enum T, matching each name
 * without regard to letter case.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;

namespace BackItUp.Infrastructure.Converters
{
    public class EnumValueListConverter<T> : TypeConverter where T : struct
    {
        static EnumValueListConverter()
        {
            // Checked once per closed generic type; a non-enum T is only reported through
            // Trace.Fail.
            if (!typeof(T).IsEnum)
                Trace.Fail("EnumValueListConverter applied to wrong type!");
        }
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (Type.GetTypeCode(sourceType) == TypeCode.String);
        }
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                IList<T> list = new List<T>();
                // Each comma-separated piece is parsed on its own, so "Backup,restore" gives a
                // two-item list. An empty piece, as in "A,,B" or an empty input string, is not a
                // member name, so Enum.Parse throws and no list is returned.
                string[] strList = ((string)value).Split(new char[] { ',' });

                for (int i = 0; i < strList.GetLength(0); i++)
                {
                    list.Add((T)Enum.Parse(typeof(T), strList[i], true));
                }
                return list;
            }
            Trace.Fail("Invokation of EnumValueListConverter:ConvertFrom(..., object) with illegal object");
            return null;
        }
    }
}
