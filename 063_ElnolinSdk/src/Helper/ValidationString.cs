using System.ComponentModel;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// A text that an input field binds to, with its validation state. The base rule: when empty
    /// text is checked, it is an error with the empty-value message. Validate returns true when
    /// there is an error.
    /// </summary>
    public class ValidationString : INotifyPropertyChanged, IAcceptable
    {
        private readonly string emptyValue;
        private string content = string.Empty;
        private bool hasError;
        private bool isDestinationContentEmpty = true;
        private string errorString = string.Empty;
        private string acceptedContent = string.Empty;
        private ValidationState validationState;

        public ValidationString(string emptyValue)
        {
            this.emptyValue = emptyValue;
            ValidatingOnContentChanged = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Whether each change of <see cref="Content"/> is validated at once (empty text not
        /// counted as an error then).
        /// </summary>
        public bool ValidatingOnContentChanged { get; set; }

        public string Content
        {
            get
            {
                return content;
            }
            set
            {
                var newContent = value ?? string.Empty;
                if (content != newContent)
                {
                    content = newContent;
                    OnPropertyChanged(nameof(Content));
                    OnPropertyChanged(nameof(IsChanged));
                    if (ValidatingOnContentChanged)
                    {
                        Validate(false);
                    }
                }
            }
        }

        /// <summary>
        /// Whether the input box holds no text (a password box reports it on every keystroke,
        /// before its text reaches <see cref="Content"/>).
        /// </summary>
        public bool IsDestinationContentEmpty
        {
            get
            {
                return isDestinationContentEmpty;
            }
            set
            {
                if (isDestinationContentEmpty != value)
                {
                    isDestinationContentEmpty = value;
                    OnPropertyChanged(nameof(IsDestinationContentEmpty));
                }
            }
        }

        public bool HasError
        {
            get
            {
                return hasError;
            }
            protected set
            {
                if (hasError != value)
                {
                    hasError = value;
                    OnPropertyChanged(nameof(HasError));
                }
            }
        }

        public string ErrorString
        {
            get
            {
                return errorString;
            }
            protected set
            {
                if (errorString != value)
                {
                    errorString = value;
                    OnPropertyChanged(nameof(ErrorString));
                }
            }
        }

        /// <summary>
        /// Where the text stands in its check (a form sets it while the server checks it).
        /// </summary>
        public ValidationState ValidationState
        {
            get
            {
                return validationState;
            }
            set
            {
                if (validationState != value)
                {
                    validationState = value;
                    OnPropertyChanged(nameof(ValidationState));
                }
            }
        }

        /// <summary>
        /// Whether the text differs from the one last accepted.
        /// </summary>
        public bool IsChanged => content != acceptedContent;

        /// <summary>
        /// Takes the current text as the baseline: no change, no error, state Unchanged.
        /// </summary>
        public void AcceptChange()
        {
            acceptedContent = content;
            ClearError();
            ValidationState = ValidationState.Unchanged;
            OnPropertyChanged(nameof(IsChanged));
        }

        protected string EmptyValue => emptyValue;

        public virtual bool Validate(bool checkingEmpty)
        {
            if (checkingEmpty && string.IsNullOrEmpty(Content))
            {
                ErrorString = emptyValue;
                HasError = true;
            }
            else
            {
                ClearError();
            }

            return HasError;
        }

        /// <summary>
        /// Marks the text as wrong with a message from outside (e.g. the server's answer).
        /// </summary>
        public void SetError(string error)
        {
            ErrorString = error;
            HasError = true;
        }

        public void ClearError()
        {
            HasError = false;
            ErrorString = string.Empty;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
