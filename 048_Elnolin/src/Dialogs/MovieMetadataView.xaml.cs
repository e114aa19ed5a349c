/*
 * Lets the user resize the movie list's columns by dragging splitter rectangles, and move the
 * in-place editor between the list's cells with the arrow and Tab keys. A drag starts when
 * mouse-down captures the mouse and records its X in left. Each move then widens or narrows the
 * Grid mapped to that splitter, and mouse-up releases the capture. The splitter-to-column map is
 * filled on Loaded. Keyboard navigation climbs from the editing EditableTextBlock to its row,
 * ListBoxItem and VirtualizingStackPanel, and picks a target cell by the depth-first order of
 * EditableTextBlocks. When changing rows it considers only movies whose metadata retrieval has
 * finished, and it scrolls the list when the realized rows run out.
 */
using Ellemex.Library.Extensions;
using Elnolin.Sdk.Controls;
using Elnolin.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;


namespace Elnolin.Dialogs
{

    /// <summary>
    /// Interaction logic for MovieMetadataView.xaml
    /// </summary>
    public partial class MovieMetadataView
    {
        #region Data

        /// <summary>
        /// Pointer X, relative to this view, at the last applied resize step. It is non-null only
        /// while a splitter drag is in progress, and MouseMove and MouseUp do nothing while it is
        /// null.
        /// </summary>
        private double? left;
        /// <summary>
        /// Keyed by the splitter rectangle that raises the mouse events (the event sender), giving
        /// the header Grid whose Width a drag changes. MouseMove also enumerates it to pin every
        /// mapped column to its current size.
        /// </summary>
        private readonly IDictionary<object, Grid> splitterToColumns = new Dictionary<object, Grid>();

        #endregion

        #region Constructors

        public MovieMetadataView()
        {
            InitializeComponent();
        }

        #endregion

        #region Event Handlers

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            // Entries are set through the indexer, so a repeated Loaded overwrites them instead of
            // throwing on duplicate keys.
            splitterToColumns[NameSplitter] = NameColumn;
            splitterToColumns[TitleSplitter] = TitleColumn;
            splitterToColumns[YearSplitter] = YearColumn;
            splitterToColumns[RatingSplitter] = RatingColumn;
        }

        private void Rectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var rectangle = sender as Rectangle;
            if (rectangle == null)
            {
                return;
            }

            // Only a successful capture starts the drag. Capture keeps MouseMove and MouseUp
            // arriving at this rectangle even after the pointer leaves its thin area.
            if (rectangle.CaptureMouse())
            {
                left = e.MouseDevice.GetPosition(this).X;
                e.Handled = true;
            }
        }

        private void Rectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A button-up without a preceding captured button-down is ignored and left unhandled.
            if (!left.HasValue)
            {
                return;
            }

            var rectangle = sender as Rectangle;
            if (rectangle == null)
            {
                return;
            }

            rectangle.ReleaseMouseCapture();
            left = null;
            e.Handled = true;
        }

        private void Rectangle_MouseMove(object sender, MouseEventArgs e)
        {
            if (!left.HasValue)
            {
                return;
            }

            Grid grid;
            // A sender missing from the map, such as one raising events before Loaded, yields
            // null; the event is still marked handled but nothing is resized.
            splitterToColumns.TryGetValue(sender, out grid);
            if (grid == null)
            {
                e.Handled = true;
                return;
            }

            var pos = e.GetPosition(this);
            var deltaX = pos.X - left.Value;
            // Moves under one pixel in either direction are swallowed without updating left, so
            // small moves accumulate until they pass a pixel.
            if (deltaX < 1 && deltaX > -1)
            {
                e.Handled = true;
                return;
            }

            // A column already narrower than the 5-pixel minimum is not resized at all.
            if (grid.ActualWidth < 5)
            {
                e.Handled = true;
                return;
            }

            // Setting each Width to its ActualWidth turns auto or proportional sizing into fixed
            // values. Changing one column then does not make the others resize to compensate.
            foreach (var col in splitterToColumns.Values)
            {
                col.Width = col.ActualWidth;
            }

            CoverImageColumn.Width = CoverImageColumn.ActualWidth;
            MatchColumn.Width = MatchColumn.ActualWidth;

            // With every width fixed, the total can exceed the list's width, so a horizontal
            // scroll bar is allowed.
            ScrollViewer.SetHorizontalScrollBarVisibility(listViewMovies, ScrollBarVisibility.Auto);

            // left advances only by the width change actually applied, so the next delta is
            // measured from the column edge's new place. Example: ActualWidth 20 and deltaX -30
            // would give -10, below the minimum, so the width becomes 5 and left moves by 5 - 20 =
            // -15 instead of -30.
            if (grid.ActualWidth + deltaX >= 5)
            {
                left = left + deltaX;
                grid.Width = grid.ActualWidth + deltaX;
            }
            else
            {
                left = left - grid.ActualWidth + 5;
                grid.Width = 5;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Handles the tunneling event so arrows and Tab are seen before the inner TextBox acts on
        /// them. Does nothing unless the sender is editing.
        /// </summary>
        private void EditableTextBlock_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var current = sender as EditableTextBlock;
            if (current == null || !current.IsEditing)
            {
                return;
            }

            // Climbs from the cell to its row presenter, then to the item container, then to the
            // panel holding the realized items. If any of these is missing, the key passes through
            // untouched.
            var row = GetParent<GridViewRowPresenter>(current);
            if (row == null)
            {
                return;
            }

            var container = GetParent<ListBoxItem>(row);
            if (container == null)
            {
                return;
            }

            var panel = GetParent<VirtualizingStackPanel>(container);
            if (panel == null)
            {
                return;
            }

            EditableTextBlock next = null;
            ListBoxItem nextRow = null;

            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                TextBox internalTextBox = null;
                // The lambda overwrites on each match, so the last TextBox in depth-first order is
                // the one checked.
                TraverseChildren<TextBox>(
                    current,
                    textBox => internalTextBox = textBox);
                // Left and Right leave the cell only with no selection and the caret at the start
                // (Left) or end (Right). Otherwise the key moves the caret inside the TextBox as
                // usual.
                if (internalTextBox != null && internalTextBox.SelectionLength == 0)
                {
                    if (e.Key == Key.Left && internalTextBox.SelectionStart == 0)
                    {
                        next = GetPreferColumn(row, current);
                        if (next == null)
                        {
                            nextRow = GetNextRow(panel, container, true);
                            if (nextRow != null)
                            {
                                // Wrapping back from a row's first cell lands on the block at
                                // depth-first index 3 in the previous row. The result is null if
                                // that row has four or fewer blocks.
                                next = GetColumn(nextRow, 3);
                            }
                        }
                    }
                    else if (e.Key == Key.Right && internalTextBox.SelectionStart == internalTextBox.Text.Length)
                    {
                        next = GetNextColumn(row, current);
                        if (next == null)
                        {
                            nextRow = GetNextRow(panel, container, false);
                            if (nextRow != null)
                            {
                                next = GetColumn(nextRow, 0);
                            }
                        }
                    }
                }
            }
            else if (e.Key == Key.Tab)
            {
                // Tab moves forward like Right, but whatever the caret position or selection.
                next = GetNextColumn(row, current);
                if (next == null)
                {
                    nextRow = GetNextRow(panel, container, false);
                    if (nextRow != null)
                    {
                        next = GetColumn(nextRow, 0);
                    }
                }
            }
            else if (e.Key == Key.Up)
            {
                // Up and Down keep the cell's index in the new row. If current is not found,
                // GetColumnNumber returns the block count, so GetColumn returns null and nothing
                // moves.
                var columnNumber = GetColumnNumber(row, current);
                nextRow = GetNextRow(panel, container, true);
                if (nextRow != null)
                {
                    next = GetColumn(nextRow, columnNumber);
                }
            }
            else if (e.Key == Key.Down)
            {
                var columnNumber = GetColumnNumber(row, current);
                nextRow = GetNextRow(panel, container, false);
                if (nextRow != null)
                {
                    next = GetColumn(nextRow, columnNumber);
                }
            }

            if (next != null)
            {
                // Selection moves only when the target cell is in another row.
                if (nextRow != null)
                {
                    container.IsSelected = false;
                    nextRow.IsSelected = true;
                }

                // Focus is cleared before the editing states are switched. Marking the key handled
                // keeps the TextBox from also processing it.
                Keyboard.ClearFocus();
                current.IsEditing = false;
                next.IsEditing = true;
                e.Handled = true;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Counts EditableTextBlocks under row in depth-first order from zero and returns the one
        /// at columnNumber. The walk always covers the whole row, and the result is null when the
        /// row holds columnNumber or fewer blocks.
        /// </summary>
        private EditableTextBlock GetColumn(UIElement row, int columnNumber)
        {
            EditableTextBlock foundTextBlock = null;
            var index = 0;
            TraverseChildren<EditableTextBlock>(
                row,
                textBlock =>
                {
                    if (index == columnNumber)
                    {
                        foundTextBlock = textBlock;
                    }

                    index++;
                });
            return foundTextBlock;
        }

        /// <summary>
        /// Counts the blocks that precede currentTextBlock; if the block is never met, the result
        /// is the row's total count.
        /// </summary>
        private int GetColumnNumber(UIElement row, EditableTextBlock currentTextBlock)
        {
            var found = false;
            var index = 0;
            TraverseChildren<EditableTextBlock>(
                row,
                textBlock =>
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
        /// Returns the block right after currentTextBlock in depth-first order, or the first block
        /// when currentTextBlock is null. Returns null when it is the last block or absent.
        /// </summary>
        private EditableTextBlock GetNextColumn(UIElement row, EditableTextBlock currentTextBlock)
        {
            EditableTextBlock foundTextBlock = null;

            var found = false;
            TraverseChildren<EditableTextBlock>(
                row,
                textBlock =>
                {
                    if (foundTextBlock == null)
                    {
                        if (currentTextBlock == null)
                        {
                            foundTextBlock = textBlock;
                        }
                        else if (found)
                        {
                            foundTextBlock = textBlock;
                        }
                        else if (textBlock == currentTextBlock)
                        {
                            found = true;
                        }
                    }
                });
            return foundTextBlock;
        }

        /// <summary>
        /// Returns the block right before currentTextBlock. Returns null when it is the first
        /// block, since nothing was recorded yet, or when it is not in the row at all.
        /// </summary>
        private EditableTextBlock GetPreferColumn(UIElement row, EditableTextBlock currentTextBlock)
        {
            EditableTextBlock foundTextBlock = null;

            var found = false;
            TraverseChildren<EditableTextBlock>(
                row,
                textBlock =>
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
        /// isReserve true searches backward. Realized containers are tried first, and ScrollToNext
        /// is used only when none of them qualifies.
        /// </summary>
        private ListBoxItem GetNextRow(VirtualizingStackPanel panel, ListBoxItem currentItem, bool isReserve)
        {
            var nextRow = isReserve ? GetPreferRow(panel, currentItem) : GetNextRow(panel, currentItem);
            if (nextRow == null)
            {
                nextRow = ScrollToNext(panel, currentItem, isReserve);
            }

            return nextRow;
        }

        /// <summary>
        /// Scans the realized containers in panel order and returns the first one after currentItem
        /// whose MovieViewModel has finished getting metadata. Rows still loading, or with another
        /// DataContext, are skipped. Returns null if currentItem is not among the children.
        /// </summary>
        private ListBoxItem GetNextRow(VirtualizingStackPanel panel, ListBoxItem currentItem)
        {
            var found = false;

            foreach (FrameworkElement container in panel.Children)
            {
                if (found)
                {
                    var movieVM = container.DataContext as MovieViewModel;
                    if (movieVM == null || !movieVM.IsGettingMetadataFinished)
                    {
                        continue;
                    }

                    return container as ListBoxItem;
                }

                if (currentItem == container)
                {
                    found = true;
                }
            }

            return null;
        }

        /// <summary>
        /// Remembers the last qualifying container seen before currentItem and returns it when
        /// currentItem is reached, null if none qualified. Returns null if currentItem is never
        /// reached.
        /// </summary>
        private ListBoxItem GetPreferRow(VirtualizingStackPanel panel, ListBoxItem currentItem)
        {
            ListBoxItem container = null;
            foreach (FrameworkElement child in panel.Children)
            {
                if (currentItem == child)
                {
                    return container;
                }

                var movieVM = child.DataContext as MovieViewModel;
                if (movieVM != null && movieVM.IsGettingMetadataFinished)
                {
                    container = child as ListBoxItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches the whole ItemsSource, reversed when isReserve, for the first finished
        /// MovieViewModel after the current row's view model. It asks the ListView to scroll that
        /// item into view, then looks for the item's container among the panel's children. Returns
        /// null when there is no ListView, the source is empty, no such movie exists or no
        /// container matches.
        /// </summary>
        private ListBoxItem ScrollToNext(VirtualizingStackPanel panel, ListBoxItem currentItem, bool isReserve)
        {
            var listView = GetParent<ListView>(panel);
            if (listView == null || listView.ItemsSource.IsNullOrEmpty())
            {
                return null;
            }

            var movies = listView.ItemsSource.OfType<MovieViewModel>();
            var found = false;
            var reserverMovies = isReserve ? movies.Reverse() : movies;
            foreach (var movieVM in reserverMovies)
            {
                if (found && movieVM.IsGettingMetadataFinished)
                {
                    listView.ScrollIntoView(movieVM);
                    foreach (FrameworkElement container in panel.Children)
                    {
                        if (movieVM == container.DataContext)
                        {
                            return container as ListBoxItem;
                        }
                    }

                    return null;
                }

                if (movieVM == currentItem.DataContext)
                {
                    found = true;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns child itself when it is a T, otherwise the nearest visual ancestor that is.
        /// Returns null at the root; a parent that is not a UIElement also ends the climb.
        /// </summary>
        private T GetParent<T>(UIElement child) where T : class
        {
            var final = child as T;
            if (final != null)
            {
                return final;
            }

            var parent = VisualTreeHelper.GetParent(child) as UIElement;
            if (parent != null)
            {
                return GetParent<T>(parent);
            }

            return default(T);
        }

        /// <summary>
        /// Walks the tree pre-order, depth-first: parent first, then each child in index order,
        /// still descending into matched elements. Children that are not UIElements are skipped
        /// with their subtrees. This order defines the cell numbering used by GetColumn,
        /// GetColumnNumber and the next and previous lookups.
        /// </summary>
        private void TraverseChildren<T>(UIElement parent, Action<T> action) where T : class
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            var final = parent as T;
            if (final != null)
            {
                action(final);
            }

            var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i) as UIElement;
                if (child != null)
                {
                    TraverseChildren(child, action);
                }
            }
        }

        #endregion
    }

}
