/*
 * Builds and shows modal WindowTaskDialog instances for several calling needs. Each method sets
 * heading and description, then adds Yes, No and Cancel buttons in that order, but only for labels
 * that are not null or empty. The methods differ in how they choose the owner window, in extra
 * controls such as check boxes or a details expander, and in what they return. That can be the
 * ShowDialog result, the pressed button id, a check box state or the dialog object itself.
 */
using BackItUp.NLogger;
using BackItUp.Theme.CustomControl;
using System;
using System.Windows;

namespace BackItUp.Theme
{
    public class TaskDialogHelper
    {
        /// <summary>
        /// Always makes the main window the owner. The ref flag is passed unchanged to the dialog's
        /// ShowDialogHandleCloseButton, which then decides how the close button is handled.
        /// </summary>
        public static bool? ShowTaskDialog(string heading, string description, string yes, string no, string cancel, ref bool? isHandleCloseButton)
        {
            WindowTaskDialog messageBox = new WindowTaskDialog();
            // WPF throws if Owner is set to a window that has not been shown yet. This overload
            // has no guard against that, unlike the next two.
            messageBox.Owner = Application.Current.MainWindow;
            messageBox.Heading = heading;
            messageBox.Description = description;

            if (!string.IsNullOrEmpty(yes))
            {
                messageBox.Buttons.Add(new WindowTaskDialog.ButtonInfo() { Id = TaskDialogButton.TaskYesButton, MainText = yes, Description = "" });
            }
            if (!string.IsNullOrEmpty(no))
            {
                messageBox.Buttons.Add(new WindowTaskDialog.ButtonInfo() { Id = TaskDialogButton.TaskNoButton, MainText = no, Description = "" });
            }
            if (!string.IsNullOrEmpty(cancel))
            {
                messageBox.Buttons.Add(new WindowTaskDialog.ButtonInfo() { Id = TaskDialogButton.TaskCancelButton, MainText = cancel, Description = "" });
            }

            return messageBox.ShowDialogHandleCloseButton(ref isHandleCloseButton);
        }

        /// <summary>
        /// Passing null or empty for a label leaves that button out. For example, ("T", "D", "OK",
        /// null, null) shows a single Yes-slot button labelled OK.
        /// </summary>
        public static bool? ShowTaskDialog(string heading, string description, string yes, string no, string cancel)
        {
            WindowTaskDialog messageBox = new WindowTaskDialog();
            // Owner is set only when a main window exists and has loaded. Without this check, a
            // dialog raised during startup could throw, so the dialog is shown unowned in that
            // case.
            if (Application.Current.MainWindow != null && Application.Current.MainWindow.IsLoaded)
            {
                messageBox.Owner = Application.Current.MainWindow;
            }
            messageBox.Heading = heading;
            messageBox.Description = description;

            if (!string.IsNullOrEmpty(yes))
            {
                messageBox.Buttons.Add(new WindowTaskDialog.ButtonInfo() { Id = TaskDialogButton.TaskYesButton, MainText = yes, Description = "" });
            }
            if (!string.IsNullOrEmpty(no))
            {
                messageBox.Buttons.Add(new WindowTaskDialog.ButtonInfo() { Id = TaskDialogButton.TaskNoButton, MainText = no, Description = "" });
            }
            if (!string.IsNullOrEmpty(cancel))
            {
                messageBox.Buttons.Add(new WindowTaskDialog.ButtonInfo() { Id = TaskDialogButton.TaskCancelButton, MainText = cancel, Description = "" });
            }

            return messageBox.ShowDialog();
        }

        public static bool? ShowTaskDialog(string heading, string description, string yes, string no, string cancel, ref WindowTaskDialog dialog)
        {
            WindowTaskDialog messageBox = new WindowTaskDialog();
            // The guard also requires the main window to be visible, so a hidden main window does
            // not become the owner.
            if (Application.Current.MainWindow != null && Application.Current.MainWindow.IsLoaded && Application.Current.MainWindow.Visibility == Visibility.Visible)
            {
                messageBox.Owner = Application.Current.MainWindow;
            }
            messageBox.Heading = heading;
            messageBox.Description = description;

            if (!string.IsNullOrEmpty(yes))
            {
                messageBox.Buttons.Add(new WindowTaskDialog.ButtonInfo() { Id = TaskDialogButton.TaskYesButton, MainText = yes, Description = "" });
            }
            if (!string.IsNullOrEmpty(no))
            {
                messageBox.Buttons.Add(new WindowTaskDialog.ButtonInfo() { Id = TaskDialogButton.TaskNoButton, MainText = no, Description = "" });
            }
            if (!string.IsNullOrEmpty(cancel))
            {
                messageBox.Buttons.Add(new WindowTaskDialog.ButtonInfo() { Id = TaskDialogButton.TaskCancelButton, MainText = cancel, Description = "" });
            }
            // The ref variable is set before ShowDialog blocks. A field passed here therefore
            // refers to the open dialog while it is still showing, so other code can reach it.
            dialog = messageBox;
            return messageBox.ShowDialog();
        }

        /// <summary>
        /// whichOne picks the extra control: 1 shows the localized never-show-again check box, 2
        /// shows the keep-backups check box, and any other value shows neither. isVisible false
        /// suppresses both.
        /// </summary>
        public static bool? ShowTaskDialog(string heading, string description, string yes, string no, string cancel, int whichOne, bool isVisible, out bool checkBoxState)
        {
            // If anything throws, the error is logged and the method returns null with
            // checkBoxState false, unless the dialog had already closed.
            bool? returnValue = null;
            checkBoxState = false;
            try
            {
                WindowTaskDialog messageBox = new WindowTaskDialog();

                messageBox.Owner = Application.Current.MainWindow;
                messageBox.Heading = heading;
                messageBox.Description = description;

                if (!string.IsNullOrEmpty(yes))
                {
                    messageBox.Buttons.Add(new WindowTaskDialog.ButtonInfo() { Id = TaskDialogButton.TaskYesButton, MainText = yes, Description = "" });
                }
                if (!string.IsNullOrEmpty(no))
                {
                    messageBox.Buttons.Add(new WindowTaskDialog.ButtonInfo() { Id = TaskDialogButton.TaskNoButton, MainText = no, Description = "" });
                }
                if (!string.IsNullOrEmpty(cancel))
                {
                    messageBox.Buttons.Add(new WindowTaskDialog.ButtonInfo() { Id = TaskDialogButton.TaskCancelButton, MainText = cancel, Description = "" });
                }

                if (isVisible)
                {
                    switch (whichOne)
                    {
                        case 1:
                            messageBox.CheckBox.CheckBoxText = Utilities.Common.ResourceProvider.LoadString("IDS_NEVER_SHOW_AGAIN");
                            messageBox.CheckBox.CheckBoxVisibility = Visibility.Visible;
                            messageBox.CheckBox.IsChecked = false;
                            break;
                        case 2:
                            messageBox.KeepBackupsCheckBox.CheckBoxVisibility = Visibility.Visible;
                            break;
                    }
                }
                returnValue = messageBox.ShowDialog();

                // The state is read whether or not the check box was shown. For example, whichOne
                // 2 with the box ticked gives true; whichOne 1 or any other value reads the
                // never-show-again box.
                if (whichOne == 2)
                {
                    checkBoxState = messageBox.KeepBackupsCheckBox.IsChecked;
                }
                else
                {
                    checkBoxState = messageBox.CheckBox.IsChecked;
                }

            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("Application Exception:", ex);
            }

            return returnValue;
        }

        /// <summary>
        /// When isShowDetails is true, an expander with a localized heading shows the details text.
        /// Otherwise, details is ignored.
        /// </summary>
        public static bool? ShowTaskDialog(string heading, string description, string yes, string no, string cancel, bool isShowDetails, string details)
        {
            WindowTaskDialog messageBox = new WindowTaskDialog();
            messageBox.Owner = Application.Current.MainWindow;
            messageBox.Heading = heading;
            messageBox.Description = description;
            if (isShowDetails)
            {
                messageBox.Expander.ExpanderVisibility = Visibility.Visible;
                messageBox.Expander.ExpanderHeadingText = Utilities.Common.ResourceProvider.LoadString("IDS_SEE_DETAILS");
                messageBox.Expander.ExpanderBodyText = details;
            }
            if (!string.IsNullOrEmpty(yes))
            {
                messageBox.Buttons.Add(new WindowTaskDialog.ButtonInfo() { Id = TaskDialogButton.TaskYesButton, MainText = yes, Description = "" });
            }
            if (!string.IsNullOrEmpty(no))
            {
                messageBox.Buttons.Add(new WindowTaskDialog.ButtonInfo() { Id = TaskDialogButton.TaskNoButton, MainText = no, Description = "" });
            }
            if (!string.IsNullOrEmpty(cancel))
            {
                messageBox.Buttons.Add(new WindowTaskDialog.ButtonInfo() { Id = TaskDialogButton.TaskCancelButton, MainText = cancel, Description = "" });
            }

            return messageBox.ShowDialog();
        }

        /// <summary>
        /// Unlike the ShowTaskDialog overloads, this discards the bool? result and returns the id
        /// of the button that was pressed.
        /// </summary>
        public static TaskDialogButton ShowTaskDlg(string DialogHeading, string DialogDesc, string YesButton, string NoButton, string CancelButton)
        {
            WindowTaskDialog messageBox = new WindowTaskDialog();
            messageBox.Owner = Application.Current.MainWindow;
            messageBox.Heading = DialogHeading;
            messageBox.Description = DialogDesc;

            if (!string.IsNullOrEmpty(YesButton))
            {
                messageBox.Buttons.Add(new WindowTaskDialog.ButtonInfo() { Id = TaskDialogButton.TaskYesButton, MainText = YesButton, Description = "" });
            }
            if (!string.IsNullOrEmpty(NoButton))
            {
                messageBox.Buttons.Add(new WindowTaskDialog.ButtonInfo() { Id = TaskDialogButton.TaskNoButton, MainText = NoButton, Description = "" });
            }
            if (!string.IsNullOrEmpty(CancelButton))
            {
                messageBox.Buttons.Add(new WindowTaskDialog.ButtonInfo() { Id = TaskDialogButton.TaskCancelButton, MainText = CancelButton, Description = "" });
            }

            messageBox.ShowDialog();

            return messageBox.PressedButtonId;
        }
        /// <summary>
        /// This function will create object of WindowTaskDialog and adds given parameter.
        /// </summary>
        /// <returns>TaskDialogButton object.</returns>
        public static TaskDialogButton CreateTaskDialog(string heading, string description, string yes, string no, string cancel, bool isNeverShowMeAgainVisible, out bool isNeverShowMeAgain)
        {
            // The dialog is created before validation, so invalid input still builds a window but
            // never shows it.
            WindowTaskDialog messageBox = new WindowTaskDialog();

            //null check
            if (messageBox == null || string.IsNullOrEmpty(heading) || string.IsNullOrEmpty(description)
                || string.IsNullOrEmpty(yes) || string.IsNullOrEmpty(no))
            {
                // A missing heading, description, Yes label or No label returns Cancel without
                // showing anything, and isNeverShowMeAgain is false. Only the Cancel label is
                // optional.
                isNeverShowMeAgain = false;
                return TaskDialogButton.TaskCancelButton;
            }

            messageBox.Owner = Application.Current.MainWindow;
            messageBox.Heading = heading;
            messageBox.Description = description;

            if (isNeverShowMeAgainVisible)
            {
                messageBox.CheckBox.CheckBoxText = Utilities.Common.ResourceProvider.LoadString("IDS_NEVER_SHOW_AGAIN");
                messageBox.CheckBox.CheckBoxVisibility = Visibility.Visible;
                messageBox.CheckBox.IsChecked = false;
            }

            if (!string.IsNullOrEmpty(yes))
            {
                messageBox.Buttons.Add(new WindowTaskDialog.ButtonInfo() { Id = TaskDialogButton.TaskYesButton, MainText = yes, Description = "" });
            }
            if (!string.IsNullOrEmpty(no))
            {
                messageBox.Buttons.Add(new WindowTaskDialog.ButtonInfo() { Id = TaskDialogButton.TaskNoButton, MainText = no, Description = "" });
            }
            if (!string.IsNullOrEmpty(cancel))
            {
                messageBox.Buttons.Add(new WindowTaskDialog.ButtonInfo() { Id = TaskDialogButton.TaskCancelButton, MainText = cancel, Description = "" });
            }

            messageBox.ShowDialog();
            // The check box is read even when isNeverShowMeAgainVisible was false, in which case
            // it was never shown to the user.
            isNeverShowMeAgain = messageBox.CheckBox.IsChecked;
            return messageBox.PressedButtonId;
        }
    }
}
