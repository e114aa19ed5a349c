using System;
using System.ComponentModel;
using Ellemex.Duplicate.Resources;

namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// Marks an enum value with the id of its text in the string table; the description is that
    /// text, loaded when it is read (a key with no text shows the key).
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
    public sealed class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        private readonly string id;

        public LocalizableDescriptionAttribute(string id)
            : base(id)
        {
            this.id = id;
        }

        public override string Description
        {
            get { return StringLoader.LoadString(id); }
        }
    }
}
