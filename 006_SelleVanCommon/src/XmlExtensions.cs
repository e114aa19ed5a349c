/*
 * Extension methods that read typed attribute values from an XElement, each falling back to a
 * default when the attribute is missing or will not parse, plus a conditional attribute adder.
 * Attribute names are looked up without a namespace.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace SelleVan.Common
{
	public static class XMLExtensions
    {
        public static void AddAttribute(this XElement element, string name, object attribute, bool condition)
        {
            if (condition && element != null)
            {
                // Adding a name the element already has throws.
                element.Add(new XAttribute(name, attribute));
            }
        }

		public static string GetAttribute(this XElement element, string name, string defaultValue = "")
        {
            XAttribute attr = element.Attribute(name);
            return (attr != null) ? attr.Value : defaultValue;
		}

        public static int GetIntAttribute(this XElement element, string name, int defaultValue = 0)
        {
            int n;
            XAttribute attr = element.Attribute(name);
            // Parses in the current culture; a value such as 12.5 gives the default.
            return (attr != null && int.TryParse(attr.Value, out n)) ? n : defaultValue;
        }

        public static long GetLongAttribute(this XElement element, string name, long defaultValue = 0)
        {
            long n;
            XAttribute attr = element.Attribute(name);
            return (attr != null && long.TryParse(attr.Value, out n)) ? n : defaultValue;
        }

        public static double GetDoubleAttribute(this XElement element, string name, double defaultValue = 0)
        {
            double n;
            XAttribute attr = element.Attribute(name);
            // Invariant culture with NumberStyles.Any, so 1,234.5 reads as 1234.5 on any machine.
            return (attr != null && double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out n)) ? n : defaultValue;
        }

        public static bool GetBoolAttribute(this XElement element, string name, bool defaultValue = false)
        {
            bool b;
            XAttribute attr = element.Attribute(name);
            // Accepts True or false in any case, but not 1 or yes.
            return (attr != null && bool.TryParse(attr.Value, out b)) ? b : defaultValue;
        }

        public static T GetEnumAttribute<T>(this XElement element, string name, T defaultValue) where T : struct
        {
            T e;
            XAttribute attr = element.Attribute(name);
            // Case-sensitive; a numeric string such as 42 parses even if no member has that value.
            return (attr != null && Enum.TryParse(attr.Value, out e)) ? e : defaultValue;
        }
    }
}
