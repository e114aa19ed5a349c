/*
 * Fails null or empty input and accepts anything else, judged by its ToString text;
 * UrlValidationRule uses it as its first check.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using Utilities.Common;

namespace BackItUp.Infrastructure.Validation
{
    public class EmptyInputRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return new ValidationResult(false, "NULL source!");
            }
            // Null is already handled above, so only an empty string reaches this failure.
            if (String.IsNullOrEmpty(value?.ToString()))
            {
                return new ValidationResult(false, ResourceProvider.LoadString("IDS_VALIDATION_EMPTYINPUT"));
            }
            return ValidationResult.ValidResult;
        }
    }
}
