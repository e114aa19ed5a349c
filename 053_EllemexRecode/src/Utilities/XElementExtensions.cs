/*
 * Converts attribute text of LINQ to XML elements into typed values, falling back to a
 * caller-supplied default. It also turns a string list into, and back out of, a named element with
 * one Item child per entry. The typed Get helpers all route through the generic GetAttribute.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Ellemex.Recode.Utilities
{
    /// <summary>
    /// Reads settings from the attributes of an element: a missing or unreadable attribute gives
    /// the default the caller passes. Lists are child elements of one element, one Item each.
    /// </summary>
    public static class XElementExtensions
    {
        /// <summary>
        /// Enums are parsed by name, ignoring case, and numeric text parses too. Other types go
        /// through Convert.ChangeType with the invariant culture, so "1.5" reads the same on every
        /// locale. Any parse or conversion exception yields the default; for example, "abc" for an
        /// int attribute returns defaultValue.
        /// </summary>
        public static T GetAttribute<T>(this XElement element, string name, T defaultValue)
        {
            var attribute = element.Attribute(name);
            if (attribute == null)
            {
                return defaultValue;
            }
            try
            {
                if (typeof(T).IsEnum)
                {
                    return (T)Enum.Parse(typeof(T), attribute.Value, true);
                }
                return (T)Convert.ChangeType(attribute.Value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Conversion to bool accepts "true" or "false" in any case, but not "1" or "0", which fall
        /// back to the default.
        /// </summary>
        public static bool GetBoolAttribute(this XElement element, string name, bool defaultValue)
        {
            return element.GetAttribute(name, defaultValue);
        }

        public static int GetIntAttribute(this XElement element, string name, int defaultValue)
        {
            return element.GetAttribute(name, defaultValue);
        }

        public static long GetLongAttribute(this XElement element, string name, long defaultValue)
        {
            return element.GetAttribute(name, defaultValue);
        }

        public static T GetEnumAttribute<T>(this XElement element, string name, T defaultValue) where T : struct
        {
            return element.GetAttribute(name, defaultValue);
        }

        /// <summary>
        /// For ["a", "b"] this produces a name element containing Item a and Item b. An empty
        /// sequence gives an empty element.
        /// </summary>
        public static XElement WriteItemsList(this IEnumerable<string> items, string name)
        {
            return new XElement(name, items.Select(o => new XElement("Item", o)));
        }

        public static IEnumerable<string> ReadItemsList(this XElement element, string name)
        {
            var list = element.Element(name);
            // ToList copies the values at once, so later edits to the element do not change the
            // returned list. A missing list element yields an empty sequence, never null.
            return list == null ? Enumerable.Empty<string>() : list.Elements("Item").Select(o => o.Value).ToList();
        }
    }
}
