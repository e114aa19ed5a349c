/*
 * A clip-art picker: a tree of graphics assets whose items can be clicked to become the selected
 * clip art in the preview or dragged onto the player panel, plus a button that adds an image file
 * from disk after the editing engine has checked it. Mouse-down records the screen position and
 * Selected records the tree item. Mouse-move then starts a drag once the cursor has moved far
 * enough, showing a DragDropAdorner on the player panel's adorner layer until the drop ends. The
 * click path and the add-file path both end in the same two steps: setting the selected clip-art
 * URL and queuing a preview refresh at the current play position.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SelleVan.AssetsManager;
using MotionTracker.EditingView;
using System.Windows.Documents;
using MotionTracker.MTResources;
using SelleVan.Common;
using SelleVan.Editing;
using NEEPro;
using Forms = System.Windows.Forms;
using DialogHostClient= SelleVan.Common.DialogHostClient;
using System.Runtime.InteropServices;
using System.Windows.Threading;

namespace MotionTracker.EditingUI
{
    public partial class ClipArtProperty : UserControl
    {
        /// <summary>
        /// Set when a drag begins and read by OnQueryContinueDrag during that drag.
        /// </summary>
        private AdornerLayer _adornerLayer;
        /// <summary>
        /// Holds screen coordinates from Windows Forms, the same space mouse-move uses, so the two
        /// compare directly.
        /// </summary>
        private Point _startPoint = new Point();
        /// <summary>
        /// The element last reported by the tree's Selected event; the drag adorner paints a copy
        /// of it.
        /// </summary>
        private object _selectItem =null;

        public ClipArtProperty()
        {
            InitializeComponent();

            this.DataContext = EditingViewSolution.EditViewModel.ClipArtPropertyViewModel;
        }

        private void fieldsTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            UIElement uiElement = (sender as FrameworkElement).FindName("fieldsTreeView") as UIElement;
            if (uiElement != null)
            {
                // Hooks up the wheel forwarding below on the tree named fieldsTreeView.
                uiElement.PreviewMouseWheel += new MouseWheelEventHandler(scrollViewer_PreviewMouseWheel);
            }
        }

        private void fieldsTreeView_Expended(object sender, RoutedEventArgs e)
        {

        }

        void fieldsTreeView_MouseMove(object sender, MouseEventArgs e)
        {

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point Pos = new Point(Forms.Control.MousePosition.X, Forms.Control.MousePosition.Y);
                if (_startPoint.X == Pos.X && _startPoint.Y == Pos.Y)
                    return;
                // A drag starts only when the cursor has moved 10 pixels or more on either axis:
                // from (100,100), a move to (105,108) is ignored and one to (110,100) starts the
                // drag.
                if (Math.Abs(Pos.X - _startPoint.X) < 10 && Math.Abs(_startPoint.Y - Pos.Y) < 10)
                {
                    return;
                }
                ClipArtPropertyViewModel _clipartVM = this.DataContext as ClipArtPropertyViewModel;
                if (_clipartVM != null && _clipartVM.SelectedItem != null)
                {
                    // The selected item is cast to GraphicsAssetViewModel; the drag carries its
                    // absolute path and then its thumbnail path as a two-element string array.
                    GraphicsAssetViewModel _selectModel = (GraphicsAssetViewModel)_clipartVM.SelectedItem;
                    string[] dragData = new string[2];
                    dragData[0] = _selectModel.AbsolutePath;
                    dragData[1] = _selectModel.ThumbnailPath;

                    DragDropAdorner _adorn = new DragDropAdorner(_selectItem as UIElement);
                    _adornerLayer = AdornerLayer.GetAdornerLayer(EditingViewSolution.PreivewView.GetPlayerPanel());
                    _adornerLayer.Add(_adorn);
                    Panel.SetZIndex(_adorn, 99);
                    // DoDragDrop blocks until the drop ends, so the adorner is removed right after
                    // it returns.
                    DragDrop.DoDragDrop(sender as TreeView, dragData, DragDropEffects.Copy | DragDropEffects.Move);
                    _adornerLayer.Remove(_adorn);
                }

            }
            else
            {
                // While the left button is up, each move clears the preview's adorn cache.
                EditingViewSolution.PreivewView.CleanAdornCache();
            }

        }

        private void OnQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            // Refreshes the adorner layer during the drag so the adorner is redrawn at the cursor.
            _adornerLayer.Update();
        }

        void fieldsTreeView_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Finds the asset from the clicked element: an Image carries it as its DataContext,
            // and anything else is treated as a Decorator whose child carries it; a failed cast
            // returns quietly.
            DependencyObjectType type = (e.OriginalSource as DependencyObject).DependencyObjectType;

            GraphicsAssetViewModel curAssetModel = null;
            if (type == null)
            {
                return;
            }
            else if ((type.SystemType.Name.Equals("Image")))
            {
                curAssetModel = (GraphicsAssetViewModel)((e.OriginalSource as FrameworkElement).DataContext);
            }
            else
            {
                try
                {
                    curAssetModel = (GraphicsAssetViewModel)(((e.OriginalSource as Decorator).Child as FrameworkElement).DataContext);
                    if (curAssetModel == null)
                        return;
                }
                catch
                {
                    return;
                }
            }

            try
            {
                string path = curAssetModel.AbsolutePath;
                if (path != null)
                {
                    EditingViewSolution.PreivewView.UpdateSelectedClipArtUrl(path);
                    // The preview refresh is queued at background priority, so it runs after the
                    // URL change has been handled.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => { EditingViewSolution.EditViewModel.PreviewViewModel.UpdatePreviewSelect(EditingViewSolution.EditViewModel.PreviewViewModel.CurrentPlayPosition); }));

                }
            }
            catch { }
        }


        private void fieldsTreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            _startPoint = new Point(Forms.Control.MousePosition.X, Forms.Control.MousePosition.Y);
        }

        private void fieldsTreeView_Selected(object sender, RoutedEventArgs e)
        {
            _selectItem = e.OriginalSource;
        }

        private void scrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Re-raises the wheel as the bubbling MouseWheel event from the tree and marks the
            // preview event handled, so the tree's own scrolling does not take it and its parents
            // receive it instead.
            MouseWheelEventArgs e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = MouseWheelEvent;
            e2.Source = e.Source;

            (sender as TreeView).RaiseEvent(e2);
            e.Handled = true;
        }

        private async void AddCustomeClipArt_Click(object sender, RoutedEventArgs e)
        {
            // Opens the dialog in the remembered folder, using its full name when it exists, or in
            // the shared videos folder when none is stored.
            var savePath = EditingSolution.Configuration.Editing.SavePictureDirectory;
            if (!string.IsNullOrEmpty(savePath))
            {
                var info = new System.IO.DirectoryInfo(savePath);
                if (info.Exists)
                    savePath = info.FullName;
            }
            else
            {
                savePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonVideos);
            }

            DialogHostClient.DialogHostResult result = await DialogHostClient.TryShowAsync(new DialogHostClient.DialogRequest()
            {
                Mode = DialogHostClient.DialogMode.FILE_OPEN,
                Filter = Strings.GetString("EditingUI.FileBrowserFilterImageFiles"),
                InitialDirectory = savePath,
                MultiSelect = false
            });

            if (result.Ok)
            {
                string path = result.SelectedPaths != null && result.SelectedPaths.Length > 0 ? result.SelectedPaths[0] : null;

                if (string.IsNullOrEmpty(path))
                {
                    return;
                }

                int curPos = path.LastIndexOf("\\");
                // Remembers the chosen folder for next time: C:\Pics\a.png stores C:\Pics.
                EditingSolution.Configuration.Editing.SavePictureDirectory = path.Substring(0, curPos);

                // The image counts as loaded only when the engine reports a width and a height
                // above zero; any exception or a missing engine leaves it failed.
                var isLoadSucceed= false;
                try
                {
                    if (EditingSolution.EngineManager.EditingEngine != null)
                    {
                        var tempMetaData = EditingSolution.EngineManager.EditingEngine.CreateImageMetaData();
                        try
                        {
                            uint imageWidth = 0, imageHeight = 0;
                            tempMetaData.openURL(path);
                            if (tempMetaData.GetMetaDataCount() > 0)
                            {
                                imageWidth = (uint)tempMetaData.GetImageInfo(NeImageInfoKey.NeImageInfo_WIDTH);
                                imageHeight = (uint)tempMetaData.GetImageInfo(NeImageInfoKey.NeImageInfo_HEIGHT);
                            }
                            if (imageWidth > 0 && imageHeight > 0) isLoadSucceed = true;
                        }
                        finally
                        {
                            try
                            {
                                // Releases the COM metadata object whether or not reading it
                                // succeeded.
                                if (Marshal.IsComObject(tempMetaData)) Marshal.ReleaseComObject(tempMetaData);
                            }
                            catch { }
                        }
                    }
                }
                catch { }

                if (isLoadSucceed)
                {
                    EditingViewSolution.PreivewView.UpdateSelectedClipArtUrl(path);
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => { EditingViewSolution.EditViewModel.PreviewViewModel.UpdatePreviewSelect(EditingViewSolution.EditViewModel.PreviewViewModel.CurrentPlayPosition); }));
                }
                else
                {
                    // The [PROJECT_NAME] placeholder in the message is replaced by the image path.
                    MessageDialog dialog = new MessageDialog(Strings.GetString("EditingUI.FailedLoadMsg").Replace("[PROJECT_NAME]", path), MessageDialogType.OKType);
                    dialog.ShowDialog();
                }
            }
        }
    }


    /// <summary>
    /// Draws a copy of the dragged element at the mouse cursor.
    /// </summary>
    public class DragDropAdorner : Adorner
    {
        /// <summary>
        /// Matches the Win32 POINT layout that GetCursorPos fills in.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool GetCursorPos(ref POINT pt);

        FrameworkElement mDraggedElement;

        public DragDropAdorner(UIElement parent) : base(parent)
        {
            // Not hit-testable, so it does not block the drop target under the cursor.
            this.IsHitTestVisible = false;
            mDraggedElement = parent as FrameworkElement;
        }

        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (mDraggedElement != null)
            {
                POINT pt = new POINT();
                if (GetCursorPos(ref pt))
                {

                    // Converts the screen cursor position into the adorner's coordinates; the
                    // copy's top-left corner sits at the cursor and keeps the element's actual
                    // size.
                    Point pos = this.PointFromScreen(new Point(pt.X, pt.Y));
                    Rect rect = new Rect(
                        pos.X,
                        pos.Y,
                        mDraggedElement.ActualWidth,
                        mDraggedElement.ActualHeight);

                    drawingContext.PushOpacity(1);
                    // The system highlight colour is painted first as a background, then the
                    // element itself through a VisualBrush on top of it.
                    Brush b = mDraggedElement.TryFindResource(System.Windows.SystemColors.HighlightBrushKey) as Brush;
                    if (b != null)
                        drawingContext.DrawRectangle(b, new Pen(Brushes.Transparent, 0), rect);
                    drawingContext.DrawRectangle(new VisualBrush(mDraggedElement), new Pen(Brushes.Transparent, 0), rect);
                }
            }
        }


    }
}
