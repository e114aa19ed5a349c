using Ellemex.Framework.UXLibrary.Controls;

namespace Disc2Device.Dialogs
{
  /// <summary>
  /// Asks whether to close although a transfer is running; DialogResultPredefined is No when the
  /// user lets the program close.
  /// </summary>
  public partial class ChangesLostWindow : ToolWindow
  {
    public ChangesLostWindow()
    {
      InitializeComponent();
      PredefinedButtons = new[] { PredefinedButtonId.Yes, PredefinedButtonId.No };
      DefaultPredefinedButton = PredefinedButtonId.Yes;
    }
  }
}
