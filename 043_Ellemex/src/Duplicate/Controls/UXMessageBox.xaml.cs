/*
 * A WPF message box window with static Show overloads taking text, caption, MessageBoxButton, icon
 * and MessageBoxResult. It adds an optional never-show-again checkbox, a hyperlink, BBCode content
 * and a dialog command. Every overload ends in the twelve-argument Show. That method picks an
 * owner window and derives the default result and default button from the button set. It returns
 * early when a NeverShowAgain suppresses the dialog, otherwise builds the window with itself as
 * data context and shows it modally. The button visibilities and DefaultButton come from Button
 * and DefaultButtonTag, so these must be set before the window loads.
 */
using Ellemex.Duplicate.Helper;
using Ellemex.Duplicate.Resources;
using Ellemex.Duplicate.Views;
using Ellemex.Framework.UXLibrary.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Ellemex.Framework.UXLibrary.Helper.Bbcode;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// Pairs a getter and a setter for a stored "do not show again" flag. Show reads the flag
    /// before displaying and writes the checkbox state back afterwards.
    /// </summary>
    public class NeverShowAgain
    {
        /// <summary>
        /// Both delegates are required, because Show calls them without checking for null.
        /// </summary>
        public NeverShowAgain(Func<bool> getValue, Action<bool> setValue)
        {
            if (getValue == null)
            {
                throw new ArgumentNullException("getValue");
            }
            if (setValue == null)
            {
                throw new ArgumentNullException("setValue");
            }

            Get = getValue;
            Set = setValue;
        }

        /// <summary>
        /// When true, the dialog is shown even if Get returns true, and the checkbox starts
        /// checked.
        /// </summary>
        public bool AlwaysShow
        {
            get;
            set;
        }

        public Func<bool> Get
        {
            get;
            private set;
        }

        public Action<bool> Set
        {
            get;
            private set;
        }
    }

    public partial class UXMessageBox : ToolWindow
    {
        #region Properties
        /// <summary>
        /// BBCode content for the dialog body. Its default is null, and IsBbcodeEnabled is true
        /// only when it is non-empty.
        /// </summary>
        public static readonly DependencyProperty BbcodeProperty =
            DependencyProperty.Register("Bbcode", typeof(string), typeof(UXMessageBox), new UIPropertyMetadata(null));

        public Action DialogCommandAction
        {
            get;
            set;
        }

        /// <summary>
        /// Each read returns a new command that can always execute. It runs DialogCommandAction if
        /// one is set and otherwise does nothing.
        /// </summary>
        public ICommand DialogCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => true,
                    ExecuteCallback = parameter =>
                    {
                        if (DialogCommandAction != null)
                        {
                            DialogCommandAction();
                        }
                    }
                };
            }
        }

        public string Bbcode
        {
            get { return (string)GetValue(BbcodeProperty); }
            set { SetValue(BbcodeProperty, value); }
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(UXMessageBox));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly DependencyProperty LinkTextProperty =
            DependencyProperty.Register("LinkText", typeof(string), typeof(UXMessageBox));

        public string LinkText
        {
            get { return (string)GetValue(LinkTextProperty); }
            set { SetValue(LinkTextProperty, value); }
        }

        /// <summary>
        /// Passed through from Show. It is 0 in every overload that takes no link.
        /// </summary>
        public int LinkId
        {
            get;
            set;
        }

        /// <summary>
        /// The button set chosen by the caller. It drives the three visibility properties and the
        /// default result and default button.
        /// </summary>
        public MessageBoxButton Button
        {
            get;
            set;
        }

        public bool IsHyperlinkEnabled
        {
            get;
            private set;
        }

        public bool IsBbcodeEnabled
        {
            get;
            private set;
        }

        public bool IsNeverShowAgainEnabled
        {
            get;
            private set;
        }

        /// <summary>
        /// Bound to the never-show-again checkbox. Its value after the dialog closes is passed to
        /// NeverShowAgain.Set.
        /// </summary>
        public bool IsNeverShowAgainSelected
        {
            get;
            set;
        }

        /// <summary>
        /// Finds the button whose Tag equals DefaultButtonTag, which is the same MessageBoxResult
        /// that Button_Click returns. The result is null if no button matches.
        /// </summary>
        public Button DefaultButton
        {
            get
            {
                return _buttonControls.FirstOrDefault(button => button.Tag.Equals(DefaultButtonTag));
            }
        }

        /// <summary>
        /// OK is shown for OK and OKCancel. Cancel is shown for YesNoCancel and OKCancel. Yes and
        /// No are shown for YesNoCancel and YesNo.
        /// </summary>
        public Visibility OkButtonVisibility
        {
            get
            {
                if ((Button == MessageBoxButton.OK) || (Button == MessageBoxButton.OKCancel))
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public Visibility CancelButtonVisibility
        {
            get
            {
                if ((Button == MessageBoxButton.YesNoCancel) || (Button == MessageBoxButton.OKCancel))
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public Visibility YesNoButtonVisibility
        {
            get
            {
                if ((Button == MessageBoxButton.YesNoCancel) || (Button == MessageBoxButton.YesNo))
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }
        public MessageBoxResult Result
        {
            get;
            set;
        }

        private MessageBoxResult DefaultButtonTag
        {
            get;
            set;
        }

        /// <summary>
        /// Lists the four named buttons, so DefaultButton can search them by Tag.
        /// </summary>
        private readonly Button[] _buttonControls;
        #endregion

        #region public members
        /// <summary>
        /// The array is filled after InitializeComponent, because the named buttons exist only from
        /// then on. Setting DataContext to this lets the XAML bind to the window's own properties.
        /// </summary>
        public UXMessageBox()
        {
            Loaded += self_Loaded;
            InitializeComponent();
            DataContext = this;
            _buttonControls = new Button[] { okButton, cancelButton, yesButton, noButton };
        }
        #endregion

        #region event handler
        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on Loaded, after Show's object initializer has set Button and DefaultButtonTag.
            // This marks the matching button as IsDefault, so Enter activates it.
            DefaultButton.IsDefault = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's Tag becomes the result, and closing the window ends ShowDialog.
            // Closing without a button leaves the default result that Show assigned.
            Result = (MessageBoxResult)((FrameworkElement)sender).Tag;
            Close();
        }

        /// <summary>
        /// Returns the result used when the dialog is dismissed without a button, or skipped
        /// entirely. OK gives OK, OKCancel and YesNoCancel give Cancel, YesNo gives No, and
        /// anything else gives None.
        /// </summary>
        private static MessageBoxResult GetDefaultResult(MessageBoxButton button)
        {
            switch (button)
            {
                case MessageBoxButton.OK:
                    return MessageBoxResult.OK;
                case MessageBoxButton.OKCancel:
                    return MessageBoxResult.Cancel;
                case MessageBoxButton.YesNoCancel:
                    return MessageBoxResult.Cancel;
                case MessageBoxButton.YesNo:
                    return MessageBoxResult.No;
            }

            return MessageBoxResult.None;
        }

        /// <summary>
        /// Returns the button that is highlighted as default, which can differ from the default
        /// result. For example, OKCancel highlights OK but returns Cancel if the dialog is
        /// dismissed. Unknown button sets give Cancel.
        /// </summary>
        private static MessageBoxResult GetDefaultButtonTag(MessageBoxButton button)
        {
            switch (button)
            {
                case MessageBoxButton.OK:
                case MessageBoxButton.OKCancel:
                    return MessageBoxResult.OK;
                case MessageBoxButton.YesNoCancel:
                case MessageBoxButton.YesNo:
                    return MessageBoxResult.Yes;
            }

            return MessageBoxResult.Cancel;
        }

        /// <summary>
        /// Returns whatever window ApplicationExtensions reports as active for the running
        /// application.
        /// </summary>
        private static Window FindOwner()
        {
            return ApplicationExtensions.FindActiveWindow(Application.Current);
        }
        #endregion

        #region 重载函数方法
        /// <summary>
        /// The overloads below only fill in defaults: the active window as owner, no caption (so
        /// the app name is used), OK buttons, no icon, and MessageBoxResult.None, which is resolved
        /// later from the buttons.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(FindOwner(), messageBoxText);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            return Show(FindOwner(), messageBoxText, caption);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return Show(FindOwner(), messageBoxText, caption, button);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, BitmapFrame icon)
        {
            return Show(FindOwner(), messageBoxText, caption, button, icon);
        }

        /// <summary>
        /// With showAtStartup set, a null owner leads to a screen-centred dialog instead of one
        /// attached to a native window handle.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, BitmapFrame icon,bool showAtStartup)
        {
            return Show(null, FindOwner(), messageBoxText, caption, button, icon, MessageBoxResult.None, 0, null,null, showAtStartup, null);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button,BitmapFrame icon, int linkId,string linkText)
        {
            return Show(null,FindOwner(), messageBoxText, caption, button,icon,MessageBoxResult.None, linkId,linkText,null,false,null);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, BitmapFrame icon, MessageBoxResult defaultResult)
        {
            return Show(FindOwner(), messageBoxText, caption, button, icon, defaultResult);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText)
        {
            return Show(owner, messageBoxText, null);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption)
        {
            return Show(owner, messageBoxText, caption, MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button)
        {
            return Show(owner, messageBoxText, caption, button, null);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, BitmapFrame icon)
        {
            return Show(owner, messageBoxText, caption, button, icon, MessageBoxResult.None);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, BitmapFrame icon, MessageBoxResult defaultResult)
        {
            return Show(null, owner, messageBoxText, caption, button, icon, defaultResult);
        }

        public static MessageBoxResult Show(NeverShowAgain neverShowAgain, Window owner, string messageBoxText, string caption, MessageBoxButton button, BitmapFrame icon, MessageBoxResult defaultResult)
        {
            return Show(neverShowAgain, owner, messageBoxText, caption, button, icon, defaultResult, 0, null,null,false,null);
        }

        public static MessageBoxResult Show(NeverShowAgain neverShowAgain, Window owner, string messageBoxText, MessageBoxButton button)
        {
            return Show(neverShowAgain, owner, messageBoxText,null, button, null, MessageBoxResult.None,0,null,null,false,null);
        }

        public static MessageBoxResult Show(NeverShowAgain neverShowAgain, string bbcodeText,Action dialogCommandAction,Window owner, MessageBoxButton button)
        {
            return Show(neverShowAgain, owner, null, null,button, null, MessageBoxResult.None, 0, null,bbcodeText, false, dialogCommandAction);
        }

        /// <summary>
        /// Shows only BBCode content with an OK button and an empty plain text. An explicit OK
        /// default means the result is OK even if the dialog is dismissed.
        /// </summary>
        public static MessageBoxResult ShowBbcode(NeverShowAgain neverShowAgain,Window owner,string bbCode)
        {
            return Show(neverShowAgain, owner, string.Empty, null, MessageBoxButton.OK,
                null, MessageBoxResult.OK, 0, null, bbCode, false,null);
        }
        public static MessageBoxResult Show(string messageBoxText,string caption, MessageBoxButton button, int linkId,string linkText,bool showAtStartup)
        {
            return Show(null,FindOwner(),messageBoxText, caption,button, null,MessageBoxResult.None, linkId,linkText,null,showAtStartup,null);
        }

        /// <summary>
        /// Main entry point that all overloads reach. It resolves the owner, the defaults and the
        /// suppression check, then shows the dialog once on one of three paths and writes back the
        /// never-show-again state.
        /// </summary>
        public static MessageBoxResult Show(NeverShowAgain neverShowAgain, Window owner, string messageBoxText, string caption, MessageBoxButton button, BitmapFrame icon, MessageBoxResult defaultResult,int linkId,string linkText,string bbCode,bool showAtStartup, Action dialogCommandAction)
        {
            IntPtr hWndActiveWindow = IntPtr.Zero;
            // Without an owner, and outside startup, the dialog is tied to the native handle of
            // the active window. Show throws ArgumentNullException when there is none, and
            // otherwise brings that window to the foreground first.
            if (owner == null)
            {
                if (!showAtStartup)
                {
                    hWndActiveWindow = ApplicationExtensions.FindActiveWindowHandle(Application.Current);
                    if (IntPtr.Zero == hWndActiveWindow)
                    {
                        throw new ArgumentNullException("owner");
                    }
                    NativeMethods.SetForegroundWindow(hWndActiveWindow);
                }
            }
            else
            {
                if (!owner.IsActive)
                {
                    owner.Activate();
                }
            }
            MessageBoxResult defaultButtonTag;
            // An explicit default serves as both the dismissal result and the highlighted button.
            // For example, YesNo with None gives result No and highlights Yes, while YesNo with
            // Yes gives Yes for both.
            if (defaultResult == MessageBoxResult.None)
            {
                defaultResult = GetDefaultResult(button);
                defaultButtonTag = GetDefaultButtonTag(button);
            }
            else
            {
                defaultButtonTag = defaultResult;
            }

            // The dialog is suppressed, and the default result returned, only when a flag exists,
            // is set, and AlwaysShow is false. Set is not called on this path.
            if (neverShowAgain != null && neverShowAgain.Get() && !neverShowAgain.AlwaysShow)
            {
                return defaultResult;
            }
            // The caption falls back to the application name. The checkbox starts checked only
            // when AlwaysShow is true.
            UXMessageBox messageBox = new UXMessageBox()
            {
                Bbcode = bbCode,
                Owner = owner,
                Text = messageBoxText,
                Button = button,
                Icon = icon,
                Result = defaultResult,
                DefaultButtonTag = defaultButtonTag,
                IsNeverShowAgainEnabled = neverShowAgain != null,
                IsNeverShowAgainSelected = (neverShowAgain != null && neverShowAgain.AlwaysShow),
                IsHyperlinkEnabled = !string.IsNullOrEmpty(linkText),
                IsBbcodeEnabled = !string.IsNullOrEmpty(bbCode),
                LinkId = linkId,
                LinkText = linkText,
                Title = caption ?? Strings.IDS_APP_NAME,
                DialogCommandAction = dialogCommandAction
            };

            // With an owner, the dialog is centred on it. With no owner at startup, it is centred
            // on the screen. With no owner otherwise, it is shown by the native-handle block
            // below, so each call shows the dialog once.
            if (owner != null)
            {
                messageBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                messageBox.ShowDialog();
            }
            else if (owner == null && showAtStartup)
            {
                messageBox.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                messageBox.ShowDialog();
            }
            //set parent of messagebox to active window,set this window to active window
            if (IntPtr.Zero != hWndActiveWindow)
            {
                // This sets the active window as the native owner and parent. That window is
                // disabled while the modal dialog runs and re-enabled after ShowDialog returns.
                var messageBoxHwnd = new WindowInteropHelper(messageBox) { Owner = hWndActiveWindow }.Handle;
                NativeMethods.SetParent(messageBoxHwnd, hWndActiveWindow);
                NativeMethods.EnableWindow(hWndActiveWindow, false);
                messageBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                messageBox.ShowDialog();
                NativeMethods.EnableWindow(hWndActiveWindow, true);
            }
            // The checkbox state is saved every time the dialog was actually shown, whether or not
            // it changed.
            if (neverShowAgain != null)
            {
                neverShowAgain.Set(messageBox.IsNeverShowAgainSelected);
            }

            // This is the clicked button's tag, or the default result when the dialog closed
            // without a button.
            return messageBox.Result;
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Shows the text with an OK button, using the active window as owner.
        /// </summary>
        public static MessageBoxResult Show(NeverShowAgain neverShowAgain, string messageBoxText)
        {
            return Show(neverShowAgain, messageBoxText, MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(NeverShowAgain neverShowAgain, string messageBoxText, MessageBoxButton button)
        {
            return Show(neverShowAgain, FindOwner(), messageBoxText, null, button, null, MessageBoxResult.None);
        }

        public static MessageBoxResult Show(NeverShowAgain neverShowAgain, string messageBoxText, string caption, MessageBoxButton button)
        {
            return Show(neverShowAgain, FindOwner(), messageBoxText, caption, button, null, MessageBoxResult.None);
        }
        #endregion

        /// <summary>
        /// Recomputes the highlighted button from Button alone, discarding any explicit default. It
        /// only affects IsDefault if called before the window's Loaded event.
        /// </summary>
        public void DetermineDefaultButton()
        {
            DefaultButtonTag = GetDefaultButtonTag(Button);
        }
    }
}
