using System.Globalization;
using System.Windows;
using Elnolin.Resources;
using Elnolin.Sdk.Dialogs;

namespace Elnolin.Dialogs
{
    /// <summary>
    /// Asks whether an existing file shall be replaced: the message box of the hub with Yes/No and,
    /// when asked for, the "don't show again" box, which stands for "do the same for all files".
    /// </summary>
    public static class FileReplaceDialog
    {
        public static ReplaceDialogResults Show(string fileName, bool isRememberOptionShown)
        {
            string text = string.Format(CultureInfo.CurrentCulture, Strings.IDS_MEDIATRANSFER_FILE_EXIST, fileName);
            bool isRemembered = false;
            MessageBoxResult answer;
            if (isRememberOptionShown)
            {
                answer = UXMessageBox.Show(
                    new NeverShowAgain(() => false, value => isRemembered = value),
                    null,
                    text,
                    null,
                    MessageBoxButton.YesNo,
                    null,
                    MessageBoxResult.Yes);
            }
            else
            {
                answer = UXMessageBox.Show(text, null, MessageBoxButton.YesNo);
            }

            switch (answer)
            {
                case MessageBoxResult.Yes:
                    return isRemembered ? ReplaceDialogResults.OkRememberResultForAll : ReplaceDialogResults.Ok;
                case MessageBoxResult.No:
                    return isRemembered ? ReplaceDialogResults.CancelRememberResultForAll : ReplaceDialogResults.Cancel;
                default:
                    return ReplaceDialogResults.None;
            }
        }
    }
}
