/*
 * Lets markup write a list of buttons as text and turns it into an array of button ids.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Ellemex.Framework.UXLibrary.Controls;

namespace Ellemex.Framework.UXLibrary.Converters
{
    /// <summary>
    /// Reads a comma separated list of button ids, e.g. "Ok,Cancel", as PredefinedButtonId[].
    /// </summary>
    public class PredefinedButtonsConverter : TypeConverter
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
            // Splits on commas and spaces and drops empty pieces, so "Ok, Cancel" gives Ok and
            // Cancel. Names match case-insensitively, and an unknown name makes Enum.Parse throw
            // ArgumentException.
            return text.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(id => (PredefinedButtonId)Enum.Parse(typeof(PredefinedButtonId), id, true))
                .ToArray();
        }
    }
}
