/*
 * Validates WPF-bound input as an email address. Null and empty values fail, each with its own
 * message, and any other text is judged by RegexUtil.IsEmail.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using Utilities.Common;

namespace BackItUp.Infrastructure.Validation
{
    public class EmailRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return new ValidationResult(false, "NULL source!");
            }
            if (String.IsNullOrEmpty(value.ToString()))
            {
                return new ValidationResult(false, ResourceProvider.LoadString("IDS_VALIDATION_EMPTYINPUT"));
            }
            // The invalid-email text is passed along with the result whether or not the address
            // matches.
            return new ValidationResult(RegexUtil.IsEmail(value.ToString()), ResourceProvider.LoadString("IDS_VALIDATION_INVALIDEMAIL"));
        }
    }
}
