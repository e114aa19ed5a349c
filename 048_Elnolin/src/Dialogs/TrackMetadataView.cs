/*
 * Shows a list of tracks as a grid with editable cells, lets the user resize its columns by
 * dragging, and lets the user move between cells from the keyboard. Pressing on a splitter
 * rectangle records the pointer X in the left field. Each later mouse move then widens or narrows
 * the column mapped to that splitter, never below 5 pixels. While a cell is editing, arrow keys
 * and Tab pick a target cell by walking the visual tree and move editing there, also moving the
 * selection when the target lies in another row. Rows whose track has not finished getting
 * metadata are skipped, and the splitter map is filled on Loaded, after Connect has assigned the
 * elements.
 */
namespace Elnolin.Dialogs
{

public class TrackMetadataView : global::System.Windows.Controls.UserControl, global::System.Windows.Markup.IComponentConnector, global::System.Windows.Markup.IStyleConnector
{
    /// <summary>
    /// Pointer X, relative to this control, where the current splitter drag is anchored. It is null
    /// when no drag is in progress, and the move and button-up handlers test it before acting.
    /// </summary>
    private global::System.Nullable<double> left;
    internal global::System.Windows.Controls.Grid AlbumArtColumn;
    internal global::System.Windows.Controls.Grid TrackColumn;
    internal global::System.Windows.Controls.Grid TitleColumn;
    internal global::System.Windows.Controls.Grid AlbumColumn;
    internal global::System.Windows.Controls.Grid ArtistColumn;
    internal global::System.Windows.Controls.Grid GenreColumn;
    internal global::System.Windows.Controls.Grid MatchColumn;
    internal global::System.Windows.Controls.ListView listViewTracks;
    internal global::System.Windows.Controls.GridView GridView;
    internal global::System.Windows.Shapes.Rectangle TrackSplitter;
    internal global::System.Windows.Shapes.Rectangle TitleSplitter;
    internal global::System.Windows.Shapes.Rectangle AlbumSplitter;
    internal global::System.Windows.Shapes.Rectangle ArtistSplitter;
    internal global::System.Windows.Shapes.Rectangle GenreSplitter;
    /// <summary>
    /// Set on the first InitializeComponent call so the markup is loaded only once per instance.
    /// </summary>
    private bool _contentLoaded;

    // Explicit parameterless constructor (required for XAML instantiation)
    public TrackMetadataView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Maps each splitter rectangle to the column grid it resizes. The mouse handlers look up the
    /// sender here, so a rectangle not in the map resizes nothing. AlbumArtColumn and MatchColumn
    /// have no entry, so dragging never targets them.
    /// </summary>
    private readonly global::System.Collections.Generic.IDictionary<object, global::System.Windows.Controls.Grid> splitterToColumns = new global::System.Collections.Generic.Dictionary<object, global::System.Windows.Controls.Grid>();
    /// <summary>
    /// Runs on Loaded because the named element fields are only assigned by Connect while
    /// InitializeComponent loads the markup. Indexer assignment means a repeated Loaded just
    /// overwrites the same five entries.
    /// </summary>
    private void self_Loaded(object? sender, global::System.Windows.RoutedEventArgs e)
    {
        this.splitterToColumns[this.TrackSplitter] = this.TrackColumn;
        this.splitterToColumns[this.TitleSplitter] = this.TitleColumn;
        this.splitterToColumns[this.AlbumSplitter] = this.AlbumColumn;
        this.splitterToColumns[this.ArtistSplitter] = this.ArtistColumn;
        this.splitterToColumns[this.GenreSplitter] = this.GenreColumn;
    }

    private void Rectangle_MouseLeftButtonDown(object? sender, global::System.Windows.Input.MouseButtonEventArgs e)
    {
        global::System.Windows.Shapes.Rectangle? s = sender as global::System.Windows.Shapes.Rectangle;
        if (s != null)
        {
            // The drag is anchored only when capture succeeds, so later move and up events keep
            // reaching this rectangle even after the pointer leaves its area.
            if (s.CaptureMouse())
            {
                left = e.MouseDevice.GetPosition(this).X;
                e.Handled = true;
            }
        }
    }

    private void Rectangle_MouseLeftButtonUp(object? sender, global::System.Windows.Input.MouseButtonEventArgs e)
    {
        // A release with no drag in progress is ignored.
        if (!left.HasValue) return;
            
        var rect = sender as global::System.Windows.Shapes.Rectangle;
        if (rect != null)
        {
            rect.ReleaseMouseCapture();
            // Clearing the anchor ends the drag; MouseMove does nothing until the next press sets
            // it again.
            left = default(double?);
            e.Handled = true;
        }
    }

    private void Rectangle_MouseMove(object? sender, global::System.Windows.Input.MouseEventArgs e)
    {
        if (left.HasValue)
        {
            global::System.Windows.Controls.Grid? column = null;

            // TryGetValue leaves column null for an unmapped sender, which skips the resize but
            // still marks the event handled below.
            this.splitterToColumns.TryGetValue(sender, out column);
            if (column != null)
            {
                var pos = e.GetPosition(this);
                // Offset is how far the pointer has moved since the anchor, positive to the right.
                var offset = pos.X - left!.Value;

                // Movements under one pixel either way are ignored, so each resize step is at
                // least one pixel.
                if (offset <= -1.0 || offset >= 1.0)
                {
                    // A column already narrower than 5 pixels is left as it is.
                    if (column.ActualWidth >= 5.0)
                    {
                        // Every column is pinned to its current rendered width, so changing one
                        // column's Width cannot make the grid redistribute space among the others.
                        foreach(var col in this.splitterToColumns.Values)
                        {
                            col.Width = col.ActualWidth;
                        }

                        this.AlbumArtColumn.Width = this.AlbumArtColumn.ActualWidth;
                        this.MatchColumn.Width = this.MatchColumn.ActualWidth;

                        // Once widths are fixed, the total may exceed the view, so the list may
                        // now show a horizontal scrollbar when needed.
                        global::System.Windows.Controls.ScrollViewer.SetHorizontalScrollBarVisibility(this.listViewTracks, global::System.Windows.Controls.ScrollBarVisibility.Auto);

                        // Example: anchor 200, pointer 230 and a column 100 wide give offset 30,
                        // so the column becomes 130 and the anchor 230. The anchor follows the
                        // pointer so the next move measures only new movement.
                        if (column.ActualWidth + offset >= 5) 
                        {
                            this.left = this.left + offset;
                            column.Width = column.ActualWidth + offset;
                        } 
                        else 
                        {
                            // The width is clamped at 5 pixels, and the anchor moves only by the
                            // amount the column really shrank. Example: anchor 200, column 20 and
                            // offset -30 give 20-30=-10, which is below 5. The result is width 5
                            // and anchor 200-20+5=185.
                            this.left = this.left - column.ActualWidth + 5;
                            column.Width = 5;
                        }
                    }
                }
            }

            // The event is handled for any move during a drag, even one too small to resize.
            e.Handled = true;
        }
    }

    /// <summary>
    /// Moves editing between cells from the keyboard. If no target cell is found, the key is left
    /// unhandled and keeps its normal effect.
    /// </summary>
    private void EditableTextBlock_PreviewKeyDown(object sender, global::System.Windows.Input.KeyEventArgs e)
    {
        if (!(sender is global::Elnolin.Sdk.Controls.EditableTextBlock textBlock))
        {
            return;
        }

        // Navigation applies only while the cell is editing.
        if (!textBlock.IsEditing)
        {
            return;
        }

        // Walks up from the cell to its row presenter, then to the list item holding that row,
        // then to the virtualizing panel holding the items. Any missing ancestor stops navigation.
        var parentRow = this.GetParent<global::System.Windows.Controls.GridViewRowPresenter>(textBlock);
        if (parentRow == null)
        {
            return;
        }

        var parentItem = this.GetParent<global::System.Windows.Controls.ListBoxItem>(parentRow);
        if (parentItem == null)
        {
            return;
        }

        var parentPanel = this.GetParent<global::System.Windows.Controls.VirtualizingStackPanel>(parentItem);
        if (parentPanel == null)
        {
            return;
        }

        global::Elnolin.Sdk.Controls.EditableTextBlock? nextTextBlock = null;
        global::System.Windows.Controls.ListBoxItem?   nextRow      = null;

        // Left and Right leave the cell only when the caret sits at the matching edge of the text
        // with nothing selected. Otherwise the key moves the caret as usual.
        if (e.Key == global::System.Windows.Input.Key.Left
            || e.Key == global::System.Windows.Input.Key.Right)
        {
            global::System.Windows.Controls.TextBox? internalTextBox = null;
            // The callback overwrites on each match, so the last TextBox found in the cell's
            // subtree is the one used.
            this.TraverseChildren<global::System.Windows.Controls.TextBox>(textBlock, (textBox) => {
                internalTextBox = textBox;
            });

            if (internalTextBox is not null && internalTextBox.SelectionLength == 0)
            {
                if (e.Key == global::System.Windows.Input.Key.Left
                    && internalTextBox.SelectionStart == 0)
                {
                    // At the start of the text, editing goes to the previous editable cell in the
                    // row. From the first cell it wraps to the previous finished row, at its cell
                    // with index 3.
                    nextTextBlock = this.GetPreferColumn(parentRow, textBlock);

                    if (nextTextBlock == null)
                    {
                        nextRow = this.GetNextRow(parentPanel, parentItem, true);

                        if (nextRow != null)
                        {
                            nextTextBlock = this.GetColumn(nextRow, 3);
                        }
                    }
                }
                else if (e.Key == global::System.Windows.Input.Key.Right
                    && internalTextBox.SelectionStart == internalTextBox.Text.Length)
                {
                    // At the end of the text, editing goes to the next editable cell. From the
                    // last cell it wraps to index 0 of the next finished row.
                    nextTextBlock = this.GetNextColumn(parentRow, textBlock);

                    if (nextTextBlock == null)
                    {
                        nextRow = this.GetNextRow(parentPanel, parentItem, false);

                        if (nextRow != null)
                        {
                            nextTextBlock = this.GetColumn(nextRow, 0);
                        }
                    }
                }
            }
        }
        else if (e.Key == global::System.Windows.Input.Key.Tab)
        {
            // Tab moves forward like Right at the end of the text, but without checking the caret
            // or selection.
            nextTextBlock = this.GetNextColumn(parentRow, textBlock);

            if (nextTextBlock == null)
            {
                nextRow = this.GetNextRow(parentPanel, parentItem, false);

                if (nextRow != null)
                {
                    nextTextBlock = this.GetColumn(nextRow, 0);
                }
            }
        }

        else if (e.Key == global::System.Windows.Input.Key.Up)
        {
            // Up and Down keep the column index and change only the row. There is no target when
            // no finished row exists in that direction.
            var columnNumber = this.GetColumnNumber(parentRow, textBlock);
            nextRow = this.GetNextRow(parentPanel, parentItem, true);

            if (nextRow != null)
            {
                nextTextBlock = this.GetColumn(nextRow, columnNumber);
            }
        }
        else if (e.Key == global::System.Windows.Input.Key.Down)
        {
            var columnNumber = this.GetColumnNumber(parentRow, textBlock);
            nextRow = this.GetNextRow(parentPanel, parentItem, false);

            if (nextRow != null)
            {
                nextTextBlock = this.GetColumn(nextRow, columnNumber);
            }
        }

        if (nextTextBlock != null)
        {
            // Moving to another row moves the list selection with it.
            if (nextRow != null)
            {
                parentItem.IsSelected = false;
                nextRow.IsSelected = true;
            }

            // Focus is cleared before editing is switched from the current cell to the next one.
            // Marking the event handled stops the key from also moving the caret or focus.
            global::System.Windows.Input.Keyboard.ClearFocus();
            textBlock.IsEditing = false;
            nextTextBlock.IsEditing = true;
            e.Handled = true;
        }
    }

    /// <summary>
    /// Returns the editable block at a zero-based index, counting in the order of a depth-first
    /// walk of the row. It returns null when the row has fewer blocks. This walk order defines the
    /// column numbers used by the key handler.
    /// </summary>
    private global::Elnolin.Sdk.Controls.EditableTextBlock? GetColumn(global::System.Windows.UIElement row, int columnNumber)
    {
        global::Elnolin.Sdk.Controls.EditableTextBlock? result = null;

        var index = 0;
        this.TraverseChildren<global::Elnolin.Sdk.Controls.EditableTextBlock>(row, textBlock =>
        {
            if (index == columnNumber)
            {
                result = textBlock;
            }
            index++;
        });

        return result;
    }

    /// <summary>
    /// Returns the zero-based position of the given block in walk order; the count stops rising
    /// once the block is found. If the block is never found, the result is the total number of
    /// blocks, for example 4 for a row of four blocks, which GetColumn then turns into null.
    /// </summary>
    private int GetColumnNumber(global::System.Windows.UIElement row, global::Elnolin.Sdk.Controls.EditableTextBlock currentTextBlock)
    {
        var found = false;
        var index = 0;
        this.TraverseChildren<global::Elnolin.Sdk.Controls.EditableTextBlock>(row, textBlock =>
        {
            if (!found)
            {
                if (textBlock == currentTextBlock)
                {
                    found = true;
                }
                else
                {
                    index++;
                }
            }
        });

        return index;
    }

    /// <summary>
    /// Returns the block after the current one in walk order, or the first block when current is
    /// null. It gives null when current is the last block or is not in the row.
    /// </summary>
    private global::Elnolin.Sdk.Controls.EditableTextBlock? GetNextColumn(global::System.Windows.UIElement row, global::Elnolin.Sdk.Controls.EditableTextBlock? currentTextBlock)
    {
        global::Elnolin.Sdk.Controls.EditableTextBlock? found_text_block = null;
        var found = false;
        this.TraverseChildren<global::Elnolin.Sdk.Controls.EditableTextBlock>(row, textBlock =>
        {
            if (found_text_block == null)
            {
                if (currentTextBlock == null)
                {
                    found_text_block = textBlock;
                }
                else if (found)
                {
                    found_text_block = textBlock;
                }
                else if (textBlock == currentTextBlock)
                {
                    found = true;
                }
            }
        });

        return found_text_block;
    }
        
    /// <summary>
    /// Returns the block just before the current one, because foundTextBlock keeps the last block
    /// seen until the current one turns up. It is null when current is the first block, since
    /// nothing was seen before it, or when current is not in the row.
    /// </summary>
    private global::Elnolin.Sdk.Controls.EditableTextBlock? GetPreferColumn(global::System.Windows.UIElement row, global::Elnolin.Sdk.Controls.EditableTextBlock currentTextBlock)
    {
        global::Elnolin.Sdk.Controls.EditableTextBlock? foundTextBlock = null;
        var found = false;
        this.TraverseChildren<global::Elnolin.Sdk.Controls.EditableTextBlock>(row, textBlock =>
        {
            if (!found)
            {
                if (textBlock == currentTextBlock)
                {
                    found = true;
                }
                else
                {
                    foundTextBlock = textBlock;
                }
            }
        });

        if (!found)
        {
            return null;
        }

        return foundTextBlock;
    }

    /// <summary>
    /// Finds the neighbouring finished row among the realized containers: the previous one when
    /// isReserve is true, the next one otherwise. When the panel holds no such row, it falls back
    /// to ScrollToNext, which searches the list's item source.
    /// </summary>
    private global::System.Windows.Controls.ListBoxItem? GetNextRow(
        global::System.Windows.Controls.VirtualizingStackPanel panel,
        global::System.Windows.Controls.ListBoxItem           currentItem,
        bool                                                   isReserve
    ) {
        var preferNextItem = isReserve
            ? this.GetPreferRow(panel, currentItem)
            : this.GetNextRow(panel, currentItem);

        if (preferNextItem == null)
        {
            preferNextItem = this.ScrollToNext(panel, currentItem, isReserve);
        }

        return preferNextItem;
    }

    /// <summary>
    /// Gets the next row from a <see href="https://learn.microsoft.com/dotnet/api/system.windows.controls.virtualizingstackpanel">VirtualizingStackPanel</see> to the right of or below a certain item.
    /// </summary>
    /// <param name="panel">The <see href="https://learn.microsoft.com/dotnet/api/system.windows.controls.virtualizingstackpanel">VirtualizingStackPanel</see> to get the next row for.</param>
    /// <param name="currentItem">The current row (item in the panel).</param>
    /// <returns>The next row or null.</returns>
    private global::System.Windows.Controls.ListBoxItem? GetNextRow(global::System.Windows.Controls.VirtualizingStackPanel panel, global::System.Windows.Controls.ListBoxItem currentItem)
    {
        // Only the panel's current Children are searched, so a row without a container there
        // cannot be returned here.
        var found = false;
        foreach (global::System.Windows.FrameworkElement child in panel.Children)
        {
            if (found)
            {
                var rowData = child.DataContext as global::Elnolin.ViewModels.TrackViewModel;
                // Rows without a track view model, or whose metadata work is not finished, are
                // skipped and the search continues.
                if (rowData == null || !rowData.IsGettingMetadataFinished)
                    continue;

                return child as global::System.Windows.Controls.ListBoxItem;
            }
            else
            {
                if (currentItem == child)
                {
                    found = true;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Gets the next row from a <see href="https://learn.microsoft.com/dotnet/api/system.windows.controls.virtualizingstackpanel">VirtualizingStackPanel</see> to the left of or above a certain item.
    /// </summary>
    /// <param name="panel">The <see href="https://learn.microsoft.com/dotnet/api/system.windows.controls.virtualizingstackpanel">VirtualizingStackPanel</see> to get the next row for.</param>
    /// <param name="currentItem">The current row (item in the panel).</param>
    /// <returns>The previously handled row or null.</returns>
    private global::System.Windows.Controls.ListBoxItem? GetPreferRow(global::System.Windows.Controls.VirtualizingStackPanel panel, global::System.Windows.Controls.ListBoxItem currentItem)
    {
        global::System.Windows.Controls.ListBoxItem? prevItem = null;
        foreach (global::System.Windows.FrameworkElement child in panel.Children)
        {
            // prevItem holds the last finished row seen before reaching the current one. If the
            // current item is not among the children, the result is null.
            if (currentItem == child)
            {
                return prevItem;
            }
                
            var itemData = child.DataContext as global::Elnolin.ViewModels.TrackViewModel;
            if (itemData != null && itemData.IsGettingMetadataFinished)
            {
                prevItem = child as global::System.Windows.Controls.ListBoxItem;
            }
        }

        return null;
    }

    /// <summary>
    /// Searches the whole item source for the first finished track after the current row's track,
    /// in list order or reversed when isReserve is true. It scrolls that track into view and
    /// returns its container.
    /// </summary>
    private global::System.Windows.Controls.ListBoxItem? ScrollToNext(global::System.Windows.Controls.VirtualizingStackPanel panel, global::System.Windows.Controls.ListBoxItem currentItem, bool isReserve)
    {
        var parentList = this.GetParent<global::System.Windows.Controls.ListView>(panel);
        // With no list ancestor, or an item source the extension reports as null or empty, there
        // is nothing to search.
        if (parentList == null || global::Ellemex.Library.Extensions.CollectionExtensions.IsNullOrEmpty(parentList.ItemsSource))
        {
            return null;
        }

        // Items that are not track view models are filtered out.
        var tracks = global::System.Linq.Enumerable.OfType<global::Elnolin.ViewModels.TrackViewModel>(parentList.ItemsSource);

        var found = false;
        foreach (var track in isReserve ? global::System.Linq.Enumerable.Reverse(tracks) : tracks)
        {
            if (found && track.IsGettingMetadataFinished)
            {
                // After ScrollIntoView, the panel's children are searched for a container bound to
                // the track. The result is null if none is among them at that moment.
                parentList.ScrollIntoView(track);
                foreach (global::System.Windows.FrameworkElement child in panel.Children)
                {
                    if (track == child.DataContext)
                    {
                        return child as global::System.Windows.Controls.ListBoxItem;
                    }
                }

                return null;
            }
            else
            {
                // The current track is matched by reference against the row's data context; tracks
                // before it are passed over.
                if (track == currentItem.DataContext)
                {
                    found = true;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the element itself when it already has type T; otherwise it walks up the visual tree
    /// one parent at a time. It returns null when the top is reached without a match or a parent is
    /// not a UIElement.
    /// </summary>
    private T? GetParent<T>(global::System.Windows.UIElement child) where T : class
    {
        if (child is T item)
        {
            return item;
        }

        if (global::System.Windows.Media.VisualTreeHelper.GetParent(child) is global::System.Windows.UIElement parent)
        {
            return this.GetParent<T>(parent);
        }

        return default(T?);
    }

    /// <summary>
    /// Calls action on every element of type T in the subtree, depth first: the parent before its
    /// children, and children in index order. This pre-order fixes the column indices used by the
    /// navigation helpers.
    /// </summary>
    private void TraverseChildren<T>(global::System.Windows.UIElement parent, global::System.Action<T> action) where T : class
    {
        if (action == null)
        {
            throw new global::System.ArgumentNullException("action");
        }

        if (parent is T item)
        {
            action(item);
        }

        var childrenCount = global::System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
        for (var i = 0; i < childrenCount; i++)
        {
            var child = global::System.Windows.Media.VisualTreeHelper.GetChild(parent, i) as global::System.Windows.UIElement;
            if (child != null)
            {
                this.TraverseChildren(child, action);
            }
        }
    }

    /// <summary>
    /// Loads this control's markup once; loading assigns the named fields and attaches handlers
    /// through the two Connect methods.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public void InitializeComponent()
    {
        if (_contentLoaded)
        {
            return;
        }
        _contentLoaded = true;
        global::System.Uri resourceLocater = new global::System.Uri("/MediaHub.Core;component/dialogs/trackmetadataview.xaml", global::System.UriKind.Relative);
        global::System.Windows.Application.LoadComponent(this, resourceLocater);
    }

    /// <summary>
    /// Called for each connection id while the markup loads. Ids 1 to 10 hook Loaded and set the
    /// column, list and grid view fields. The five splitter ids set the rectangle fields and attach
    /// all three drag handlers. Any other id sets the loaded flag.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
    {
        switch (connectionId)
        {
            case 1:
                ((global::Elnolin.Dialogs.TrackMetadataView)target).Loaded += this.self_Loaded;
                break;
            case 2:
                this.AlbumArtColumn = (global::System.Windows.Controls.Grid)target;
                break;
            case 3:
                this.TrackColumn = (global::System.Windows.Controls.Grid)target;
                break;
            case 4:
                this.TitleColumn = (global::System.Windows.Controls.Grid)target;
                break;
            case 5:
                this.AlbumColumn = (global::System.Windows.Controls.Grid)target;
                break;
            case 6:
                this.ArtistColumn = (global::System.Windows.Controls.Grid)target;
                break;
            case 7:
                this.GenreColumn = (global::System.Windows.Controls.Grid)target;
                break;
            case 8:
                this.MatchColumn = (global::System.Windows.Controls.Grid)target;
                break;
            case 9:
                this.listViewTracks = (global::System.Windows.Controls.ListView)target;
                break;
            case 10:
                this.GridView = (global::System.Windows.Controls.GridView)target;
                break;
            // Every splitter gets the same three handlers; the map filled on Loaded tells them
            // which column to resize.
            case 12:
                this.TrackSplitter = (global::System.Windows.Shapes.Rectangle)target;
                this.TrackSplitter.MouseLeftButtonDown += this.Rectangle_MouseLeftButtonDown;
                this.TrackSplitter.MouseLeftButtonUp += this.Rectangle_MouseLeftButtonUp;
                this.TrackSplitter.MouseMove += this.Rectangle_MouseMove;
                break;
            case 14:
                this.TitleSplitter = (global::System.Windows.Shapes.Rectangle)target;
                this.TitleSplitter.MouseLeftButtonDown += this.Rectangle_MouseLeftButtonDown;
                this.TitleSplitter.MouseLeftButtonUp += this.Rectangle_MouseLeftButtonUp;
                this.TitleSplitter.MouseMove += this.Rectangle_MouseMove;
                break;
            case 16:
                this.AlbumSplitter = (global::System.Windows.Shapes.Rectangle)target;
                this.AlbumSplitter.MouseLeftButtonDown += this.Rectangle_MouseLeftButtonDown;
                this.AlbumSplitter.MouseLeftButtonUp += this.Rectangle_MouseLeftButtonUp;
                this.AlbumSplitter.MouseMove += this.Rectangle_MouseMove;
                break;
            case 18:
                this.ArtistSplitter = (global::System.Windows.Shapes.Rectangle)target;
                this.ArtistSplitter.MouseLeftButtonDown += this.Rectangle_MouseLeftButtonDown;
                this.ArtistSplitter.MouseLeftButtonUp += this.Rectangle_MouseLeftButtonUp;
                this.ArtistSplitter.MouseMove += this.Rectangle_MouseMove;
                break;
            case 19:
                this.GenreSplitter = (global::System.Windows.Shapes.Rectangle)target;
                this.GenreSplitter.MouseLeftButtonDown += this.Rectangle_MouseLeftButtonDown;
                this.GenreSplitter.MouseLeftButtonUp += this.Rectangle_MouseLeftButtonUp;
                this.GenreSplitter.MouseMove += this.Rectangle_MouseMove;
                break;
            default:
                this._contentLoaded = true;
                break;
        }
    }

    /// <summary>
    /// Attaches the key handler to the editable cells for ids 11, 13, 15 and 17; other ids do
    /// nothing.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    void global::System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target)
    {
        switch (connectionId)
        {
            case 11:
                ((global::Elnolin.Sdk.Controls.EditableTextBlock)(target)).PreviewKeyDown += this.EditableTextBlock_PreviewKeyDown;
                break;
            case 13:
                ((global::Elnolin.Sdk.Controls.EditableTextBlock)(target)).PreviewKeyDown += this.EditableTextBlock_PreviewKeyDown;
                break;
            case 15:
                ((global::Elnolin.Sdk.Controls.EditableTextBlock)(target)).PreviewKeyDown += this.EditableTextBlock_PreviewKeyDown;
                break;
            case 17:
                ((global::Elnolin.Sdk.Controls.EditableTextBlock)(target)).PreviewKeyDown += this.EditableTextBlock_PreviewKeyDown;
                break;
        }
    }
}
}
