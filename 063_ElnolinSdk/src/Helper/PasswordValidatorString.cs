/*
 * Validates a password in Content. When checkingEmpty is false, an empty password passes.
 * Otherwise the base check, built with 6 and the too-short message, runs first, and only if it
 * reports no error does a regex test the allowed characters.
 */
using System.Text.RegularExpressions;

namespace Elnolin.Sdk.Helper
{
    public class PasswordValidatorString : LengthValidatorString
    {
        private string invalidCharacters;
        public PasswordValidatorString(string emptyValue, string tooShort, string invalidCharacters) : base(6, 0, emptyValue, tooShort)
        {
            this.invalidCharacters = invalidCharacters;
        }

        public override bool Validate(bool checkingEmpty)
        {
            // ignore empty password for new objects
            // ignore empty password for set new password

            if (!checkingEmpty && string.IsNullOrEmpty(Content))
            {
                HasError = false;
                return HasError;
            }

            // do nothing if empty is wrong
            if (!base.Validate(checkingEmpty))
            {
                // Anchored at both ends with +, so every character must be a letter, a digit or a
                // listed symbol; "abc def" fails because of its space.
                const string validChars = @"^[a-zA-Z0-9_\-\.,:;!§/\*\+#=\?\$%]+$";
                if (!Regex.IsMatch(Content, validChars))
                {
                    HasError = true;
                    ErrorString = invalidCharacters;
                }
            }

            return HasError;
        }
    }
}
