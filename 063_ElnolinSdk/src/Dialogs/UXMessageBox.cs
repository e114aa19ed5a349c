/*
 * Every public Show overload fills in defaults and calls the private Show. That method first
 * checks the NeverShowAgain flag, then builds the dialog and sets its caption, default button,
 * icon, OK text and owner. It shows the dialog modally, stores the check box state and maps the
 * pressed button back to a MessageBoxResult. ToButtons, ToButtonId and ToResult translate between
 * the WPF enums and the framework's button ids.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.Framework.UXLibrary.Dialogs;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.Resources;

namespace Elnolin.Sdk.Dialogs
{
    /// <summary>
    /// The SDK's message box, shown with the framework's message dialog over the active window: the
    /// text, the caption (the application title when none is given), an optional icon, the buttons
    /// of a MessageBoxButton and, for a <see cref="NeverShowAgain"/> flag, a check box. A suppressed
    /// message is not shown and answers the default result (or OK/Yes). An open box is a window of
    /// this type, so callers find it among the application's windows by its title.
    /// </summary>
    public class UXMessageBox : MessageBoxDlg
    {
        /// <summary>
        /// Private, so boxes are only made through the static Show methods.
        /// </summary>
        private UXMessageBox(string title, string message, PredefinedButtonId[] buttons, PredefinedButtonId defaultButton)
            : base(title, message, buttons, defaultButton)
        {
        }

        /// <summary>
        /// No default result, so the first button becomes the default one.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(null, null, messageBoxText, null, MessageBoxButton.OK, null, MessageBoxResult.None, null, false);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            return Show(null, null, messageBoxText, caption, MessageBoxButton.OK, null, MessageBoxResult.None, null, false);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return Show(null, null, messageBoxText, caption, button, null, MessageBoxResult.None, null, false);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, BitmapFrame icon, MessageBoxResult defaultResult)
        {
            return Show(null, null, messageBoxText, caption, button, icon, defaultResult, null, false);
        }

        /// <summary>
        /// <paramref name="showAtStartup"/>: the box is shown without an owner, in the task bar (no
        /// main window yet).
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, BitmapFrame icon, bool showAtStartup)
        {
            return Show(null, null, messageBoxText, caption, button, icon, MessageBoxResult.None, null, showAtStartup);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, BitmapFrame icon, MessageBoxResult defaultResult)
        {
            return Show(null, owner, messageBoxText, caption, button, icon, defaultResult, null, false);
        }

        /// <summary>
        /// <paramref name="okText"/> is the text of the OK button.
        /// </summary>
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, string okText, MessageBoxButton button)
        {
            return Show(null, owner, messageBoxText, caption, button, null, MessageBoxResult.None, okText, false);
        }

        public static MessageBoxResult Show(NeverShowAgain neverShowAgain, string messageBoxText, MessageBoxButton button)
        {
            return Show(neverShowAgain, null, messageBoxText, null, button, null, MessageBoxResult.None, null, false);
        }

        public static MessageBoxResult Show(NeverShowAgain neverShowAgain, Window owner, string messageBoxText, string caption, MessageBoxButton button, BitmapFrame icon, MessageBoxResult defaultResult)
        {
            return Show(neverShowAgain, owner, messageBoxText, caption, button, icon, defaultResult, null, false);
        }

        /// <summary>
        /// Runs on the caller's thread and blocks in ShowDialog until the box closes.
        /// </summary>
        private static MessageBoxResult Show(NeverShowAgain neverShowAgain, Window owner, string messageBoxText, string caption, MessageBoxButton button, ImageSource icon, MessageBoxResult defaultResult, string okText, bool showAtStartup)
        {
            // AlwaysShow overrides a stored "never show". When the box is suppressed, a YesNo box
            // with no default answers Yes and an OKCancel box answers OK.
            if (neverShowAgain != null && !neverShowAgain.AlwaysShow && neverShowAgain.Get())
            {
                return defaultResult != MessageBoxResult.None ? defaultResult : PositiveResult(button);
            }

            var buttons = ToButtons(button);
            // A null caption falls back to the application title string; ToButtonId picks the
            // button that takes the default.
            var dialog = new UXMessageBox(caption ?? Strings.IDS_APP_TITLE, messageBoxText, buttons, ToButtonId(defaultResult, buttons));
            dialog.MessageIcon = icon;
            if (okText != null)
            {
                // OK buttons are found by a Tag equal to PredefinedButtonId.Ok; a box without one,
                // such as YesNo, keeps its texts.
                foreach (var okButton in dialog.Buttons.OfType<Button>().Where(b => Equals(b.Tag, PredefinedButtonId.Ok)))
                {
                    okButton.Content = okText;
                }
            }

            // Made only when a flag is given, so neverShowAgainBox is non-null exactly where the
            // flag is written back below.
            CheckBox neverShowAgainBox = null;
            if (neverShowAgain != null)
            {
                neverShowAgainBox = new CheckBox
                {
                    Content = StringLoader.LoadString("IDS_NEVER_SHOW_ME_AGAIN"),
                    IsChecked = neverShowAgain.AlwaysShow,
                    VerticalAlignment = VerticalAlignment.Bottom,
                    Margin = new Thickness(0, 24, 0, 0),
                };
                dialog.ContentContainer.Children.Add(neverShowAgainBox);
            }

            if (showAtStartup)
            {
                // With no main window yet, the box has no owner: it gets its own taskbar button
                // and opens centered on the screen, and the owner argument is not used.
                dialog.ShowInTaskbar = true;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                // When no owner is given, the application's active window is used; a window that
                // is not yet loaded is not taken as owner.
                owner = owner ?? (Application.Current == null ? null : Application.Current.FindActiveWindow());
                if (owner != null && owner.IsLoaded)
                {
                    dialog.Owner = owner;
                    dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
            }

            dialog.ShowDialog();
            if (neverShowAgain != null)
            {
                // Stored after the box closes, whatever button closed it.
                neverShowAgain.Set(neverShowAgainBox.IsChecked == true);
            }

            return ToResult(dialog.Result, button);
        }

        /// <summary>
        /// MessageBoxButton.OK, and any value not listed, gives a lone OK button.
        /// </summary>
        private static PredefinedButtonId[] ToButtons(MessageBoxButton button)
        {
            switch (button)
            {
                case MessageBoxButton.OKCancel:
                    return UseButtons.OkCancel;
                case MessageBoxButton.YesNo:
                    return UseButtons.YesNo;
                case MessageBoxButton.YesNoCancel:
                    return UseButtons.YesNoCancel;
                default:
                    return UseButtons.Ok;
            }
        }

        private static PredefinedButtonId ToButtonId(MessageBoxResult result, PredefinedButtonId[] buttons)
        {
            switch (result)
            {
                case MessageBoxResult.OK:
                    return PredefinedButtonId.Ok;
                case MessageBoxResult.Cancel:
                    return PredefinedButtonId.Cancel;
                case MessageBoxResult.Yes:
                    return PredefinedButtonId.Yes;
                case MessageBoxResult.No:
                    return PredefinedButtonId.No;
                default:
                    // None, or any result not listed, makes the first button the default: Ok for
                    // OKCancel, Yes for YesNoCancel.
                    return buttons[0];
            }
        }

        /// <summary>
        /// Closing the box without a button answers Cancel, or No where there is no Cancel button.
        /// </summary>
        private static MessageBoxResult ToResult(PredefinedButtonId id, MessageBoxButton button)
        {
            // Example: an OK box closed without a button answers OK, and a YesNoCancel box answers
            // Cancel.
            switch (id)
            {
                case PredefinedButtonId.Ok:
                    return MessageBoxResult.OK;
                case PredefinedButtonId.Yes:
                    return MessageBoxResult.Yes;
                case PredefinedButtonId.No:
                    return MessageBoxResult.No;
                default:
                    if (button == MessageBoxButton.YesNo)
                    {
                        return MessageBoxResult.No;
                    }

                    return button == MessageBoxButton.OK ? MessageBoxResult.OK : MessageBoxResult.Cancel;
            }
        }

        private static MessageBoxResult PositiveResult(MessageBoxButton button)
        {
            // The answer for a suppressed box without a default: Yes for a box that has a Yes
            // button, otherwise OK.
            return button == MessageBoxButton.YesNo || button == MessageBoxButton.YesNoCancel ? MessageBoxResult.Yes : MessageBoxResult.OK;
        }
    }
}
