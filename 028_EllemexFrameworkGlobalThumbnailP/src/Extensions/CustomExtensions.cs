/*
 * Extension helpers: two report whether a Size or a Rect has a zero or negative width or height,
 * and one produces a fallback result that matches a delegate's declared return type.
 */
using System;
using System.Windows;
using Ellemex.Framework.Oops;

namespace Ellemex.Framework.GlobalThumbnailProvider.Extensions
{
    public static class CustomExtensions
    {
        public static bool HasEmptyArea(this Size size)
        {
            return (size.Width <= 0 || size.Height <= 0);
        }

        public static bool HasEmptyArea(this Rect rect)
        {
            return (rect.Width <= 0 || rect.Height <= 0);
        }

        /// <summary>
        /// Returns null for void, an empty string for string, and otherwise a new instance of the
        /// return type. For a value type that is its zero value, for example 0 for int. For a
        /// reference type it needs a public parameterless constructor.
        /// </summary>
        public static object DefaultReturnValue(this Delegate method)
        {
            if (method == null)
            {
                throw new ArgumentNullException(nameof(method));
            }

            if (method.Method.ReturnType.Equals(typeof(void)))
            {
                return null;
            }

            if (method.Method.ReturnType.Equals(typeof(string)))
            {
                return String.Empty;
            }

            return Activator.CreateInstance(method.Method.ReturnType);
        }
    }
}
