/*
 * Reacts to drag events over a drop zone, using DragDropHelper to tell drags from Windows Explorer
 * apart from other drags. When the dragged data's Text format names an existing file, OnDragOver
 * draws an outline at the pointer on the main window's image canvas and OnDragLeave clears it.
 * OnDrop either adds the clip-art view model's current item near the pointer or clears the
 * outline. OnDragEnter records in _isAllowed where the drag came from, and OnDragOver and OnDrop
 * read that flag to decide whether to stop early.
 */
using System.Windows;
using System.Windows.Input;
using System.IO;
using CalmeVan.UIControl;

namespace CalmeVan
{
    class DropZoneDragDrop : IDragDropHandler
    {
        #region Private Member
        private DragEventArgs _dragEventArgs;
        private string[] _droppedFiles;
        //属性确定是允许还是不允许
        private bool _isAllowed = true;
        private bool _isDropFinished = true;
    	#endregion

        #region constructor
        public DropZoneDragDrop()
        {

        }
 	    #endregion

        #region Public Method
        public void OnCancelDragLeave(DragEventArgs e)
        {
        }

        /// <summary>
        /// Non-Explorer drags set _isAllowed to true; Explorer drags set it to false and show the
        /// prohibition cursor. Both branches set the effect to None and mark the event handled.
        /// </summary>
        public void OnDragEnter(object sender, DragEventArgs e)
        {
            if (DragDropHelper.IsFromWindowsExplorer(e) == false)
            {
                _isAllowed = true;
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }
            else
            {
                _isAllowed = false;
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                Mouse.SetCursor(CursorHelper.Prohibition);
            }
        }

        public void OnDragLeave(object sender, DragEventArgs e)
        {
            if (DragDropHelper.IsFromWindowsExplorer(e))
            {
                return;
            }
            // Only text data naming a file that exists on disk leads to clearing the canvas
            // outline.
            string draggedFile = e.Data.GetData(DataFormats.Text) as string;
            if (draggedFile != null && File.Exists(draggedFile))
            {
                var viewsCanvas = (Application.Current.MainWindow as MainWindow).ImageLater;
                viewsCanvas.CleanAdornRect();
            }
        }
        
        public void OnDragOver(object sender, DragEventArgs e)
        {
            e.Handled = true;

            // An Explorer drag that OnDragEnter flagged gets the Copy effect and skips outline
            // drawing.
            if (DragDropHelper.IsFromWindowsExplorer(e) && _isAllowed ==false)
            {
                e.Effects = DragDropEffects.Copy;
                return;
            }

            string draggedFile = e.Data.GetData(DataFormats.Text) as string;
            if (draggedFile != null && File.Exists(draggedFile))
            {
                MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                var viewsCanvas = mainWindow.ImageLater;

                // The position is taken relative to adornCanvas so the outline is drawn in that
                // canvas's coordinates.
                var mousePoint = e.GetPosition(viewsCanvas.adornCanvas);
                viewsCanvas.DrawAdornRect(mousePoint, draggedFile);
            }

            e.Effects = DragDropEffects.Copy;
        }

        public void OnDrop(object sender, DragEventArgs e)
        {
            // An Explorer drag with _isAllowed still true stops here. One whose enter cleared the
            // flag goes on to the file check below.
            if (DragDropHelper.IsFromWindowsExplorer(e) && _isAllowed==true)
            {
                return;
            }

            string draggedFile = e.Data.GetData(DataFormats.Text) as string;
            if (draggedFile != null && File.Exists(draggedFile))
            {
                MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                var viewsCanvas = mainWindow.ImageLater;
                var mousePoint = e.GetPosition(viewsCanvas.adornCanvas);
                // Shifts the drop point by 10 units on each axis. For example, a pointer at (100,
                // 50) adds the item at (110, 60).
                mousePoint.X += 10;
                mousePoint.Y += 10;
                // The item is added only while the canvas reports a drawn outline. Otherwise the
                // outline is cleared and nothing is added.
                if (viewsCanvas.IsDrawAdorn == true)
                {
                    mainWindow.AttachmentViewModel.AddClipArt(mainWindow.ClipArtPropertyViewModel.CurrentItem, mousePoint);
                }
                else
                {
                    viewsCanvas.CleanAdornRect();
                }
            }
        } 	
        #endregion

        #region Privare Method
        /// <summary>
        /// Clears the cached drag data and marks the drop as finished.
        /// </summary>
        private void ResetDropData()
        {
            _dragEventArgs = null;
            _droppedFiles = null;
            _isDropFinished = true;
        }
	    #endregion
    }
}
