using System;
using System.Globalization;

namespace Ellemex.Framework.SmmBasics.Helper
{
    public static class DebugHelper
    {
        /// <summary>
        /// Text of a value for debug output: "null" for null, otherwise its invariant text.
        /// </summary>
        public static string DebugString(this object value)
        {
            if (value == null)
            {
                return "null";
            }
            var formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }
    }
}
