/*
 * Shows a list of clip art and lets the user add an item in two ways: by releasing the left button
 * over a grid, or by dragging the item out of the list. The list's data comes from the main
 * window's clip art view model. On each selection change, the list container for the view model's
 * current item is cached, and a drag later uses it as the visual for an adorner on the main
 * window's adorn grid. A press records the screen cursor position. A move that passes a 10-pixel
 * threshold starts a blocking drag-and-drop that carries the current item's absolute path, and the
 * adorner is removed when the drag ends.
 */
namespace CalmeVan.UIControl
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;

    public partial class ClipArtProperty : UserControl
    {
        private AdornerLayer _adornerLayer;
        private System.Windows.Point _startPoint = new System.Windows.Point();
        private object _selectItem;

        public ClipArtProperty()
        {
            this.InitializeComponent();

            // The application's main window must already be a MainWindow when this control is
            // built, because the view model is read from it.
            MainWindow mwindow = System.Windows.Application.Current.MainWindow as MainWindow;
            this.DataContext = mwindow.ClipArtPropertyViewModel;
        }

        private void clipArtListbox_Loaded(object sender, RoutedEventArgs e)
        {
            // If the list loads with an item already selected, it is scrolled into view so the
            // user sees the selection.
            if (this.clipArtListbox.SelectedItem != null)
            {
                this.clipArtListbox.ScrollIntoView(this.clipArtListbox.SelectedItem);
            }
        }

        private void clipArtListbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var ss = (this.DataContext as ClipArtPropertyViewModel).CurrentItem;

            // The container is found from the view model's CurrentItem rather than the list's
            // SelectedItem, and it is stored as the element the drag adorner renders.
            this._selectItem = this.clipArtListbox.ItemContainerGenerator.ContainerFromItem(ss);
        }

        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The selection is added to the main window's attachment view model only when it is a
            // ClipArt; a null or other item does nothing.
            var clipArtImage = this.clipArtListbox.SelectedItem as CalmeVan.ViewModels.ClipArt;

            if (clipArtImage != null)
            {
                MainWindow mwindow = System.Windows.Application.Current.MainWindow as MainWindow;

                mwindow.AttachmentViewModel.AddClipArt(clipArtImage);
            }
        }

        private void clipArtListbox_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The position comes from WinForms Control.MousePosition in screen pixels, so
            // MouseMove compares points in the same space even if the list scrolls in between.
            this._startPoint = new System.Windows.Point(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y);
        }

        private void clipArtListbox_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves that start on the scrollbar thumb or the scroll viewer are ignored, so
            // scrolling never starts a drag.
            if (e.OriginalSource is System.Windows.Controls.Primitives.Thumb || e.OriginalSource is System.Windows.Controls.ScrollViewer)
            {
                return;
            }
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                System.Windows.Point currentPoint = new System.Windows.Point(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y);

                if (this._startPoint.X == currentPoint.X && this._startPoint.Y == currentPoint.Y)
                {
                    return;
                }

                // A drag starts only when either axis has moved 10 pixels or more. For example, a
                // start of (100,200) and a current point of (108,195) give 8 and 5, so the method
                // returns; a current point of (112,195) gives 12 on X, so the drag begins.
                if (Math.Abs(currentPoint.X - this._startPoint.X) < 10.0 && Math.Abs(this._startPoint.Y - currentPoint.Y) < 10.0)
                {
                    return;
                }

                var clipArt = this.DataContext as ClipArtPropertyViewModel;

                if (clipArt != null)
                {
                    if (clipArt.CurrentItem != null)
                    {
                        var filePath = clipArt.CurrentItem.AbsolutePath;

                        DragDropAdorner adorner = new DragDropAdorner(this._selectItem as UIElement);

                        MainWindow mwindow = System.Windows.Application.Current.MainWindow as MainWindow;

                        var adornGrid = mwindow.adornGrid as FrameworkElement;

                        this._adornerLayer = AdornerLayer.GetAdornerLayer(adornGrid);

                        this._adornerLayer.Add(adorner);
                        Canvas.SetZIndex(adorner, 99);

                        // DoDragDrop blocks until the drop finishes or is cancelled, so the cursor
                        // reset and adorner removal below run only after the drag is over. The
                        // payload is the file path string.
                        System.Windows.DragDrop.DoDragDrop(sender as ListBox, filePath, System.Windows.DragDropEffects.Move | System.Windows.DragDropEffects.Copy);

                        Mouse.SetCursor(Cursors.Arrow);
                        this._adornerLayer.Remove(adorner);
                    }
                }
            }
            else
            {
                // With the button up, the main window's ImageLater is told to clear its adorn
                // rectangle.
                MainWindow mwindow = System.Windows.Application.Current.MainWindow as MainWindow;
                mwindow.ImageLater.CleanAdornRect();
            }
        }

        private void OnQueryContinueDrag(object sender, System.Windows.QueryContinueDragEventArgs e)
        {
            // Refreshing the layer during the drag re-renders the adorner, which draws itself at
            // the current cursor, so it follows the pointer. This relies on _adornerLayer having
            // been set in MouseMove.
            this._adornerLayer.Update();
        }
    }
}
