using System;
using System.ComponentModel;

namespace Ellemex.Recode.CommonContracts
{
    /// <summary>
    /// Marks an enum value with the id of its text in the Recode string table. The id is kept as
    /// the description; the application that holds the table loads the text for it, so an id with
    /// no text shows the id.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
    public sealed class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        public LocalizableDescriptionAttribute(string id)
            : base(id)
        {
        }
    }
}
