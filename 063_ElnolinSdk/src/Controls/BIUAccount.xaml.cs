using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;


namespace Elnolin.Sdk.Controls
{
    /// <summary>
    /// A simple User Control to re-create the Portal registration user interface.
    /// Separates data and view concerns well. Generic.Template has hard time binding to MediaHub ViewModelLocator.
    /// </summary>

    public partial class BIUAccount
    {
        /// <summary>
        /// Defaults to true, so the empty-password state shows until the password box gets focus.
        /// </summary>
        public static readonly DependencyProperty IsShowEmptyProperty =
            DependencyProperty.Register("IsShowEmpty", typeof(bool), typeof(BIUAccount), new PropertyMetadata(true));

        public BIUAccount()
        {
            // DataContext is set before InitializeComponent, so bindings resolve against the
            // singleton from the start.
            this.DataContext = BIUAccountViewModel.Instance;
            InitializeComponent();
        }

        //Workaround to prevent TextBlock From Losing focus on left mouse down while selecting its text

        private void TextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void TextBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        //Workaround to handle Enter key pressed

        private void InputBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                //When pressing enter while the focus on textBox only DataContext is changed, moving the focus refreshes the UI properly.
                this.LogOnButton.Focus();
                //Automatically call the Command when the action is tirggered
                if (LogOnButton.Command.CanExecute(LogOnButton.CommandParameter))
                {
                    // Command must be set on LogOnButton, or pressing Enter throws a
                    // NullReferenceException.
                    LogOnButton.Command.Execute(LogOnButton.CommandParameter);
                }

                //Set the focus back to the initial control which triggered the keyDown event
                if (sender is UIElement)
                {
                    (sender as UIElement).Focus();
                }
                // Marking the key as handled stops Enter from reaching other handlers after the
                // log-on has run.
                e.Handled = true;
            }
        }

        //Workaround because binding the instance cannot be done on the classes we do not own like PasswordBox or ComboBox
        private void PasswordBox_LostFocus(object sender, RoutedEventArgs e)
        {
            PasswordBox passwordBox = (PasswordBox)sender;
            ValidationString validationString = passwordBox.DataContext as ValidationString;
            // PasswordBox.Password cannot be bound, so the value is copied into the
            // ValidationString by hand. Once authenticated, it is left alone.
            if (validationString != null && !BIUAccountViewModel.Instance.IsAuthenticated)
            {
                validationString.Content = passwordBox.Password;
                IsShowEmpty = string.IsNullOrEmpty(passwordBox.Password);
            }
        }

        private void passwordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            IsShowEmpty = false;
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ClearError(sender);
        }

        //Error Handling design :
        //When an error message related to a property (ValidationString) is return, it is stored at BIUAccountViewModel level, it stays until the property is
        //changed, then the error message related to it is cleared
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ClearError(sender);
        }

        /// <summary>
        /// Clears the error only when the sender's DataContext is a ValidationString, otherwise
        /// does nothing.
        /// </summary>
        private static void ClearError(object sender)
        {
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                ValidationString validationString = frameworkElement.DataContext as ValidationString;
                if (validationString != null)
                {
                    validationString.ClearError();
                }
            }
        }

        public bool IsShowEmpty
        {
            get { return (bool)GetValue(IsShowEmptyProperty); }
            set { SetValue(IsShowEmptyProperty, value); }
        }
    }
}
