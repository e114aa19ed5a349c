// Stand-in for WPF's ValidationResult (PresentationFramework).
namespace System.Windows.Controls
{
    /// <summary>
    /// Two results here are equal only when they are the same instance. WPF compares IsValid and
    /// ErrorContent.
    /// </summary>
    public class ValidationResult
    {
        private static readonly ValidationResult valid = new ValidationResult(true, null);

        public ValidationResult(bool isValid, object errorContent)
        {
            IsValid = isValid;
            ErrorContent = errorContent;
        }

        public static ValidationResult ValidResult
        {
            get { return valid; }
        }

        public bool IsValid { get; private set; }

        public object ErrorContent { get; private set; }
    }
}
