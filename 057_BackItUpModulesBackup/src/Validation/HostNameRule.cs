/*
 * A WPF binding validation rule for host names. The input is converted to a string (null stays
 * null) and rejected with the IDS_INVALID_HOSTNAME message unless RegexUtil.IsValidHostName
 * accepts it.
 */
using System.Windows.Controls;
using Utilities.Common;

namespace BackItUp.Modules.Backup.Validation
{
    public class HostNameRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string strValue = value == null ? null : value.ToString();

            if (!RegexUtil.IsValidHostName(strValue))
            {
                return new ValidationResult(false, ResourceProvider.LoadString("IDS_INVALID_HOSTNAME"));
            }

            return System.Windows.Controls.ValidationResult.ValidResult;
        }
    }
}
