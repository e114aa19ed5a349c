/*
 * Lets a string, such as a XAML attribute value, be turned into a member of enum T by name,
 * ignoring letter case.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;

namespace BackItUp.Infrastructure.Converters
{
    public class EnumValueConverter<T> : TypeConverter where T : struct
    {
        static EnumValueConverter()
        {
            // Runs once per closed generic type; a non-enum T only raises a trace failure, so the
            // converter can still be created.
            if (!typeof(T).IsEnum)
                Trace.Fail("EnumValueConverter applied to wrong type!");
        }
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (Type.GetTypeCode(sourceType) == TypeCode.String);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // A name that is not a member of T makes Enum.Parse throw. Non-string input
                // reaches the trace failure and yields null.
                return Enum.Parse(typeof(T), (string)value, true);
            }
            Trace.Fail("Invokation of EnumValueConverter:ConvertFrom(..., object) with illegal object");
            return null;
        }
    }
}
