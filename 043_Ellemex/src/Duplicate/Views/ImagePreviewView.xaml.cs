using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Ellemex.Duplicate.Controls;

namespace Ellemex.Duplicate.Views
{
    /// <summary>
    /// Shows one image of a result group at full size and steps through the items it is given
    /// (the selected items, or the whole group), stopping at the first and the last; the back button
    /// returns to the view that opened it.
    /// </summary>
    public partial class ImagePreviewView : UserControl, IViewCommon
    {
        public ImagePreviewView(FileItem fileItem, ICollectionView items, DupItem dupItem)
        {
            InitializeComponent();

            this.Items = items;
            this.DupItem = dupItem;
            this.Title = dupItem.Title;
            this.ThumbnailSize = global::Ellemex.Duplicate.Properties.Settings.Default.ThumbnailSize;
            this.Items.MoveCurrentToItemOrFirst(fileItem);
            this.Items.CurrentChanged += this.Items_CurrentChanged;
            this.DataContext = this;
            this.ShowCurrent();

            this.Loaded += this.self_Loaded;
        }

        public ICollectionView Items { get; private set; }

        public DupItem DupItem { get; private set; }

        public bool IsShowMainWindowTitleBar { get { return true; } }

        public bool IsShowMainWindowBackButton { get { return true; } }

        public string Title { get; private set; }

        public bool IsShowRefreshButton { get { return false; } }

        public ICommand RefreshCommand { get { return null; } }

        public bool IsZoomVisible { get { return false; } }

        public bool IsZooming { get; set; }

        public int ThumbnailSize { get; set; }

        /// <summary>
        /// The preview belongs to the result details: leaving it, or new folders handed over,
        /// is treated as for the image detail view.
        /// </summary>
        public ViewType CurrentViewType { get { return ViewType.ImageDetailView; } }

        public bool IsInProgressing { get { return false; } }

        public bool IsShowSimilarSettingCombox { get { return false; } }

        public bool IsShowMarkButton { get { return false; } }

        public bool IsShowViewTypeChangeButton { get { return false; } }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            Locator.SetTitleBar(this.IsShowMainWindowTitleBar, this.Title, this.IsShowMainWindowBackButton, this.IsShowRefreshButton, this.IsZoomVisible, this.IsZooming,
                this.ThumbnailSize, false, this.IsShowSimilarSettingCombox, this.IsShowViewTypeChangeButton);
        }

        private void PreviousButton_Click(object sender, RoutedEventArgs e)
        {
            // At the first item the preview stays where it is.
            if (!this.Items.MoveCurrentToPrevious())
            {
                this.Items.MoveCurrentToFirst();
            }
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            if (!this.Items.MoveCurrentToNext())
            {
                this.Items.MoveCurrentToLast();
            }
        }

        private void Items_CurrentChanged(object sender, EventArgs e)
        {
            this.ShowCurrent();
        }

        /// <summary>
        /// The picture is read whole into memory, so the file stays free to be moved or deleted.
        /// A file that is gone or can't be decoded shows no picture.
        /// </summary>
        private void ShowCurrent()
        {
            this.previewImage.Source = null;
            var item = this.Items.CurrentItem as ItemBase;
            if (item == null || !File.Exists(item.Path))
            {
                return;
            }

            try
            {
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.UriSource = new Uri(item.Path);
                bitmap.EndInit();
                bitmap.Freeze();
                this.previewImage.Source = bitmap;
            }
            catch (NotSupportedException)
            {
            }
            catch (FileFormatException)
            {
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
