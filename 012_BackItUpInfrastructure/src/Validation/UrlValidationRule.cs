/*
 * Validates a URL in two steps: EmptyInputRule first rejects null or empty input, and only text
 * that passes is checked by Utility.IsValidUrl.
 */
using System.Globalization;
using System.Windows.Controls;
using Utilities.Common;
using Utilities.Extensions;

namespace BackItUp.Infrastructure.Validation
{
    public class UrlValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult result = new EmptyInputRule().Validate(value, cultureInfo);

            // A failure from the empty check is returned unchanged and keeps its message.
            if (result.IsValid)
            {
                // By this point the value is non-null and non-empty, because EmptyInputRule fails
                // both cases.
                if (Utility.IsValidUrl(value.IsNull() ? string.Empty : value.ToString()))
                {
                    result = ValidationResult.ValidResult;
                }
                else
                {
                    result = new ValidationResult(false, ResourceProvider.LoadString("IDS_INVALID_INPUT"));
                }
            }

            return result;
        }
    }
}
