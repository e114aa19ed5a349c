using System.Windows;
using Ellemex.Framework.UXLibrary.Dialogs;

namespace Disc2Device.Helper
{
  /// <summary>
  /// The program's message box: the framework's message dialog with the program's name as title
  /// and a close (Ok) button.
  /// </summary>
  public static class D2DMessageBox
  {
    /// <summary>
    /// Shows the message modally, owned by the main window when there is one.
    /// </summary>
    public static void ShowClose(string message, bool topmost)
    {
      var dlg = new MessageBoxDlg(StringLoader.LoadString("idsAppName"), message);
      var owner = Application.Current != null ? Application.Current.MainWindow : null;
      if (owner != null && owner.IsVisible)
      {
        dlg.Owner = owner;
        dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
      }
      else
      {
        dlg.WindowStartupLocation = WindowStartupLocation.CenterScreen;
      }
      dlg.Topmost = topmost;
      dlg.ShowDialog();
    }

    /// <summary>
    /// Shows the message with no owner window (e.g. before the main window exists).
    /// </summary>
    public static void ShowCloseNL(string message)
    {
      var dlg = new MessageBoxDlg(StringLoader.LoadString("idsAppName"), message);
      dlg.WindowStartupLocation = WindowStartupLocation.CenterScreen;
      dlg.ShowDialog();
    }
  }
}
