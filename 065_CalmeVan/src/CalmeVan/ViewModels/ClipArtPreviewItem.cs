/*
 * Turns a clip art entry into a preview item laid over the image, loading its picture through the
 * AlmeLin proxy for .svg files or from the raw file bytes otherwise. SVG items keep their path so
 * that every later update, scale or parent size change renders the file again at the new pixel
 * size through ResizeSVG. SetCenterPosition sizes the item by category and centres it. It stores
 * position and size both as absolute values and as ratios of the ImageLater width and height.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Ink;
using CalmeVan.Helper;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Threading;
using CalmeVan.DTTextEdit;

namespace CalmeVan.ViewModels
{
    public class ClipArtPreviewItem : AttachmentPreviewItem
    {
        private bool isSVG = false;
        public bool IsSVG { get { return isSVG; } }
        public string Path
        {
            get { return path; }
            set { if (path != value) { path = value; ReportPropertyChanged("Path"); } }
        }

        #region Member

        private string path = "";

        #endregion
        /// <summary>
        /// Path and Category are copied first, because the extension test and SetCenterPosition
        /// both read them; only this constructor centres the new item.
        /// </summary>
        public ClipArtPreviewItem(ClipArt clipArt, bool bAddUndo = true)
            :base(bAddUndo)
        {
            Path = clipArt.AbsolutePath;
            Category = clipArt.Category;

            // The extension test ignores case, so .SVG takes this branch too; Width and Height
            // then come from the rendered columns and rows.
            if (String.Compare(System.IO.Path.GetExtension(Path), ".svg", StringComparison.OrdinalIgnoreCase) == 0)
            {
                isSVG = true;
                AlmeLin.PHOTOINFO info = new AlmeLin.PHOTOINFO();
                IntPtr handle = AlmeLin.EllemexWICProxy.WIC_OpenFile(MainWindow.WICHandle, Path);
                AlmeLin.EllemexWICProxy.WIC_GetPhotoInfo(MainWindow.WICHandle, handle, ref info);
                // The stride is cols * channel bytes and the buffer size is stride * rows; a
                // 200x100 picture with 4 channels gives 800 bytes per row and 80000 in all.
                BitmapSource bmp = BitmapSource.Create(info.cols, info.rows, 0, 0, System.Windows.Media.PixelFormats.Bgra32, null, info.data, info.cols * info.channel * info.rows, (info.cols * info.channel));
                AlmeLin.EllemexWICProxy.WIC_CloseFile(MainWindow.WICHandle, handle);
                Width = info.cols;
                Height = info.rows;
                ImageSource = bmp;
                
            }
            else
            {
                // File.ReadAllBytes opens and closes the file before CreateImageSource sees the
                // bytes, so only an in-memory stream is handed on.
                byte[] buffer = File.ReadAllBytes(Path);
                ImageSource = CreateImageSource(new MemoryStream(buffer));
            }
            
            SetCenterPosition();

        }

        /// <summary>
        /// Reloads the picture from the source item's path instead of sharing its ImageSource, and
        /// does not call SetCenterPosition.
        /// </summary>
        public ClipArtPreviewItem(ClipArtPreviewItem previewItem, bool isNewItem = true)
            :base(previewItem, isNewItem)
        {
            Path = previewItem.path;
            Category = previewItem.Category;

            if (String.Compare(System.IO.Path.GetExtension(Path), ".svg", StringComparison.OrdinalIgnoreCase) == 0)
            {
                isSVG = true;
                AlmeLin.PHOTOINFO info = new AlmeLin.PHOTOINFO();
                IntPtr handle = AlmeLin.EllemexWICProxy.WIC_OpenFile(MainWindow.WICHandle, Path);
                AlmeLin.EllemexWICProxy.WIC_GetPhotoInfo(MainWindow.WICHandle, handle, ref info);
                BitmapSource bmp = BitmapSource.Create(info.cols, info.rows, 0, 0, System.Windows.Media.PixelFormats.Bgra32, null, info.data, info.cols * info.channel * info.rows, (info.cols * info.channel));
                AlmeLin.EllemexWICProxy.WIC_CloseFile(MainWindow.WICHandle, handle);
                Width = info.cols;
                Height = info.rows;
                ImageSource = bmp;
            }
            else
            {
                byte[] buffer = File.ReadAllBytes(Path);
                ImageSource = CreateImageSource(new MemoryStream(buffer));
            }
        }

        public override void SetCenterPosition()
        {

            // The ratios below divide by these sizes, so placement waits until the image has a
            // non-zero size.
            if (mainWindow.ImageLater.CurrentWidth == 0 || mainWindow.ImageLater.CurrentHeight == 0)
                return;

            // Frames and vignettes fill the whole image, lines take three fifths of its width and
            // anything else one fifth, with height following the picture's aspect. For example, a
            // 200x100 clip art on a 1000x600 image gets 200x100, or 600x300 as a line.
            if (string.Compare(Category, CalmeVan.Resources.Strings.IDS_FRAMES, StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(Category, CalmeVan.Resources.Strings.IDS_VIGNETTES, StringComparison.OrdinalIgnoreCase) == 0)
            {
                DisplayWidth = mainWindow.ImageLater.CurrentWidth;
                DisplayHeight = mainWindow.ImageLater.CurrentHeight;
            }
            else if (string.Compare(Category, CalmeVan.Resources.Strings.IDS_LINES, StringComparison.OrdinalIgnoreCase) == 0)
            {
                DisplayWidth = mainWindow.ImageLater.CurrentWidth * 3 / 5;
                DisplayHeight = DisplayWidth * Height / Width;
            }
            else
            {
                DisplayWidth = mainWindow.ImageLater.CurrentWidth / 5;
                DisplayHeight = DisplayWidth * Height / Width;
            }

            // Centring on that 1000x600 image puts a 200x100 item at 400, 250, giving LeftRatio
            // 0.4, TopRatio about 0.417, WidthRatio 0.2 and HeightRatio about 0.167.
            LeftImageOffset = (mainWindow.ImageLater.CurrentWidth - DisplayWidth) / 2;
            TopImageOffset = (mainWindow.ImageLater.CurrentHeight - DisplayHeight) / 2;

            LeftRatio = LeftImageOffset / mainWindow.ImageLater.CurrentWidth;
            TopRatio = TopImageOffset / mainWindow.ImageLater.CurrentHeight;

            WidthRatio = DisplayWidth / mainWindow.ImageLater.CurrentWidth;
            HeightRatio = DisplayHeight / mainWindow.ImageLater.CurrentHeight;

            // ResizeSVG does nothing for bitmap items; for SVG it re-renders at the display size,
            // which also replaces Width and Height.
            ResizeSVG(DisplayWidth, DisplayHeight);
        }

        /// <summary>
        /// For SVG the picture is re-rendered at the requested size before the base update applies
        /// the new bounds.
        /// </summary>
        public override void Update(double left, double top, double width, double height)
        {
            if (isSVG)
                ResizeSVG(width, height);


            base.Update(left, top, width, height);
        }

        public override void UpdatePreview(double left, double top, double width, double height)
        {
            if(isSVG)
                ResizeSVG(width, height);


            base.UpdatePreview(left, top, width, height);

        }

        /// <summary>
        /// The base runs first here, so ResizeSVG reads DisplayWidth and DisplayHeight as they
        /// stand after it.
        /// </summary>
        public override void ParentSizeChanged(double w, double h)
        {
            base.ParentSizeChanged(w,h);

            if (isSVG)
                ResizeSVG(DisplayWidth, DisplayHeight);
        }

        /// <summary>
        /// The SVG is re-rendered whether or not base.Scale accepted the step.
        /// </summary>
        public override bool Scale(double x, double y, bool isKeepRatio)
        {
            bool ret = base.Scale(x, y, isKeepRatio);
            if (isSVG)
                ResizeSVG(DisplayWidth, DisplayHeight);

            return ret;
        }

        /// <summary>
        /// Sizes are cut to int before rendering, so 120.9 by 60.4 renders at 120 by 60; the handle
        /// is closed once BitmapSource.Create has copied the pixels.
        /// </summary>
        public void ResizeSVG(double width, double height)
        {
            if (isSVG)
            {
                AlmeLin.PHOTOINFO info = new AlmeLin.PHOTOINFO();
                IntPtr handle = AlmeLin.EllemexWICProxy.WIC_ResizeSVG(MainWindow.WICHandle, Path, (int)width, (int)height);
                AlmeLin.EllemexWICProxy.WIC_GetPhotoInfo(MainWindow.WICHandle, handle, ref info);
                BitmapSource bmp = BitmapSource.Create(info.cols, info.rows, 0, 0, System.Windows.Media.PixelFormats.Bgra32, null, info.data, info.cols * info.channel * info.rows, (info.cols * info.channel));
                AlmeLin.EllemexWICProxy.WIC_CloseFile(MainWindow.WICHandle, handle);
                Width = info.cols;
                Height = info.rows;
                ImageSource = bmp;
            }
        }
    }
}
