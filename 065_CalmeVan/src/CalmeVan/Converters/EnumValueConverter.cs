/*
 * A TypeConverter that turns a string into a value of enum T, matching names case-insensitively
 * through Enum.Parse. The static constructor asserts that T is an enum when the type is first
 * used.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Diagnostics;

namespace CalmeVan.Converters
{
    public class EnumValueConverter<T> : TypeConverter where T : struct
    {
        static EnumValueConverter() { Trace.Assert(typeof(T).IsEnum, "EnumValueConverter applied to wrong type!"); }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        { return Type.GetTypeCode(sourceType) == TypeCode.String; }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string svalue = value as string;
            if (null != svalue)
                return (T)Enum.Parse(typeof(T), svalue, true);

            // Non-string input is reported through Trace.Fail and yields null.
            Trace.Fail("Invokation of EnumValueConverter:ConvertFrom(..., object) with illegal object");
            return null;
        }
    }
}
