// Stand-in for WPF's ValidationRule (PresentationFramework): the rule's own check.
using System.Globalization;

namespace System.Windows.Controls
{
    public abstract class ValidationRule
    {
        public abstract ValidationResult Validate(object value, CultureInfo cultureInfo);
    }
}
