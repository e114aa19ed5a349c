/*
 * A WPF validation rule that accepts every value: Validate returns ValidResult whatever the input
 * or culture.
 */
using System.Windows.Controls;

namespace BackItUp.Modules.Backup.Validation
{
    public class RootDirectoryRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            return System.Windows.Controls.ValidationResult.ValidResult;
        }
    }
}
