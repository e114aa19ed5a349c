/*
 * Limits a splitter drag so the row above keeps at least its MinHeight. Class handlers forward
 * DragStarted and DragCompleted to the instance. The instance caps the row below's MaxHeight for
 * the drag and restores it afterwards, with row2 and savedMaxLength carrying that state between
 * the two events.
 */
namespace Disc2Device.Controls.Source
{
  #region Using directives
  using System.Windows.Controls;
  using System.Windows;
  #endregion

  public class FixedGridSplitter : GridSplitter
  {
    private RowDefinition row2;
    private double savedMaxLength;

    static FixedGridSplitter()
    {
      new GridSplitter();     // Touch this to make sure DefaultStyleKey is initialized.

      EventManager.RegisterClassHandler(typeof(FixedGridSplitter), GridSplitter.DragCompletedEvent, new System.Windows.Controls.Primitives.DragCompletedEventHandler(OnDragCompleted));
      EventManager.RegisterClassHandler(typeof(FixedGridSplitter), GridSplitter.DragStartedEvent, new System.Windows.Controls.Primitives.DragStartedEventHandler(OnDragStarted));
    }

    private static void OnDragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
    {
      ((FixedGridSplitter)sender).OnDragStarted(e);
    }

    private static void OnDragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
    {
      ((FixedGridSplitter)sender).OnDragCompleted(e);
    }

    /// <summary>
    /// Expects a Grid parent with rows directly above and below the splitter's row. Example: the
    /// row above is 300 high with MinHeight 100 and the row below is 200, so the cap is 400 and the
    /// row above can shrink only to 100.
    /// </summary>
    private void OnDragStarted(System.Windows.Controls.Primitives.DragStartedEventArgs sender)
    {
      var grid = this.Parent as Grid;
      if (grid == null)
        return;

      var rowIndex = (int)this.GetValue(Grid.RowProperty);
      var row1 = grid.RowDefinitions[rowIndex - 1];

      // The row we're messing with
      row2 = grid.RowDefinitions[rowIndex + 1];

      savedMaxLength = row2.MaxHeight;

      var maxHeight = row1.ActualHeight + row2.ActualHeight - row1.MinHeight;
      row2.MaxHeight = maxHeight;
    }

    private void OnDragCompleted(System.Windows.Controls.Primitives.DragCompletedEventArgs sender)
    {
      // Relies on OnDragStarted having set row2; clearing it afterwards drops the reference until
      // the next drag.
      row2.MaxHeight = savedMaxLength;
      row2 = null;
    }
  }
}
