using System.Windows.Input;
using Ellemex.Framework.SmmContracts;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// A property of the shown item that the user may edit: its display name, the metadata key it
    /// is written to, or the command that changes it.
    /// </summary>
    public class EditableItem
    {
        public string PropertyName { get; set; }

        public IPropertyKey PropertyKey { get; set; }

        public ICommand ChangePropertyCommand { get; set; }

        /// <summary>
        /// Turns the entered text into the property's value.
        /// </summary>
        public IConverter Converter { get; set; }

        public bool IsNumberOnly { get; set; }

        public bool IsShowCalendar { get; set; }

        public bool CanEdit { get; set; }

        /// <summary>
        /// Shown in place of an empty value.
        /// </summary>
        public string FallbackText { get; set; }
    }
}
