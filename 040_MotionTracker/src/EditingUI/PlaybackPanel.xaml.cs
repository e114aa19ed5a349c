/*
 * Handles mouse and menu input on a preview player so that an effect can be pasted where the user
 * right-clicked. A right-click stores the cursor's screen position. When DataContext is a
 * PreviewViewModel, it also sets the context menu's second item and open state from the model and
 * clears effect selection. The paste menu handler later reads that stored position, and a left
 * click only clears effect selection.
 */
namespace MotionTracker.EditingUI
{
  using System.Runtime.InteropServices;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;

  using MotionTracker.EditingView;

  using SelleVan.Common;

  /// <summary>
  /// PlaybackPanel.xaml의 상호 작용 논리
  /// </summary>
  public partial class PlaybackPanel : UserControl
  {
    /// <summary>
    /// Screen position from the last right-click; it stays (0,0) until one happens.
    /// </summary>
    private Point _startPoint;

    public PlaybackPanel()
    { 
      this.InitializeComponent();
    }

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern bool GetCursorPos(out SelleVan.Common.NativeMethods.POINT pt);

    private void SamplePlayer_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
      NativeMethods.POINT lpPoint = new NativeMethods.POINT();
      // GetCursorPos reports screen coordinates, not coordinates relative to this control.
      GetCursorPos(out lpPoint);

      this._startPoint.X = lpPoint.x;
      this._startPoint.Y = lpPoint.y;

      var previewModel = this.DataContext as PreviewViewModel;
      if(previewModel != null)
      {
        (((sender as FrameworkElement).ContextMenu.Items.GetItemAt(1)) as MenuItem).IsEnabled = previewModel.IsCopyEffectEnabled;
        (sender as FrameworkElement).ContextMenu.IsOpen = previewModel.HasTrackeObjectAtCurrentTime;
        previewModel.UnSelectAllEffectItem();
      }
    }

    private void PasteItem_Click(object sender, RoutedEventArgs e)
    {
      if ((sender as FrameworkElement).Parent is FrameworkElement)
      {
        var previewModel = this.DataContext as PreviewViewModel;
        if (previewModel != null)
        {
              // The paste runs between History.Start and Commit so that it goes through the
              // solution's history under "Paste Effect".
              EditingViewSolution.Current.History.Start("Paste Effect", EditingViewSolution.OnTimelineChanged);
                previewModel.PasteEffect(PreviewViewModel.PasteEffectOption.Custmize, this._startPoint.X, this._startPoint.Y);
              EditingViewSolution.Current.History.Commit();
            }

      }
    }

    private void SamplePlayer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      var previewModel = this.DataContext as PreviewViewModel;
      if(previewModel != null)
      {
        previewModel.UnSelectAllEffectItem();
      }
    }
  }

}
