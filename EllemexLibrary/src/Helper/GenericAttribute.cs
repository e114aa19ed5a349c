using System;

namespace Ellemex.Library.Helper
{
    /// <summary>
    /// Attaches a value to an enum member (read with <see cref="EnumAttributeHelper"/>).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class GenericAttribute : Attribute
    {
        public GenericAttribute(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }
}
