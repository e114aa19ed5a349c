/*
 * Validates a serial number with RegexUtil.IsValidSN, after first rejecting null and empty input,
 * each with its own message.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using Utilities.Common;

namespace BackItUp.Infrastructure.Validation
{
    public class FakeSerialNumberRule : ValidationRule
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
            bool result = RegexUtil.IsValidSN(value.ToString());

            // The message follows the outcome: a fixed success text when the serial is valid, and
            // the localized invalid-serial text otherwise.
            return new ValidationResult(result, Convert.ToBoolean(result) ? "Valid serial number" : ResourceProvider.LoadString("IDS_SNCHECK_ERROR_INVALIDSN"));
        }
    }
}
