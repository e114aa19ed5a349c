namespace DorleRex.Dialog
{
    using System;
    using System.Linq;
    using System.Windows;
    using Shell;
    using System.Windows.Controls;
    using DorleRex.Helper;
    using DorleRex.Resources;
    using Microsoft.Toolkit.Uwp.Notifications;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// A message box that has the same layout of the Windows Aero message box.
    /// </summary>
    public partial class UXMessageBox : CommonUI.Controls.ShellDialogWindow
    {
        /// <summary>Identifies the Bbcode dependency property.</summary>
        public readonly static DependencyProperty BbcodeProperty =
            DependencyProperty.Register("Bbcode",
                typeof(string),
                typeof(UXMessageBox),
                new UIPropertyMetadata(null));

        /// <summary>Identifies the Text dependency property.</summary>
        public readonly static DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(UXMessageBox));

        /// <summary>Identifies the LinkText dependency property.</summary>
        public readonly static DependencyProperty LinkTextProperty =
            DependencyProperty.Register("LinkText", typeof(string), typeof(UXMessageBox));
        private readonly Button[] buttonControls;

        /// <summary>
        /// Initializes a new instance of the <see cref="UXMessageBox"/> class.
        /// </summary>
        public UXMessageBox()
        {
            // The handler sets IsDefault once the visual tree exists. DefaultButtonTag must be
            // assigned before the window loads.
            Loaded += self_Loaded;
            InitializeComponent();
            // Bindings in the XAML read the dialog's own properties.
            DataContext = this;
            // Named elements are null until InitializeComponent has run, so the array must be
            // filled after it. otherButton is not listed, so it is never picked as the default
            // button.
            buttonControls = new Button[] { okButton, cancelButton, yesButton, noButton };


        }
        public Action DialogCommandAction
        { get; set; }
        public System.Windows.Input.ICommand DialogCommand
        {
            get
            {
                // A new command is built on every read. It holds no state and only forwards to
                // DialogCommandAction, which may be null.
                return new GenericCommand()
                {
                    CanExecuteCallback = a => true,
                    ExecuteCallback = parameter =>
                    {
                        DialogCommandAction?.Invoke();
                    }
                };
            }
        }

        public string Bbcode
        {
            // Bbcode, Text and LinkText are dependency properties, so bound controls update when
            // they change after load.
            get { return (string)this.GetValue(BbcodeProperty); }
            set { this.SetValue(BbcodeProperty, value); }
        }

        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }

        public string LinkText
        {
            get { return (string)this.GetValue(LinkTextProperty); }
            set { this.SetValue(LinkTextProperty, value); }
        }

        /// <summary>Gets or sets the Link Id of this message box.</summary>
        public int LinkId { get; set; }

        /// <summary>Gets or sets the active button of this message box.</summary>
        public MessageBoxButton Button { get; set; }

        /// <summary>Gets whether the link is setup.</summary>
        /// <remarks>End users will never use this.</remarks>
        /// <returns>
        /// <c>true</c> if the link is setup;
        /// otherwise <c>false</c> is being returned.
        /// </returns>
        public bool IsHyperlinkEnabled { get; private set; }

        /// <summary>Gets whether the Bbcode is setup.</summary>
        /// <remarks>End users will never use this.</remarks>
        /// <returns>
        /// <c>true</c> if the link is setup;
        /// otherwise <c>false</c> is being returned.
        /// </returns>
        public bool IsBbcodeEnabled { get; private set; }

        /// <summary>Gets whether the option "never show this dialog again" is enabled.</summary>
        /// <returns>
        /// <c>true</c> if the option is enabled;
        /// otherwise <c>false</c> is returned.
        /// </returns>
        public bool IsNeverShowAgainEnabled { get; private set; }

        /// <summary>Gets or sets whether the option "never show this dialog again" is selected.</summary>
        /// <returns>
        /// <c>true</c> if the option is selected;
        /// otherwise <c>false</c> is returned.
        /// </returns>
        public bool IsNeverShowAgainSelected { get; set; }

        /// <summary>Gets the default focused button.</summary>
        /// <returns>Returns the default focused button.</returns>
        public Button DefaultButton
        {
            get
            {
                // Tags are boxed MessageBoxResult values, so Equals compares by value. Returns the
                // first listed button with a matching tag whether or not it is visible, or null
                // when none matches.
                return buttonControls.FirstOrDefault(button => button.Tag.Equals(this.DefaultButtonTag));
            }
        }

        /// <summary>Gets the visibility of the OK button.</summary>
        /// <returns>Returns whether the OK button shows or not.</returns>
        public Visibility OkButtonVisibility
        {

            get
            {
                // The custom button takes the OK button's place. Both carry the OK tag, so showing
                // both would give two buttons with the same answer.
                switch (this.CustomButtonVisibility)
                {
                    case Visibility.Visible:
                        {
                            return Visibility.Collapsed;
                        }
                }
                switch (Button)
                {
                    case MessageBoxButton.OK:
                    case MessageBoxButton.OKCancel:
                        return Visibility.Visible;
                    default:
                        return Visibility.Collapsed;
                }
            }
        }

        /// <summary>Gets the visibility of the Cancel button.</summary>
        /// <returns>Returns whether the Cancel button shows or not.</returns>
        public Visibility CancelButtonVisibility
        {
            get
            {
                switch (Button)
                {
                    case MessageBoxButton.OKCancel:
                    case MessageBoxButton.YesNoCancel:
                        return Visibility.Visible;
                    default:
                        return Visibility.Collapsed;
                }
            }
        }

        /// <summary>Gets the visibility of the Yes/No buttons.</summary>
        /// <returns>Returns whether the Yes/No buttons show or not.</returns>
        public Visibility YesNoButtonVisibility
        {
            get
            {
                switch (Button)
                {
                    case MessageBoxButton.YesNoCancel:
                    case MessageBoxButton.YesNo:
                        return Visibility.Visible;
                    default:
                        return Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// default(Visibility) is Visible, so an instance built without setting this shows the
        /// custom button and hides OK. Show always sets it.
        /// </summary>
        public Visibility CustomButtonVisibility
        {
            get;
            set;
        }
        public string CustomButtonString
        {
            get;
            set;
        }

        /// <summary>Gets or sets the result of this message box.</summary>
        public MessageBoxResult Result { get; set; }

        /// <summary>Gets or sets the default button tag.</summary>
        private MessageBoxResult DefaultButtonTag { get; set; }


        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            this.DefaultButton.IsDefault = true;
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The cast unboxes the MessageBoxResult set by x:Static in the XAML. Every button that
            // can raise this event has such a tag.
            Result = (MessageBoxResult)((FrameworkElement)sender).Tag;
            Close();
        }

        /// <summary>
        /// This is the answer used when the user closes without choosing or the message is
        /// suppressed, so the least committing option is chosen. Example: OKCancel gives Cancel,
        /// YesNo gives No.
        /// </summary>
        private static MessageBoxResult GetDefaultResult(MessageBoxButton button)
        {
            MessageBoxResult result;
            switch (button)
            {
                case MessageBoxButton.OK:
                    result = MessageBoxResult.OK;
                    break;
                case MessageBoxButton.YesNo:
                    result = MessageBoxResult.No;
                    break;
                case MessageBoxButton.OKCancel:
                case MessageBoxButton.YesNoCancel:
                    result = MessageBoxResult.Cancel;
                    break;
                default:
                    result = MessageBoxResult.None;
                    break;
            }

            return result;
        }

        /// <summary>
        /// This picks the button Enter activates, the affirmative one: OK or Yes. Unknown values
        /// give Cancel, which keeps the tag on a button that exists in buttonControls.
        /// </summary>
        private static MessageBoxResult GetDefaultButtonTag(MessageBoxButton button)
        {
            switch (button)
            {
                case MessageBoxButton.OK:
                case MessageBoxButton.OKCancel:
                    return MessageBoxResult.OK;

                case MessageBoxButton.YesNo:
                case MessageBoxButton.YesNoCancel:
                    return MessageBoxResult.Yes;

                default:
                    return MessageBoxResult.Cancel;
            }
        }

        /// <summary>
        /// This may return null. The master overload then falls back to the native active-window
        /// handle.
        /// </summary>
        private static Window FindOwner()
        {
            return Application.Current.FindActiveWindow();
        }

        #region Show() overloads
        /// <summary>Opens a message box that displays a message and returns a result.</summary>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(string messageBoxText)
        {
            // The owner is looked up at call time, so the dialog attaches to whichever window is
            // active now.
            return Show(FindOwner(), messageBoxText);
        }

        /// <summary>Opens a message box that displays a message and returns a result.</summary>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <param name="caption">A string that specifies the title bar caption to display.</param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            return Show(FindOwner(), messageBoxText, caption);
        }

        /// <summary>Opens a message box that displays a message and returns a result.</summary>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <param name="caption">A string that specifies the title bar caption to display.</param>
        /// <param name="button">
        /// A <see cref="MessageBoxButton"/> value that specifies which button or buttons to display.
        /// </param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(
            string messageBoxText, string caption, MessageBoxButton button)
        {
            return Show(FindOwner(), messageBoxText, caption, button);
        }

        /// <summary>
        /// Opens a message box that displays a message and returns a result.
        /// </summary>
        /// <param name="owner">
        /// A <see cref="Window"/> that represents the owner window of the message box.
        /// </param>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <param name="caption">A string that specifies the title bar caption to display.</param>
        /// <param name="button">
        /// A <see cref="MessageBoxButton"/> value that specifies which button or buttons to display.
        /// </param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(
           Window owner, string messageBoxText, string caption, MessageBoxButton button, bool isCenterScreen)
        {
            // No never-show-again, icon, link or custom button; the default comes from the
            // buttons.
            return Show(
            null,
            owner,
            messageBoxText,
            caption,
            button,
            null,
            MessageBoxResult.None,
            0,
            null,
            null,
            false,
            null,
            null,
            isCenterScreen);
        }

        /// <summary>Opens a message box that displays a message and returns a result.</summary>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <param name="caption">A string that specifies the title bar caption to display.</param>
        /// <param name="button">
        /// A <see cref="MessageBoxButton"/> value that specifies which button or buttons to display.
        /// </param>
        /// <param name="icon">
        /// A <see cref="BitmapFrame"/> that specifies the icon to display.
        /// </param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(
            string messageBoxText, string caption, MessageBoxButton button, BitmapFrame icon)
        {
            return Show(FindOwner(), messageBoxText, caption, button, icon);
        }

        /// <summary>Opens a message box that displays a message and returns a result.</summary>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <param name="caption">A string that specifies the title bar caption to display.</param>
        /// <param name="button">
        /// A <see cref="MessageBoxButton"/> value that specifies which button or buttons to display.
        /// </param>
        /// <param name="icon">
        /// A <see cref="BitmapFrame"/> that specifies the icon to display.
        /// </param>
        /// <param name="showAtStartup">
        /// Indicates whether the message box is intentionally shown at ELLEMEX STARTUP or not.
        /// </param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(
            string messageBoxText, string caption, MessageBoxButton button, BitmapFrame icon, bool showAtStartup)
        {
            // With showAtStartup true and no active window, the dialog is centred on screen
            // instead of throwing.
            return Show(
                null,
                FindOwner(),
                messageBoxText,
                caption,
                button,
                icon,
                MessageBoxResult.None,
                0,
                null,
                null,
                showAtStartup,
                null);
        }

        /// <summary>Opens a message box that displays a message and returns a result.</summary>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <param name="caption">A string that specifies the title bar caption to display.</param>
        /// <param name="button">
        /// A <see cref="MessageBoxButton"/> value that specifies which button or buttons to display.
        /// </param>
        /// <param name="icon">
        /// A <see cref="BitmapFrame"/> that specifies the icon to display.
        /// </param>
        /// <param name="linkId">Specifies the Link Id.</param>
        /// <param name="linkText">Specifies the Link Text.</param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(
            string messageBoxText, string caption, MessageBoxButton button, BitmapFrame icon, int linkId, string linkText)
        {
            return Show(
                null,
                FindOwner(),
                messageBoxText,
                caption,
                button,
                icon,
                MessageBoxResult.None, linkId, linkText, null, false, null);
        }

        /// <summary>Opens a message box that displays a message and returns a result.</summary>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <param name="caption">A string that specifies the title bar caption to display.</param>
        /// <param name="button">
        /// A <see cref="MessageBoxButton"/> value that specifies which button or buttons to display.
        /// </param>
        /// <param name="icon">
        /// A <see cref="BitmapFrame"/> that specifies the icon to display.
        /// </param>
        /// <param name="defaultResult">Specifies the default.</param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(
            string messageBoxText, string caption, MessageBoxButton button, BitmapFrame icon, MessageBoxResult defaultResult)
        {
            return Show(FindOwner(), messageBoxText, caption, button, icon, defaultResult);
        }

        /// <summary>
        /// Opens a message box that displays a message and returns a result.
        /// </summary>
        /// <param name="owner">
        /// A <see cref="Window"/> that represents the owner window of the message box.
        /// </param>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(Window owner, string messageBoxText)
        {
            // The cast pins the null to the string caption parameter of the intended overload.
            return Show(owner, messageBoxText, (string)null);
        }

        /// <summary>
        /// Opens a message box that displays a message and returns a result.
        /// </summary>
        /// <param name="owner">
        /// A <see cref="Window"/> that represents the owner window of the message box.
        /// </param>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <param name="caption">A string that specifies the title bar caption to display.</param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption)
        {
            // A missing button choice means OK only.
            return Show(owner, messageBoxText, caption, MessageBoxButton.OK);
        }

        /// <summary>
        /// Opens a message box that displays a message and returns a result.
        /// </summary>
        /// <param name="owner">
        /// A <see cref="Window"/> that represents the owner window of the message box.
        /// </param>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <param name="caption">A string that specifies the title bar caption to display.</param>
        /// <param name="button">
        /// A <see cref="MessageBoxButton"/> value that specifies which button or buttons to display.
        /// </param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(
            Window owner, string messageBoxText, string caption, MessageBoxButton button)
        {
            // The cast pins the null to the BitmapFrame icon parameter.
            return Show(owner, messageBoxText, caption, button, (BitmapFrame)null);
        }

        /// <summary>
        /// Opens a message box that displays a message and returns a result.
        /// </summary>
        /// <param name="owner">
        /// A <see cref="Window"/> that represents the owner window of the message box.
        /// </param>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <param name="caption">A string that specifies the title bar caption to display.</param>
        /// <param name="button">
        /// A <see cref="MessageBoxButton"/> value that specifies which button or buttons to display.
        /// </param>
        /// <param name="icon">
        /// A <see cref="BitmapFrame"/> that specifies the icon to display.
        /// </param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(
            Window owner, string messageBoxText, string caption, MessageBoxButton button, BitmapFrame icon)
        {
            // None asks the master overload to work out both the result and the default button.
            return Show(owner, messageBoxText, caption, button, icon, MessageBoxResult.None);
        }

        /// <summary>
        /// Opens a message box that displays a message and returns a result.
        /// </summary>
        /// <param name="owner">
        /// A <see cref="Window"/> that represents the owner window of the message box.
        /// </param>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <param name="caption">A string that specifies the title bar caption to display.</param>
        /// <param name="button">
        /// A <see cref="MessageBoxButton"/> value that specifies which button or buttons to display.
        /// </param>
        /// <param name="icon">
        /// A <see cref="BitmapFrame"/> that specifies the icon to display.
        /// </param>
        /// <param name="defaultResult">Specifies the default button.</param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(
            Window owner,
            string messageBoxText,
            string caption,
            MessageBoxButton button,
            BitmapFrame icon,
            MessageBoxResult defaultResult)
        {
            // The cast marks the null as the never-show-again argument of the seven-parameter
            // overload.
            return Show(
                    (NeverShowAgain)null, owner, messageBoxText, caption, button, icon, defaultResult);
        }

        /// <summary>
        /// Opens a message box that displays a message and returns a result.
        /// </summary>
        /// <param name="neverShowAgain">Specifies the never show again parameter.</param>
        /// <param name="owner">
        /// A <see cref="Window"/> that represents the owner window of the message box.
        /// </param>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <param name="caption">A string that specifies the title bar caption to display.</param>
        /// <param name="button">
        /// A <see cref="MessageBoxButton"/> value that specifies which button or buttons to display.
        /// </param>
        /// <param name="icon">
        /// A <see cref="BitmapFrame"/> that specifies the icon to display.
        /// </param>
        /// <param name="defaultResult">Specifies the default button.</param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(
            NeverShowAgain neverShowAgain,
            Window owner,
            string messageBoxText,
            string caption,
            MessageBoxButton button,
            BitmapFrame icon,
            MessageBoxResult defaultResult)
        {
            return Show(
                neverShowAgain, owner, messageBoxText, caption, button, icon, defaultResult, 0, null, null, false, null);
        }

        /// <summary>
        /// Opens a message box that displays a message and returns a result.
        /// </summary>
        /// <param name="neverShowAgain">Specifies the never show again parameter.</param>
        /// <param name="owner">
        /// A <see cref="Window"/> that represents the owner window of the message box.
        /// </param>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <param name="button">
        /// A <see cref="MessageBoxButton"/> value that specifies which button or buttons to display.
        /// </param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(
            NeverShowAgain neverShowAgain, Window owner, string messageBoxText, MessageBoxButton button)
        {
            return Show(
                neverShowAgain,
                owner,
                messageBoxText,
                null,
                button,
                null,
                MessageBoxResult.None,
                0,
                null,
                null,
                false,
                null);
        }

        /// <summary>
        /// Opens a message box that displays a message and returns a result.
        /// </summary>
        /// <param name="neverShowAgain">Specifies the never show again parameter.</param>
        /// <param name="bbcodeText">Text to be shown.</param>
        /// <param name="dialogCommandAction">What stuff to do when clicked.</param>
        /// <param name="owner">
        /// A <see cref="Window"/> that represents the owner window of the message box.
        /// </param>
        /// <param name="button">
        /// A <see cref="MessageBoxButton"/> value that specifies which button or buttons to display.
        /// </param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(
            NeverShowAgain neverShowAgain, string bbcodeText, Action dialogCommandAction, Window owner, MessageBoxButton button)
        {
            // messageBoxText is null, so only the formatted text block carries content.
            return Show(
                neverShowAgain,
                owner,
                null,
                null,
                button,
                null,
                MessageBoxResult.None,
                0,
                null,
                bbcodeText,
                false, dialogCommandAction);
        }
        
        /// <summary>
        /// Opens a message box that displays a message and returns a result.
        /// </summary>
        /// <param name="neverShowAgain">Specifies the never show again parameter.</param>
        /// <param name="owner">
        /// A <see cref="Window"/> that represents the owner window of the message box.
        /// </param>
        /// <param name="bbCode">Text to be shown.</param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult ShowBbcode(
            NeverShowAgain neverShowAgain, Window owner, string bbCode)
        {
            // The plain text is empty so only the formatted content shows. OK is passed
            // explicitly, so a suppressed call returns OK.
            return Show(
                neverShowAgain,
                owner,
                string.Empty,
                null,
                MessageBoxButton.OK,
                null,
                MessageBoxResult.OK,
                0,
                null,
                bbCode,
                false,
                null);
        }
        /// <summary>
        /// Opens a message box that displays a message and returns a result.
        /// </summary>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <param name="caption">A string that specifies the title bar caption to display.</param>
        /// <param name="button">
        /// A <see cref="MessageBoxButton"/> value that specifies which button or buttons to display.
        /// </param>
        /// <param name="linkId">Specifies the Link Id.</param>
        /// <param name="linkText">Specifies the Link Text.</param>
        /// <param name="showAtStartup">
        /// Indicates whether the message box is intentionally shown at ELLEMEX STARTUP or not.
        /// </param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(
            string messageBoxText, string caption, MessageBoxButton button, int linkId, string linkText, bool showAtStartup)
        {
            return Show(
                null,
                FindOwner(),
                messageBoxText,
                caption,
                button,
                null,
                MessageBoxResult.None,
                linkId,
                linkText,
                null,
                showAtStartup,
                null);
        }

        /// <summary>
        /// Opens a message box that displays a message and returns a result.
        /// </summary>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <param name="caption">A string that specifies the title bar caption to display.</param>
        /// <param name="buttonString">Name of the button displayed.</param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(
            string messageBoxText, string caption, string buttonString)
        {
            // Cancel as the default means closing without a click returns Cancel, and the Cancel
            // button is marked default even though it is hidden for OK. Clicking the custom button
            // returns OK.
            return Show(null,
                FindOwner(),
                messageBoxText,
                caption,
                MessageBoxButton.OK,
                null,
                MessageBoxResult.Cancel,
                0,
                null,
                null,
                false,
                null,
                buttonString);
        }
        /// <summary>
        /// Opens a message box that displays a message and returns a result.
        /// </summary>
        /// <param name="owner">
        /// A <see cref="Window"/> that represents the owner window of the message box.
        /// </param>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <param name="caption">A string that specifies the title bar caption to display.</param>
        /// <param name="buttonString">Name of the button displayed.</param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, string buttonString, bool isCenterScreen)
        {
            return Show(null,
                owner,
                messageBoxText,
                caption,
                MessageBoxButton.OK,
                null,
                MessageBoxResult.Cancel,
                0,
                null,
                null,
                false,
                null,
                buttonString,
                isCenterScreen);
        }

        /// <summary>
        /// Opens a message box that displays a message and returns a result.
        /// </summary>
        /// <param name="owner">
        /// A <see cref="Window"/> that represents the owner window of the message box.
        /// </param>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <param name="caption">A string that specifies the title bar caption to display.</param>
        /// <param name="buttonString">Name of the button displayed.</param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, string buttonString)
        {
            return Show(null,
                owner,
                messageBoxText,
                caption,
                MessageBoxButton.OK,
                null,
                MessageBoxResult.Cancel,
                0,
                null,
                null,
                false,
                null,
                buttonString);
        }
        /// <summary>
        /// Opens a message box that displays a message and returns a result.
        /// </summary>
        /// <param name="owner">
        /// A <see cref="Window"/> that represents the owner window of the message box.
        /// </param>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <param name="caption">A string that specifies the title bar caption to display.</param>
        /// <param name="buttonString">Name of the button displayed.</param>
        /// <param name="button">
        /// A <see cref="MessageBoxButton"/> value that specifies which button or buttons to display.
        /// </param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, string buttonString, MessageBoxButton button)
        {
            // Any button set may be combined with the custom button, but the custom button always
            // hides OK.
            return Show(null, 
                owner,
                messageBoxText,
                caption,
                button,
                null,
                MessageBoxResult.Cancel,
                0,
                null,
                null,
                false,
                null,
                buttonString);
        }
        /// <summary>
        /// Opens a message box that displays a message and returns a result.
        /// </summary>
        /// <param name="neverShowAgain">Specifies the never show again parameter.</param>
        /// <param name="owner">
        /// A <see cref="Window"/> that represents the owner window of the message box.
        /// </param>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <param name="caption">A string that specifies the title bar caption to display.</param>
        /// <param name="button">
        /// A <see cref="MessageBoxButton"/> value that specifies which button or buttons to display.
        /// </param>
        /// <param name="icon">
        /// A <see cref="BitmapFrame"/> that specifies the icon to display.
        /// </param>
        /// <param name="defaultResult">Specifies the default button.</param>
        /// <param name="linkId">Specifies the Link Id.</param>
        /// <param name="linkText">Specifies the Link Text.</param>
        /// <param name="showAtStartup">
        /// Indicates whether the message box is intentionally shown at ELLEMEX STARTUP or not.
        /// </param>
        /// <param name="buttonString">name of custom button</param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(
            NeverShowAgain neverShowAgain,
            Window owner,
            string messageBoxText,
            string caption,
            MessageBoxButton button,
            BitmapFrame icon,
            MessageBoxResult defaultResult,
            int linkId,
            string linkText,
            string bbCode,
            bool showAtStartup,
            Action dialogCommandAction,string buttonString=null, bool isCenterScreen=false)
        {
            // Stays zero unless owner is null and showAtStartup is false. It later selects the
            // native-parent display path.
            var lpHwndActiveWindow = IntPtr.Zero;
            if (owner == null)
            {
                // At the 1st ELLEMEX STARTUP, owner == null:
                if (!showAtStartup)
                {
                    lpHwndActiveWindow = Application.Current.FindActiveWindowHandle();
                    if (IntPtr.Zero == lpHwndActiveWindow)
                    {
                        // With no owner and no active window handle the dialog has nothing to
                        // attach to. The call fails here, before the never-show-again check, so
                        // even a suppressed message throws in this case.
                        throw new ArgumentNullException("owner");
                    }

                    // Brings the thread that created the specified window into the foreground and
                    // activates the window. Keyboard input is directed to the window, and various
                    // visual cues are changed for the user. The system assigns a slightly higher
                    // priority to the thread that created the foreground window than it does to
                    // other threads.
                    NativeMethods.SetForegroundWindow(lpHwndActiveWindow);
                }
            }
            else
            {
                // If the owner window is not active, bring it into the foreground and
                // activates the window.
                if (!owner.IsActive)
                {
                    owner.Activate();
                }
            }

            MessageBoxResult defaultButtonTag;
            // None means the default is worked out from the buttons. Example: YesNo gives result
            // No and default button Yes, so Enter answers Yes while closing the window answers No.
            // An explicit value such as Yes is used for both.
            if (MessageBoxResult.None == defaultResult)
            {
                defaultResult = GetDefaultResult(button);
                defaultButtonTag = GetDefaultButtonTag(button);
            }
            else
            {
                defaultButtonTag = defaultResult;
            }

            // This check must follow the default derivation. A suppressed call returns the
            // worked-out default, e.g. OK for MessageBoxButton.OK, and it neither creates a window
            // nor calls Set.
            if ((null != neverShowAgain) && neverShowAgain.Get() && !neverShowAgain.AlwaysShow)
            {
                return defaultResult;
            }

            // Result is preset to the default, so closing the window by any path that skips
            // Button_Click returns that default.
            var dialog = new UXMessageBox
            {
                Bbcode = bbCode,
                Owner = owner,
                Text = messageBoxText,
                Button = button,
                Icon = icon,
                Result = defaultResult,
                DefaultButtonTag = defaultButtonTag,
                IsNeverShowAgainEnabled = (null != neverShowAgain),
                IsNeverShowAgainSelected = ((null != neverShowAgain) && neverShowAgain.AlwaysShow),
                IsHyperlinkEnabled = !string.IsNullOrEmpty(linkText),
                IsBbcodeEnabled = !string.IsNullOrEmpty(bbCode),
                LinkId = linkId,
                LinkText = linkText,
                Title = caption ?? Strings.IDS_APPLICATION_TITLE,
                DialogCommandAction=dialogCommandAction,
                CustomButtonVisibility=buttonString!=null? Visibility.Visible : Visibility.Collapsed
               
               ,CustomButtonString=buttonString            };

            if (owner != null)
            {
                // isCenterScreen only takes effect here, when an owner exists.
                if (isCenterScreen)
                {
                    dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
                else
                {
                    dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                
                dialog.ShowDialog();
            }
            else if ((owner == null) && showAtStartup)
            {
                // At the 1st ELLEMEX STARTUP, owner == null:
                dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                dialog.ShowDialog();
            }

            // Non-zero only when owner was null and this was not a startup call. A zero handle has
            // already thrown, and a non-null owner never sets it, so exactly one of the three
            // ShowDialog calls runs per call.
            if (IntPtr.Zero != lpHwndActiveWindow)
            {
                // The native handle becomes the dialog's owner, so the dialog is tied to a window
                // that WPF does not manage.
                var hwndMessageBox = new WindowInteropHelper(dialog) { Owner = lpHwndActiveWindow }.Handle;

                // Changes the parent window of the <see cref="UXMessageBox"/> dialog window.
                NativeMethods.SetParent(hwndMessageBox, lpHwndActiveWindow);

                // Enables or disables mouse and keyboard input to the specified window or
                // control. When input is disabled, the window does not receive input such
                // as mouse clicks and key presses. WhenView input is enabled, the window
                // receives all input.
                NativeMethods.EnableWindow(lpHwndActiveWindow, false);

                // Opens <see cref="UXMessageBox"/> dialog window if it is not active.
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                dialog.ShowDialog();

                // Restores mouse and keyboard input to the specified window or control.
                NativeMethods.EnableWindow(lpHwndActiveWindow, true);
            }

            // Set runs only when a dialog was actually shown. The suppressed path returned
            // earlier.
            if (null != neverShowAgain)
            {
                neverShowAgain.Set(dialog.IsNeverShowAgainSelected);
            }

            // This is the default unless a button click replaced it.
            return dialog.Result;
        }
        #endregion Show() overloads

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
        }
        #region Show() overloads
        /// <summary>
        /// Opens a message box that displays a message and returns a result.
        /// </summary>
        /// <param name="neverShowAgain">Specifies the never show again parameter.</param>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(NeverShowAgain neverShowAgain, string messageBoxText)
        {
            // This resolves to the overload that looks up the owner and uses no caption.
            return Show(neverShowAgain, messageBoxText, MessageBoxButton.OK);
        }

        /// <summary>
        /// Opens a message box that displays a message and returns a result.
        /// </summary>
        /// <param name="neverShowAgain">Specifies the never show again parameter.</param>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <param name="button">
        /// A <see cref="MessageBoxButton"/> value that specifies which button or buttons to display.
        /// </param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(
            NeverShowAgain neverShowAgain, string messageBoxText, MessageBoxButton button)
        {
            return Show(
                neverShowAgain,
                FindOwner(),
                messageBoxText,
                null,
                button,
                null,
                MessageBoxResult.None);
        }

        /// <summary>
        /// Opens a message box that displays a message and returns a result.
        /// </summary>
        /// <param name="neverShowAgain">Specifies the never show again parameter.</param>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <param name="caption">A string that specifies the title bar caption to display.</param>
        /// <param name="button">
        /// A <see cref="MessageBoxButton"/> value that specifies which button or buttons to display.
        /// </param>
        /// <returns>
        /// Returns a <see cref="MessageBoxResult"/> value that specifies which message box button is clicked by the user.
        /// </returns>
        public static MessageBoxResult Show(
            NeverShowAgain neverShowAgain, string messageBoxText, string caption, MessageBoxButton button)
        {
            return Show(
                neverShowAgain,
                FindOwner(),
                messageBoxText,
                caption,
                button,
                null,
                MessageBoxResult.None);
        }
        #endregion Show() overloads

        /// <summary>Determines the default button tag from the active button.</summary>
        public void DetermineDefaultButton()
        {
            // The button-derived tag replaces any explicit default. To take effect it must run
            // before the Loaded handler sets IsDefault.
            this.DefaultButtonTag = GetDefaultButtonTag(this.Button);
        }

        private void Move_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove throws unless the left button is down, so the check must stay.
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        private void CloseDilogButton_Click(object sender, RoutedEventArgs e)
        {
            // Result is not changed, so Show returns the preset default. Setting DialogResult
            // requires the window to have been opened with ShowDialog.
            this.DialogResult = false;
            this.Close();
        }
    }
}
