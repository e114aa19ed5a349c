namespace MotionTracker.EditingUI
{
    using CommonUI.Controls;
    using SelleVan.Common;
    using SelleVan.Editing;
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interop;

    public partial class CacheFolderDialog : CommonUI.Controls.ShellDialogWindow, INotifyPropertyChanged
    {

        private string _cacheFolder;

        public event PropertyChangedEventHandler PropertyChanged;
        protected internal virtual void OnPropertyChanged(string propertyName) => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public System.String CacheFolder
        {
            get => _cacheFolder;
            set
            {
                // Raises PropertyChanged only on a real change, so the bound path field is not
                // refreshed for the same string.
                if(value!=_cacheFolder)
                {
                    _cacheFolder = value;
                    OnPropertyChanged("CacheFolder");
                }
            }
        }


        public CacheFolderDialog(string defaultFolder)
        {
            this.InitializeComponent();
            this.DataContext = this;
            this.Owner = Application.Current.MainWindow;
            // Written through the property, so the bound path field shows it. Null or
            // empty falls back to the configured segment cache folder.
            this.CacheFolder = defaultFolder;
            if (string.IsNullOrEmpty(this._cacheFolder))
            {
                this.CacheFolder = EditingSolution.Configuration.Segment.CacheFolder;
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Closing from the title bar leaves DialogResult unset; forcing false lets callers of
            // ShowDialog treat it as a cancel.
            if (!DialogResult.HasValue)
            {
                DialogResult = false;
            }
            base.OnClosing(e);
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }

        private void EditPathButton_Click(object sender, RoutedEventArgs e)
        {
            // An empty result means the picker was cancelled or failed; CacheFolder then keeps its
            // old value.
            var path = FolderBrowseDialog.SelectFolder(this._cacheFolder, new WindowInteropHelper((Window)this).Handle);
            if (!string.IsNullOrEmpty(path))
            {
                // If the chosen folder is not already named "Ellemex Motion Tracker Cache"
                // (case-insensitive, trailing separator ignored), that subfolder is appended and
                // created, so picking "D:\Work" yields "D:\Work\Ellemex Motion Tracker Cache".
                // Picking that folder itself keeps it unchanged.
                if (string.Equals(System.IO.Path.GetFileName(path.TrimEnd(System.IO.Path.DirectorySeparatorChar)), "Ellemex Motion Tracker Cache", StringComparison.OrdinalIgnoreCase) == false)
                {
                    path = System.IO.Path.Combine(path, "Ellemex Motion Tracker Cache");
                    if (System.IO.Directory.Exists(path) == false)
                    {
                        System.IO.Directory.CreateDirectory(path);
                    }
                }
                this.CacheFolder = path;
            }

        }
    }
}
