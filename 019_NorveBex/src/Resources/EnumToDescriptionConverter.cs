/*
 * WPF value converter that shows an enum member as the text of its DescriptionAttribute. It falls
 * back to the value itself when no field matches or the field has no attribute. Parse offers the
 * same lookup as a plain string call.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using System.ComponentModel;
using System.Linq;

namespace NorveBex.Resources
{
    public class EnumToDescriptionConverter : IValueConverter
    {
        /// <summary>
        /// Looks up the public field named by the value's ToString, which for an enum member is
        /// that member's static field. Example: a member marked [Description("Stand by")] becomes
        /// "Stand by". A combined flags value such as "A, B" matches no field and is returned
        /// unchanged. A member without the attribute makes GetDescription throw, and the catch
        /// turns that into the unchanged value.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value == null)
                {
                    return string.Empty;
                }
                string val = value.ToString();
                if (string.IsNullOrEmpty(val))
                {
                    return string.Empty;
                }
                ICustomAttributeProvider field = value.GetType().GetField(val);
                if (field == null)
                {
                    return value;
                }
                return GetDescription(field);
            }
            catch (Exception)
            {
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public static string Parse(object value)
        {
            // Convert may return the original non-string value, which is then turned into text.
            return System.Convert.ToString(new EnumToDescriptionConverter().Convert(value, null, null, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Looks only at attributes declared on the item itself, since inherit is false, and takes
        /// the first DescriptionAttribute. Here a missing attribute is an error, unlike in Convert.
        /// </summary>
        public static string GetDescription(ICustomAttributeProvider item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            var attr = item.GetCustomAttributes(typeof(DescriptionAttribute), false).OfType<DescriptionAttribute>()
                .FirstOrDefault();
            if (attr != null)
            {
                return attr.Description;
            }
            throw new ArgumentException("Item does not have a DescrtiptionAttribute: " + item);
        
        }
    }
}
