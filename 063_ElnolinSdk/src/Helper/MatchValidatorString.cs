namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// A text that must equal another one (e.g. a password typed again). Empty text is an error
    /// with the empty-value message; a different text one with the not-matching message.
    /// </summary>
    public class MatchValidatorString : ValidationString
    {
        private readonly ValidationString other;
        private readonly string notMatching;

        public MatchValidatorString(ValidationString other, string emptyValue, string notMatching)
            : base(emptyValue)
        {
            this.other = other;
            this.notMatching = notMatching;
        }

        public override bool Validate(bool checkingEmpty)
        {
            if (!base.Validate(checkingEmpty) && !string.IsNullOrEmpty(Content)
                && other != null && Content != other.Content)
            {
                ErrorString = notMatching;
                HasError = true;
            }

            return HasError;
        }
    }
}
