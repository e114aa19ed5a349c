using System;
using System.ComponentModel;
using CalmeVan.Resources;

namespace CalmeVan.UIControl
{
    /// <summary>
    /// A description given by the id of its text in the string table; the text is loaded when the
    /// description is read, so an id with no text shows the id.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
    public sealed class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        public LocalizableDescriptionAttribute(string id)
            : base(id)
        {
        }

        public override string Description
        {
            get { return StringLoader.LoadString(base.Description); }
        }
    }
}
