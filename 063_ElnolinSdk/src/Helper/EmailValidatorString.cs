using Elnolin.Sdk.Resources;

namespace Elnolin.Sdk.Helper
{
    public class EmailValidatorString : ValidationString
    {
        string wrongFormat;

        public EmailValidatorString() : this(global::Elnolin.Sdk.Resources.Strings.IDS_ACCOUNT_ERROR_EMAIL_EMPTY, global::Elnolin.Sdk.Resources.Strings.IDS_ACCOUNT_ERROR_EMAIL_WORNG_FORMAT)
        {

        }

        /// <summary>
        /// initilaize the instance of EmailValidatorString
        /// </summary>
        /// <param name="emptyEmail">Error message when string is empty</param>
        /// <param name="wrongFormat">Error message when email format is wrong</param>
        public EmailValidatorString(string emptyEmail, string wrongFormat) : base(emptyEmail)
        {
            this.wrongFormat = wrongFormat;
        }

        /// <summary>
        /// Returns true on error; the format check runs only after the base check has passed.
        /// </summary>
        public override bool Validate(bool checkingEmpty)
        {
            // ignore empty Email for new objects
            // ==================================
            if (!checkingEmpty && string.IsNullOrEmpty(Content))
            {
                HasError = false;
                return HasError;
            }
            // ==================================

            // Do nothing if content is empty
            if(!base.Validate(checkingEmpty))
            {
                // no @ or it's the first character in content
                // or no . or it's the last character in content
                // or the . character is before the @ character
                // ===========================================
                int posAt = Content.LastIndexOf("@", System.StringComparison.OrdinalIgnoreCase);
                // Both searches use the last occurrence, so a dot anywhere before the final "@" is
                // ignored and only a dot after it counts.
                int posPoint = Content.LastIndexOf(".", System.StringComparison.OrdinalIgnoreCase);
                // ===========================================
                if (posAt < 1 || posPoint <= posAt + 1 || posPoint >= Content.Length -1)
                {   
                    // invalid email address
                    HasError = true;
                    // The stored format message replaces the base message only when the format
                    // check fails.
                    ErrorString = wrongFormat;
                }
                // ===========================================
            }

            return HasError;
        }


    }
}
