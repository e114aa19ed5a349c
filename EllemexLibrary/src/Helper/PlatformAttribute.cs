using System;

namespace Ellemex.Library.Helper
{
    /// <summary>
    /// Attaches a platform value (such as the web page of a tool) to an enum member; read with
    /// <see cref="EnumAttributeHelper"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class PlatformAttribute : Attribute
    {
        public PlatformAttribute(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }
}
