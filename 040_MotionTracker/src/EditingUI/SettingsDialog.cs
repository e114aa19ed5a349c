/*
 * Shows and edits the editing engine settings: hardware acceleration, which GPU to use, the
 * segment cache folder and its disk limit. The constructor fills in the cache folder in
 * configuration if it is empty, reads the free space on that drive, and then fills the GPU list.
 * It does this either straight away or after creating the engine asynchronously. The window binds
 * to itself, so each property setter raises PropertyChanged for the XAML. OK and Cancel only set
 * DialogResult, and SaveSettings copies the edited values into configuration and saves it.
 */
using SelleVan.Editing;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using SelleVan.Common;
using System.Collections.ObjectModel;
using NEEPro;
using System.Windows.Interop;
using System.Text.RegularExpressions;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// SettingsDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SettingsDialog : CommonUI.Controls.ShellDialogWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Starts true, but UpdateAvailableGPU replaces it with the configured value, or sets it to
        /// false when no GPU is found.
        /// </summary>
        private bool _isHWAEnabled = true;
        /// <summary>
        /// Position in AvailableGPU, where 0 is the auto-select entry; SaveSettings stores it in
        /// configuration as GPUIndex.
        /// </summary>
        private int _selectedGPUIndex;
        private IGPUChecker _gpuChecker;
        private TLGPUCapability _tlGPUCapability;
        private string _cacheFolder;
        private ObservableCollection<string> _availableGpu = new ObservableCollection<string>();
        /// <summary>
        /// Cache disk limit kept as text because it is bound to the size box; the constructor
        /// overwrites this default with the configured CacheDiskLim.
        /// </summary>
        private string _maxCacheSize = "10000";
        /// <summary>
        /// Free space on the cache drive, as returned by GetFreeDiskSpace and cast to int; the size
        /// box clamps typed values to it.
        /// </summary>
        private int _freeSize = 10000;
        private string _displayFreeSizeString;
        /// <summary>
        /// Saved as GPUName alongside the index, and kept empty for auto-select.
        /// </summary>
        private string _GPUName="";

        public SettingsDialog()
        {
            InitializeComponent();

            // Binding to the window itself lets the XAML reach AvailableGPU, CacheFolder and the
            // other properties directly.
            this.DataContext = this;

            // Typing is filtered by PreviewTextInput, but pasted text does not pass through that
            // event, so a separate handler checks clipboard text.
            DataObject.AddPastingHandler(maxSizeTextBox, this.OnTextBoxPasting);

            // Making the main window the owner keeps the dialog above it.
            this.Owner = Application.Current.MainWindow;

            // An unset cache folder is filled once from the default segment cache folder, or from
            // the app cache path if that is empty, and saved at once so later opens skip this
            // step.
            if (string.IsNullOrEmpty(EditingSolution.Configuration.Segment.CacheFolder))
            {
                var cachefolder = MemUsageHelper.GetDefaultSegmentCacheFolder();
                if (string.IsNullOrEmpty(cachefolder))
                {
                    cachefolder = AppData.AppVOSCacheFoloer;
                }
                EditingSolution.Configuration.Segment.CacheFolder = cachefolder;
                EditingSolution.Configuration.Save();

                
            }
            CacheFolder = EditingSolution.Configuration.Segment.CacheFolder;
            // Must run after CacheFolder is set, since it measures the drive of _cacheFolder; it
            // also sets FreeSize, which later clamps the size box.
            this.GetFreeCacheSpace();
            MaxCacheSize = EditingSolution.Configuration.Segment.CacheDiskLim;

            // Index 0 is always the auto-select entry; the GPUs follow it, the best one first.
            _availableGpu.Add(MTResources.Strings.GetString("idsAutoSelect"));

            // With an engine already present the list fills synchronously; otherwise
            // GetAvailableGPU creates the engine and fills the list once that finishes, so for a
            // while the list may hold only the auto-select entry.
            if (EngineTimeline.VosEngine != null)
            {
                UpdateAvailableGPU();
            }
            else
            {
                GetAvailableGPU();
            }
        }

        /// <summary>
        /// async void, so the constructor does not wait: the dialog can be shown before the GPU
        /// entries arrive, and the ObservableCollection updates the bound list when they do.
        /// </summary>
        private async void GetAvailableGPU()
        {
            if (EngineTimeline.VosEngine == null)
            {
                await EngineTimeline.CreateVosEngineAsync();
                // After creation the engine is fetched from the editing engine and stored on
                // EngineTimeline before the list is built from it.
                EngineTimeline.VosEngine = EditingSolution.EngineManager.EditingEngine.GetVosEngine();
                UpdateAvailableGPU();
            }
        }

        private void UpdateAvailableGPU()
        {
            // The engine is used as the GPU checker; a null engine leaves the list with only the
            // auto-select entry.
            _gpuChecker = EngineTimeline.VosEngine;

            if (_gpuChecker != null)
            {
                // Capabilities are probed before GPUCount is read, so the count reflects this
                // check.
                _gpuChecker.CheckGPUCapability();
                uint count = _gpuChecker.GPUCount;
                NVTrace.TraceOutput("Find available gpu count: {0}", count);
                if (count > 0)
                {
                    for (uint i = 0; i < _gpuChecker.GPUCount; i++)
                    {
                        TLGPUCapability cap = _gpuChecker.GetGPUCapability(i);
                        // Ordering example: with GPUs A, B, C and best index 2, the list grows to
                        // auto, A, B, and then C is inserted at 1, giving auto, C, A, B.
                        if (i == _gpuChecker.GetBestGPUIndex())
                        {
                            _availableGpu.Insert(1, cap.gpuName);
                        }
                        else
                        {
                            _availableGpu.Add(cap.gpuName);
                        }
                    }
                    // HWA follows the configuration only when at least one GPU exists.
                    IsHWAEnabled = EditingSolution.Configuration.Editing.IsEnableHWA;
                }
                else
                {
                    NVTrace.TraceOutput("no available gpu detected.Disable HWA");
                    // With no GPU the configuration is changed in memory here but not saved;
                    // SaveSettings later writes IsHWAEnabled, which is then false.
                    EditingSolution.Configuration.Editing.IsEnableHWA = false;
                    IsHWAEnabled = false;
                }
                // AvailableGPU returns the same collection object, so this notification only makes
                // bindings read it again; the items themselves were already reported by the
                // collection's own change events.
                OnPropertyChanged("AvailableGPU");

                // A stored index outside the list is ignored and leaves index 0, auto-select; for
                // example, two GPUs give a count of 3, so a stored 3 is dropped. Because the best
                // GPU moves to position 1, the stored index names a list position, not a device
                // number.
                if (EditingSolution.Configuration.Segment.GPUIndex < _availableGpu.Count)
                {
                    // Setting through the property also fills _GPUName from the list.
                    SelectedGPUIndex = EditingSolution.Configuration.Segment.GPUIndex;
                }
            }
        }

        public ObservableCollection<string> AvailableGPU
        {
            get { return _availableGpu; }
        }

        public bool IsHWAEnabled
        {
            get { return _isHWAEnabled; }
            set
            {
                // The equality check avoids raising PropertyChanged when a binding writes back the
                // same value.
                if (value != _isHWAEnabled)
                {
                    _isHWAEnabled = value;
                    OnPropertyChanged("IsHWAEnabled");
                }
            }
        }

        public string CacheFolder
        {
            get { return _cacheFolder; }
            set
            {
                if (value != _cacheFolder)
                {
                    _cacheFolder = value;
                    OnPropertyChanged("CacheFolder");
                }
            }
        }

        /// <summary>
        /// Unlike IsHWAEnabled, CacheFolder and SelectedGPUIndex, this setter, MaxCacheSize and
        /// FreeSize raise PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public string DisplayFreeSizeString {
            get { return _displayFreeSizeString; }
            set {
                _displayFreeSizeString = value;
                OnPropertyChanged("DisplayFreeSizeString");
            }
         }

        public int SelectedGPUIndex
        {
            get { return _selectedGPUIndex; }
            set
            {
                if (value != _selectedGPUIndex)
                {
                    _selectedGPUIndex = value;
                    // Index 0 means auto-select and stores an empty name; higher values take the
                    // name shown at that list position.
                    if (value >= 1 && value < _availableGpu.Count)
                    {
                        // The name is read from the displayed list, so it matches the card shown
                        // even though the best GPU was moved to position 1.
                        _GPUName = _availableGpu[_selectedGPUIndex];
                    }
                    else
                    {
                        _GPUName = "";
                    }
                    OnPropertyChanged("SelectedGPUIndex");
                }
            }
        }

        public string MaxCacheSize
        {
            get { return _maxCacheSize; }
            set {
                _maxCacheSize = value;
                OnPropertyChanged("MaxCacheSize");
            }
        }

        public int FreeSize
        {
            get { return _freeSize; }
            set
            {
                _freeSize = value;
                OnPropertyChanged("FreeSize");
            }
        }

        /// <summary>
        /// The folder dialog opens at the current cache folder and is parented to this window
        /// through its Win32 handle.
        /// </summary>
        private void SelectPathBtn_Click(object sender, RoutedEventArgs e)
        {
            string folder = FolderBrowseDialog.SelectFolder(_cacheFolder,new WindowInteropHelper(this).Handle);
            // A cancelled dialog returns an empty path and leaves everything unchanged.
            if (string.IsNullOrEmpty(folder) == false)
            {
                // If the chosen folder is not already the cache folder itself, a subfolder of that
                // name is made inside it. Example: picking D:\Data gives D:\Data\Ellemex Motion
                // Tracker Cache.
                if (string.Equals(System.IO.Path.GetFileName(folder.TrimEnd(System.IO.Path.DirectorySeparatorChar)),
                    "Ellemex Motion Tracker Cache", StringComparison.OrdinalIgnoreCase) == false)
                {
                    folder = System.IO.Path.Combine(folder, "Ellemex Motion Tracker Cache");
                    // If the subfolder cannot be created, the error is logged and the previous
                    // cache folder is kept, with no message to the user.
                    if (System.IO.Directory.Exists(folder) == false)
                    {
                        try
                        {
                            System.IO.Directory.CreateDirectory(folder);
                        }
                        catch (Exception exc)
                        {
                            NVTrace.ExceptionOutput(exc);
                            return;
                        }
                    }
                }
                // Free space is read again for the new drive, which can lower the limit the size
                // box clamps to; MaxCacheSize itself is not checked again here.
                CacheFolder = folder;
                GetFreeCacheSpace();
                // This flag is set in configuration straight away, even if the dialog is later
                // cancelled, and is written out only when Configuration.Save runs.
                EditingSolution.Configuration.Segment.IsCacheFolderShowed = true;
            }
        }
        
        //Returns the available space on disk
        private int GetFreeCacheSpace()
        {
          try
            {
                // The free space is truncated to int. On any exception it is logged and 0 is
                // returned, leaving FreeSize and the displayed string at their previous values.
                int ret = (int)SelleVan.Editing.MemUsageHelper.GetFreeDiskSpace(this._cacheFolder);
                // The resource string is used as a format with ret as its argument, the same
                // number stored in FreeSize.
                DisplayFreeSizeString =
                    string.Format(MTResources.Strings.GetString("idsFreeSpace"), ret);
                this.FreeSize = ret;
                return ret;
            }
          catch (Exception exc)
            {
                NVTrace.ExceptionOutput(exc);
            }
          return 0;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Closing without either button leaves DialogResult unset; setting it to false makes
            // the result read as a cancel. The buttons set it first, so their value is kept.
            if (this.DialogResult.HasValue == false)
            {
                this.DialogResult = false;
            }
            base.OnClosing(e);
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Close();
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected internal virtual void OnPropertyChanged(string propertyName)
        {
                // The ?. operator reads the event once, so a handler removed between the check and
                // the call cannot cause a null reference.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void maxSizeTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Any text that is not all digits, such as a minus sign or a decimal point, is
            // swallowed before it reaches the box.
            e.Handled = !Regex.IsMatch(e.Text, "^[0-9]+$"); 
        }

        private void maxSizeTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            int enteredSize;
            // Empty text and values too large for int fail TryParse and are left as they are.
            // Example: with FreeSize 5000, typing 7000 rewrites the text to 5000 and moves the
            // caret to the end. That rewrite raises TextChanged again, which then passes.
            if (int.TryParse(tb.Text, out enteredSize))
            {
                if(enteredSize > FreeSize)
                {
                    tb.Text = FreeSize.ToString();
                    tb.CaretIndex = tb.Text.Length;
                }
            }
        }

        private void maxSizeTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }
        private void OnTextBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            // Non-text data is refused outright. The pattern uses *, so an empty paste is allowed;
            // pasted digits can still exceed FreeSize, which TextChanged then clamps.
            if (e.DataObject.GetDataPresent(DataFormats.Text))
            {
                string text = (string)e.DataObject.GetData(DataFormats.Text);
                if (!Regex.IsMatch(text, "^[0-9]*$"))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }
    
        /// <summary>
        /// Copies every bound value into configuration in one pass and saves once; MaxCacheSize is
        /// stored as the text in the box, which can be empty.
        /// </summary>
        public void SaveSettings()
        {
            EditingSolution.Configuration.Editing.IsEnableHWA = this.IsHWAEnabled;
            EditingSolution.Configuration.Segment.CacheDiskLim = this.MaxCacheSize;
            EditingSolution.Configuration.Segment.CacheFolder = this.CacheFolder;
            EditingSolution.Configuration.Segment.GPUIndex = this.SelectedGPUIndex;
            // _GPUName is refreshed only when SelectedGPUIndex changes, so it reflects the list as
            // it was at that moment.
            EditingSolution.Configuration.Segment.GPUName = this._GPUName;
            EditingSolution.Configuration.Save();
        }
    }
}
