namespace Elnolin.Sdk.Dialogs
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Resources = Sdk.Resources.Strings;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// The simple MessageBox which support to define button visibility and button text.
    /// </summary>
    public partial class SimpleMessageBox
    {
        #region Constructor
        public SimpleMessageBox()
        {
            InitializeComponent();
        }
        #endregion // Constructor

        #region Public Properties
        /// <summary>
        /// Gets or sets content of the caption
        /// </summary>
        public string Caption
        {
            get
            {
                return this.Title;
            }
            set
            {
                this.Title = value;
            }
        }

        /// <summary>
        /// Gets or sets content of the message
        /// </summary>
        public string Message
        {
            get
            {
                return this.TextBlock_Message.Text;
            }
            set
            {
                this.TextBlock_Message.Text = value;
            }
        }

        /// <summary>
        /// Get or sets the text of OK button
        /// </summary>
        public string OkButtonText
        {
            get
            {
                // Throws NullReferenceException if Content has been set to null.
                return this.Label_Ok.Content.ToString();
            }
            set
            {
                this.Label_Ok.Content = value;
            }
        }
        
        /// <summary>
        /// Get or sets the text of Cancel button
        /// </summary>
        public string CancelButtonText
        {
            get
            {
                return this.Label_Cancel.Content.ToString();
            }
            set
            {
                this.Label_Cancel.Content = value;
            }
        }

        /// <summary>
        /// Get or sets the text of Yes button
        /// </summary>
        public string YesButtonText
        {
            get
            {
                return this.Label_Yes.Content.ToString();
            }
            set
            {
                this.Label_Yes.Content = value;
            }
        }

        /// <summary>
        /// Get or sets the text of No button
        /// </summary>
        public string NoButtonText
        {
            get
            {
                return this.Label_No.Content.ToString();
            }
            set
            {
                this.Label_No.Content = value;
            }
        }

        /// <summary>
        /// Gets or sets the result of the button clicked.
        /// </summary>
        public MessageBoxResult Result { get; set; }

        #endregion // Public Properties

        #region Private Methods
        /// <summary>
        /// To display the buttons according to the <c>MesageBoxButton</c> passed by user
        /// </summary>
        /// <param name="button">
        /// The <c>MesageBoxButton</c> passed by user
        /// </param>
        private void DisplayButtons(MessageBoxButton button)
        {
            switch (button)
            {
                case MessageBoxButton.OKCancel:
                    this.Button_OK.Visibility = System.Windows.Visibility.Visible;
                    this.Button_OK.Focus();
                    this.Button_Cancel.Visibility = System.Windows.Visibility.Visible;
                    this.Button_Yes.Visibility = System.Windows.Visibility.Hidden;
                    this.Button_No.Visibility = System.Windows.Visibility.Hidden;
                    break;
                case MessageBoxButton.YesNo:
                    this.Button_Yes.Visibility = System.Windows.Visibility.Visible;
                    this.Button_Yes.Focus();
                    this.Button_No.Visibility = System.Windows.Visibility.Visible;
                    this.Button_OK.Visibility = System.Windows.Visibility.Hidden;
                    this.Button_Cancel.Visibility = System.Windows.Visibility.Hidden;
                    break;
                case MessageBoxButton.YesNoCancel:
                    this.Button_Yes.Visibility = System.Windows.Visibility.Visible;
                    this.Button_Yes.Focus();
                    this.Button_No.Visibility = System.Windows.Visibility.Visible;
                    this.Button_Cancel.Visibility = System.Windows.Visibility.Visible;
                    this.Button_OK.Visibility = System.Windows.Visibility.Hidden;
                    break;
                // MessageBoxButton.OK and any other value show only OK.
                default:
                    this.Button_OK.Visibility = System.Windows.Visibility.Visible;
                    this.Button_OK.Focus();
                    this.Button_Yes.Visibility = System.Windows.Visibility.Hidden;
                    this.Button_No.Visibility = System.Windows.Visibility.Hidden;
                    this.Button_Cancel.Visibility = System.Windows.Visibility.Hidden;
                    break;
            }
        }
        #endregion // Private Methods

        #region Event Handling Methods for Button
        /// <summary>
        /// Method which handles the click event of <c>Ok</c> button.
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Details of the event</param>
        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.OK;
            this.Close();
        }

        /// <summary>
        /// Method which handles the click event of <c>Cancel</c> button.
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Details of the event</param>
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Method which handles the click event of <c>Yes</c> button.
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Details of the event</param>
        private void Button_Yes_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Yes;
            this.Close();
        }

        /// <summary>
        /// Method which handles the click event of <c>No</c> button.
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Details of the event</param>
        private void Button_No_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.No;
            this.Close();
        }
        #endregion // Event Handling Methods for Button

        #region Constructors
        /// <summary>
        /// Creates and initializes the new instance of the class <c>SimpleMessageBox</c>
        /// </summary>
        /// <param name="message">Message string</param>
        internal SimpleMessageBox(string message) 
        {
            InitializeComponent();
            this.Message = message;
            this.Image_MessageBox.Visibility = System.Windows.Visibility.Hidden;
            this.DisplayButtons(MessageBoxButton.OK);
        }

        /// <summary>
        /// Creates and initializes the new instance of the class <c>SimpleMessageBox</c>
        /// </summary>
        /// <param name="message">Message string</param>
        /// <param name="caption">Caption string</param>
        internal SimpleMessageBox(string message, string caption)
        {
            InitializeComponent();
            this.Message = message;
            this.Caption = caption;
            this.Image_MessageBox.Visibility = System.Windows.Visibility.Hidden;
            this.DisplayButtons(MessageBoxButton.OK);
        }

        /// <summary>
        /// Creates and initializes the new instance of the class <c>SimpleMessageBox</c>
        /// </summary>
        /// <param name="message">Message string</param>
        /// <param name="caption">Caption string</param>
        /// <param name="button">MessageBoxButton enumeration</param>
        internal SimpleMessageBox(string message, string caption, MessageBoxButton button)
        {
            InitializeComponent();
            this.Message = message;
            this.Caption = caption;
            this.Image_MessageBox.Visibility = System.Windows.Visibility.Hidden;
            this.DisplayButtons(button);
        }
        #endregion // Constructors

        #region Public Static Methods
        /// <summary>
        /// Displays a message box that has a caption and that returns a result.
        /// </summary>
        /// <param name="messageBoxText">A <c>String</c> that specifies the text to display.</param>
        /// <param name="caption">A <c>String</c> that specifies the title bar caption to display.</param> 
        /// <returns>
        /// A <c>MessageBoxResult</c> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            // ShowDialog blocks until a button or the title bar closes the window. Closing without
            // a button leaves Result at its default, MessageBoxResult.None.
            SimpleMessageBox messageBox = new SimpleMessageBox(messageBoxText, caption);
            messageBox.ShowDialog();
            return messageBox.Result;
        }

        /// <summary>
        /// Displays a message box that has a message and that returns a result.
        /// </summary>
        /// <param name="messageBoxText">A System.String that specifies the text to display.</param>
        /// <returns>
        /// A <c>MessageBoxResult</c> value that specifies which message box button is clicked by the user
        /// </returns>
        public static MessageBoxResult Show(string messageBoxText)
        {
            SimpleMessageBox messageBox = new SimpleMessageBox(messageBoxText);
            messageBox.ShowDialog();
            return messageBox.Result;
        }

        /// <summary>
        /// Displays a message box that has message box a caption, button, and that returns a result.
        /// </summary>
        /// <param name="messageBoxText">A <c>String</c> that specifies the text to display.</param>
        /// <param name="caption">A <c>String</c> that specifies the title bar caption to display.</param>
        /// <param name="button">A <c>MessageBoxButton</c> value that specifies which buttons to display</param>
        /// <returns>
        /// A <c>MessageBoxResult</c> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            SimpleMessageBox messageBox = new SimpleMessageBox(messageBoxText, caption, button);
            messageBox.ShowDialog();
            return messageBox.Result;
        }
        #endregion // Public Static Methods
    }
}
