namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// A text that must be at least <c>minLength</c> characters long and, when <c>maxLength</c>
    /// is above zero, at most that long. A wrong length is an error with the wrong-format message.
    /// </summary>
    public class LengthValidatorString : ValidationString
    {
        private readonly int minLength;
        private readonly int maxLength;

        public LengthValidatorString(int minLength, int maxLength, string emptyValue, string wrongFormat)
            : base(emptyValue)
        {
            this.minLength = minLength;
            this.maxLength = maxLength;
            WrongFormat = wrongFormat;
        }

        protected string WrongFormat { get; private set; }

        public override bool Validate(bool checkingEmpty)
        {
            if (!base.Validate(checkingEmpty) && !string.IsNullOrEmpty(Content))
            {
                var length = Content.Length;
                if (length < minLength || (maxLength > 0 && length > maxLength))
                {
                    ErrorString = WrongFormat;
                    HasError = true;
                }
            }

            return HasError;
        }
    }
}
