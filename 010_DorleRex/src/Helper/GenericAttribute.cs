using System;

namespace DorleRex.Helper
{
    /// <summary>
    /// Attaches one arbitrary value to a member, such as an enum field.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class GenericAttribute : Attribute
    {
        public GenericAttribute(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }
}
