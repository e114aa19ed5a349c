/*
 * Maps each CropProportionMode value to a numeric ratio declared with CropProportionAttribute on
 * the matching enum field. GetValue asks EnumAttributeHelper for the attribute. The helper finds
 * the enum field through reflection using the value's ToString name and returns the first
 * attribute of the requested type.
 */
namespace CalmeVan.UIControl
{
    using System;
    using System.Linq;
    using System.Reflection;

    public static class CropProportionModeExtensions
    {
        /// <summary>
        /// A mode without the attribute fails a trace assertion and returns 0.
        /// </summary>
        public static double GetValue(this CropProportionMode self)
        {
            CropProportionAttribute attribute;
            if (EnumAttributeHelper.TryGetAttribute(self, out attribute))
            {
                return attribute.Value;
            }
            System.Diagnostics.Trace.Fail("CropProportionMode: Undefined value");
            return 0;
        }

    }

    public static class EnumAttributeHelper
    {
        public static bool TryGetAttribute<T>(object value, out T attribute) where T : class
        {
            attribute = null;

            if (value != null)
            {
                string strValue = value.ToString();
                // Combined flags or undefined numbers produce a ToString that names no field, so
                // GetField returns null and the lookup reports false.
                FieldInfo field = value.GetType().GetField(strValue);

                if (field != null)
                {
                    attribute = field.GetCustomAttributes(typeof(T), false).OfType<T>().FirstOrDefault();
                }
            }

            return attribute != null;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class CropProportionAttribute : Attribute
    {
        public CropProportionAttribute(double value)
        {
            this.Value = value;
        }

        public double Value
        {
            get;
            private set;
        }
    }
}
