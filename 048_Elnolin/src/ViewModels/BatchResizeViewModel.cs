/*
 * Runs the batch image-resize workflow: a settings dialog, then a background worker that resizes,
 * crops and saves each library item while the UI thread shows progress and the result. BatchResize
 * shows the settings dialog and on OK calls StartBatchResize. StartBatchResize copies the current
 * choices into private fields, starts a worker thread that calls CalculateSize for each item, and
 * drives a timer that turns the shared counters into a percentage. The worker and the UI thread
 * share count, failedCount, skippedCount, failedFileList and isCanceled. When the timer reaches
 * 100 it closes the progress dialog, and the Closed handler builds the summary of failed and
 * skipped files.
 */
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Elnolin.DeviceOperations;
using Elnolin.Dialogs;
using Elnolin.Resources;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Exported through MEF both by type and, through ExportViewModel, under ContractName.
    /// </summary>
    [Export]
    [ExportViewModel(ContractName)]
    public class BatchResizeViewModel : ViewModelBase
    {
        public const string ContractName = "Core.BatchResizeViewModel";

        #region Dependency Properties

        /// <summary>
        /// Percentage used when IsScalTo is set. Its validate callback accepts only integer text
        /// from 1 to 200, and WPF makes SetValue throw for any value the callback rejects,
        /// including a value loaded from settings.
        /// </summary>
        public static readonly DependencyProperty ScaleToPercentProperty =
            DependencyProperty.Register("ScaleToPercent", typeof(string),
            typeof(BatchResizeViewModel),
            new PropertyMetadata("100"),
            ValidateScaleToPercentValue);

        public string ScaleToPercent
        {
            get { return (string)GetValue(ScaleToPercentProperty); }
            set { SetValue(ScaleToPercentProperty, value); }
        }

        /// <summary>
        /// Null or non-numeric text fails TryParse and is rejected, and so are "0" and "201", while
        /// "1" and "200" pass.
        /// </summary>
        public static Boolean ValidateScaleToPercentValue(Object value)
        {
            Int32 result;

            if (Int32.TryParse((String)value, out result)
                    && result > 0 && result <= 200)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Target width for WidthAndHeight mode. It is also the edge length for the LongEdge and
        /// ShortEdge options, because StartBatchResize parses it for those cases too.
        /// </summary>
        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(string),
            typeof(BatchResizeViewModel),
            new PropertyMetadata("1920"),
            ValidateWidth);

        public string Width
        {
            get { return (string)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }
        /// <summary>
        /// Accepts integers from 1 to 10000, the same limit that CalculateSize uses when it caps or
        /// rejects sizes.
        /// </summary>
        public static Boolean ValidateWidth(Object value)
        {
            Int32 result;

            if (Int32.TryParse((String)value, out result)
                    && result > 0 && result <= 10000)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Target height. StartBatchResize reads it only for the WidthAndHeight option.
        /// </summary>
        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register("Height", typeof(string),
            typeof(BatchResizeViewModel),
            new PropertyMetadata("1080"),
            ValidateHeight);

        public string Height
        {
            get { return (string)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }
        public static Boolean ValidateHeight(Object value)
        {
            Int32 result;

            if (Int32.TryParse((String)value, out result)
                    && result > 0 && result <= 10000)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Text form of the output quality, bound to the view. Each accepted change goes through
        /// IsQualityText_ValueChanged into the plain Quality property, which the worker reads.
        /// </summary>
        public static readonly DependencyProperty QualityTextProperty =
            DependencyProperty.Register("QualityText", typeof(string),
            typeof(BatchResizeViewModel),
            new UIPropertyMetadata("97",
            new PropertyChangedCallback(IsQualityText_ValueChanged)),
            ValidateQualityText);

        public string QualityText
        {
            get { return (string)GetValue(QualityTextProperty); }
            set { SetValue(QualityTextProperty, value); }
        }

        /// <summary>
        /// Runs only when the stored value actually changes. It copies the parsed number into
        /// Quality, updates QualityMode, and raises a change notification for Quality, since that
        /// auto-property raises none itself.
        /// </summary>
        private static void IsQualityText_ValueChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Int32 value;

            if (Int32.TryParse((string)e.NewValue, out value))
            {
                BatchResizeViewModel model = (BatchResizeViewModel)sender;

                model.Quality = value;
                model.SetQualityMode();

                ((BatchResizeViewModel)sender).ReportPropertyChanged("Quality");
            }
        }

        /// <summary>
        /// Unlike the size limits, the quality range includes 0, so it accepts 0 through 100.
        /// </summary>
        public static Boolean ValidateQualityText(Object value)
        {
            Int32 result;

            if (Int32.TryParse((String)value, out result)
                    && result >= 0 && result <= 100)
            {
                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Chooses the percentage branch in StartBatchResize and CalculateSize. When it is false,
        /// the width, height or edge options apply.
        /// </summary>
        private bool isScalTo = true;
        public bool IsScalTo
        {
            get { return isScalTo; }
            set
            {
                if (isScalTo != value)
                {
                    isScalTo = value;
                    ReportPropertyChanged("IsScalTo");
                }
            }
        }

        private bool isResizeTo = false;
        public bool IsResizeTo
        {
            get { return isResizeTo; }
            set
            {
                if (isResizeTo != value)
                {
                    isResizeTo = value;
                    ReportPropertyChanged("IsResizeTo");
                }
            }
        }

        private bool isDoNotEnlarge = false;
        public bool IsDoNotEnlarge
        {
            get { return isDoNotEnlarge; }
            set
            {
                if (isDoNotEnlarge != value)
                {
                    isDoNotEnlarge = value;
                    ReportPropertyChanged("IsDoNotEnlarge");
                }
            }
        }

        /// <summary>
        /// Created once and cached, so the current item chosen in the view stays put between getter
        /// calls. SaveResizeSettings casts that current item to ResizeModes.
        /// </summary>
        private ICollectionView resizeModesView;
        public ICollectionView ResizeModesView
        {
            get
            {
                if (resizeModesView == null)
                {
                    resizeModesView = CollectionViewExtensions.CreateViewFromEnum(typeof(ResizeModes));
                }
                return resizeModesView;
            }
        }

        private ICollectionView resizeOptionsView;
        public ICollectionView ResizeOptionsView
        {
            get
            {
                if (resizeOptionsView == null)
                {
                    resizeOptionsView = CollectionViewExtensions.CreateViewFromEnum(typeof(ResizeOptions));
                }
                return resizeOptionsView;
            }
        }

        /// <summary>
        /// Holds exactly two format names, JPEG and PNG. The worker compares the selected name with
        /// "JPEG", and any other value is treated as PNG.
        /// </summary>
        private ObservableCollection<string> outputFormats = new ObservableCollection<string>();
        /// <summary>
        /// Formats are added before the settings load so that LoadOutputSettings can move the
        /// formats view to the saved name.
        /// </summary>
        public BatchResizeViewModel()
        {
            outputFormats.Add("JPEG");
            outputFormats.Add("PNG");

            LoadResizeSettings();
            LoadOutputSettings();
        }

        /// <summary>
        /// Also used to discard edits when the settings dialog is cancelled. Each assignment to a
        /// dependency property passes through its validate callback.
        /// </summary>
        public void LoadResizeSettings()
        {
            ScaleToPercent = Properties.Settings.Default.ResizeScaleToPercent;
            IsResizeTo = Properties.Settings.Default.ResizeIsResizeTo;
            IsScalTo = Properties.Settings.Default.ResizeIsScalTo;
            Width = Properties.Settings.Default.ResizeWidth;
            Height = Properties.Settings.Default.ResizeHeight;
            IsDoNotEnlarge = Properties.Settings.Default.ResizeDoNotEnlarge;

            // MoveCurrentTo selects the stored enum value in the lazily created view, and the Save
            // methods later read it back as CurrentItem.
            this.ResizeModesView.MoveCurrentTo(Properties.Settings.Default.ResizeMode);
            this.ResizeOptionsView.MoveCurrentTo(Properties.Settings.Default.ResizeOption);
        }

        /// <summary>
        /// Restores the output choices. Quality is set before QualityText, and SetQualityMode is
        /// called afterwards, so that QualityMode is right even when the text callback does not
        /// fire.
        /// </summary>
        public void LoadOutputSettings()
        {
            this.OutputModesView.MoveCurrentTo(Properties.Settings.Default.ResizeOutputMode);
            this.SaveToModesView.MoveCurrentTo(Properties.Settings.Default.ResizeOutputSaveToMode);
            this.SaveOptionsView.MoveCurrentTo(Properties.Settings.Default.ResizeOutputSaveOption);

            this.Quality = Properties.Settings.Default.ResizeOutputQuality;
            // If the saved quality is 97, the text already holds the default "97" and the change
            // callback is skipped. The explicit SetQualityMode call below covers that case.
            this.QualityText = Quality.ToString(CultureInfo.InvariantCulture);
            SetQualityMode();

            this.AskMeBeforeOverwrite = Properties.Settings.Default.ResizeOutputAskMeBeforeOverwrite;
            // When no location is stored, the default is a "Resize" folder under the user's
            // Pictures folder.
            if (Properties.Settings.Default.ResizeOutputSaveLocation.IsNullOrEmpty())
            {
                this.SaveLocation = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures),
                "Resize");
            }
            else
            {
                this.SaveLocation = Properties.Settings.Default.ResizeOutputSaveLocation;
            }

            this.OutputFormatsView.MoveCurrentTo(Properties.Settings.Default.ResizeOutputFormat);
        }

        /// <summary>
        /// Writes the dialog's resize choices to the application settings and persists them at once
        /// with Save.
        /// </summary>
        public void SaveResizeSettings()
        {
            Properties.Settings.Default.ResizeScaleToPercent = ScaleToPercent;
            Properties.Settings.Default.ResizeIsScalTo = IsScalTo;
            Properties.Settings.Default.ResizeIsResizeTo = IsResizeTo;
            Properties.Settings.Default.ResizeWidth = Width;
            Properties.Settings.Default.ResizeHeight = Height;
            // Casts the views' current items directly, so each view must have a current item of
            // the expected enum type.
            Properties.Settings.Default.ResizeMode = (ResizeModes)ResizeModesView.CurrentItem;
            Properties.Settings.Default.ResizeOption = (ResizeOptions)ResizeOptionsView.CurrentItem;
            Properties.Settings.Default.ResizeDoNotEnlarge = IsDoNotEnlarge;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Stores the output choices. Quality is saved as the integer, not as QualityText.
        /// </summary>
        public void SaveOutputSettings()
        {
            Properties.Settings.Default.ResizeOutputMode = (OutputModes)OutputModesView.CurrentItem;
            Properties.Settings.Default.ResizeOutputFormat = (string)OutputFormatsView.CurrentItem;
            Properties.Settings.Default.ResizeOutputQuality = Quality;
            Properties.Settings.Default.ResizeOutputSaveToMode = (SaveToModes)SaveToModesView.CurrentItem;
            Properties.Settings.Default.ResizeOutputSaveOption = (SaveOptions)SaveOptionsView.CurrentItem;
            Properties.Settings.Default.ResizeOutputSaveLocation = SaveLocation;
            Properties.Settings.Default.ResizeOutputAskMeBeforeOverwrite = AskMeBeforeOverwrite;
            Properties.Settings.Default.Save();
        }

        private ICollectionView outputModesView;
        public ICollectionView OutputModesView
        {
            get
            {
                if (outputModesView == null)
                {
                    outputModesView = CollectionViewExtensions.CreateViewFromEnum(typeof(OutputModes));
                }
                return outputModesView;
            }
        }
        /// <summary>
        /// Returns the default view of outputFormats, which WPF keeps per collection, so the
        /// current item survives repeated calls without a field.
        /// </summary>
        public ICollectionView OutputFormatsView
        {
            get
            {
                return CollectionViewSource.GetDefaultView(outputFormats);
            }
        }

        private ICollectionView saveToModesView;
        public ICollectionView SaveToModesView
        {
            get
            {
                if (saveToModesView == null)
                {
                    saveToModesView = CollectionViewExtensions.CreateViewFromEnum(typeof(SaveToModes));
                }
                return saveToModesView;
            }
        }

        private ICollectionView saveOptionsView;
        public ICollectionView SaveOptionsView
        {
            get
            {
                if (saveOptionsView == null)
                {
                    saveOptionsView = CollectionViewExtensions.CreateViewFromEnum(typeof(SaveOptions));
                }
                return saveOptionsView;
            }
        }

        /// <summary>
        /// Plain property with no change notification. IsQualityText_ValueChanged raises the
        /// notification for it, and the worker reads it to set export quality.
        /// </summary>
        public int Quality { get; set; }

        /// <summary>
        /// Label text set by SetQualityMode, which also raises its change notification.
        /// </summary>
        public String QualityMode { get; set; }

        private string saveLocation;
        public String SaveLocation
        {
            get { return saveLocation; }
            set
            {
                if (saveLocation != value)
                {
                    saveLocation = value;
                    ReportPropertyChanged("SaveLocation");
                }
            }
        }

        public bool AskMeBeforeOverwrite { get; set; }

        public bool KeepOriginalMetadata { get; set; }

        private string currentItemString;
        public string CurrentItemString
        {
            get { return currentItemString; }
            set
            {
                if (currentItemString != value)
                {
                    currentItemString = value;
                    ReportPropertyChanged("currentItemString");
                }
            }
        }

        private int progress;
        public int Progress
        {
            get { return progress; }
            set
            {
                if (progress != value)
                {
                    progress = value;
                    ReportPropertyChanged("Progress");
                }
            }
        }

        private string progressString;
        public string ProgressString
        {
            get { return progressString; }
            set
            {
                if (progressString != value)
                {
                    progressString = value;
                    ReportPropertyChanged("ProgressString");
                }
            }
        }

        public String UnitString
        {
            get { return Strings.IDS_RESIZE_PIXELS + " (100~10000)"; }
        }

        /// <summary>
        /// Rejects a null or empty sequence before any UI appears. This also ensures that
        /// totalCount is positive in the timer's percentage.
        /// </summary>
        public void BatchResize(IEnumerable<LibraryItemViewModel> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            if (!items.Any())
            {
                throw new ArgumentException("items is empty");
            }

            // Modal and owned by the main window, so this call returns only after the user closes
            // the dialog.
            Window dlg = new BatchResizeDialog();
            dlg.Owner = App.Current.MainWindow;
            var result = dlg.ShowDialog();

            // ShowDialog returns a nullable bool, and only an explicit true counts as OK.
            if (result == true)
            {
                SaveResizeSettings();
                StartBatchResize(items);
            }
            else
            {
                // On cancel, only the resize fields are reloaded from the stored settings. Output
                // edits made in the dialog are not reverted here.
                LoadResizeSettings();
            }
        }

        /// <summary>
        /// Bands are 0–30 low, 31–60 medium, 61–90 high and 91–100 maximum. For example, 60 is
        /// medium and 97 is maximum.
        /// </summary>
        public void SetQualityMode()
        {
            if (Quality <= 30)
            {
                QualityMode = Strings.IDS_QUALITY_LOW;
            }
            else if (Quality <= 60)
            {
                QualityMode = Strings.IDS_QUALITY_MEDIUM;
            }
            else if (Quality <= 90)
            {
                QualityMode = Strings.IDS_QUALITY_High;
            }
            else
            {
                QualityMode = Strings.IDS_QUALITY_MAXIMUM;
            }
            ReportPropertyChanged("QualityMode");
        }

        /// <summary>
        /// State shared by the worker thread, the update timer and the Closed handler.
        /// StartBatchResize resets all of it at the start of each run.
        /// </summary>
        private bool isCanceled = false;
        private DispatcherTimer updateTimer;
        private BatchResizeProgressDialog progressDialog;
        private bool isFinished = false;
        private int totalCount = 0;
        private int count = 0;
        /// <summary>
        /// Keyed by file name without folder or extension. Two items with the same name keep only
        /// the last result, while the counters still count both.
        /// </summary>
        private Dictionary<string, ItemResult> failedFileList = new Dictionary<string, ItemResult>();
        private int failedCount = 0;
        private int skippedCount = 0;

        /// <summary>
        /// Runs on the UI thread every half second and turns the worker's counters into progress.
        /// </summary>
        private void UpdateTimerProc(object sender, EventArgs e)
        {
            // Every item, whether done, failed or skipped, adds one to count. For example, 3 of 8
            // items gives 37.5, truncated to 37.
            Progress = (int)((double)count / (double)totalCount * 100);
            ProgressString = Strings.IDS_COMPLETED + " " + Progress.ToString(CultureInfo.InvariantCulture) + "%";

            // Reaching 100 marks the run finished before closing the dialog, which lets the Closed
            // handler show the summary. If the dialog closes any other way, for example after
            // Stop, isFinished stays false.
            if (progress >= 100)
            {
                isFinished = true;
                progressDialog.Close();
            }
        }

        /// <summary>
        /// Runs on the UI thread. It blocks at the progress dialog's ShowDialog while the worker
        /// thread processes the items.
        /// </summary>
        public void StartBatchResize(IEnumerable<LibraryItemViewModel> items)
        {
            count = 0;
            failedCount = 0;
            skippedCount = 0;
            totalCount = items.Count();
            Progress = 0;
            failedFileList.Clear();
            isCanceled = false;
            isFinished = false;

            // The Closed handler is attached before the dialog is shown. It is removed again
            // inside the handler, so each run attaches it once.
            progressDialog = new BatchResizeProgressDialog();
            progressDialog.Owner = App.Current.MainWindow;
            progressDialog.Closed += new EventHandler(ProgressDialog_Closed);

            // Ticks on the calling thread's dispatcher, so UpdateTimerProc can set bound
            // properties and close the dialog directly.
            updateTimer = new DispatcherTimer(TimeSpan.FromSeconds(0.5), DispatcherPriority.Background,
                new EventHandler(UpdateTimerProc), Dispatcher.CurrentDispatcher);
            updateTimer.IsEnabled = true;

            // The worker reads these copies rather than the dependency properties, because WPF
            // lets only the owning thread read a DependencyObject. The percentage stays 0 unless
            // scale mode is on and the text parses.
            percent = 0;
            Int32 result;
            if (IsScalTo && Int32.TryParse(ScaleToPercent, out result))
            {
                percent = result;
            }

            // Only the edge values needed by the chosen option are filled in. The others stay 0.
            resizeOptions = (ResizeOptions)ResizeOptionsView.CurrentItem;
            resizeW = 0;
            resizeH = 0;
            longEdge = 0;
            shortEdge = 0;
            switch (resizeOptions)
            {
                case ResizeOptions.WidthAndHeight:
                    if (Int32.TryParse(Width, out result))
                    {
                        resizeW = result;
                    }
                    if (Int32.TryParse(Height, out result))
                    {
                        resizeH = result;
                    }
                    break;
                // Both edge options take their length from the Width text, so entering 1920 with
                // LongEdge makes the longer side 1920.
                case ResizeOptions.LongEdge:
                    if (Int32.TryParse(Width, out result))
                    {
                        longEdge = result;
                    }
                    break;
                case ResizeOptions.ShortEdge:
                    if (Int32.TryParse(Width, out result))
                    {
                        shortEdge = result;
                    }
                    break;
            }

            // These selections are copied into locals so that the worker's lambda captures fixed
            // values.
            resizeMode = (ResizeModes)ResizeModesView.CurrentItem;
            SaveToModes saveToMode = (SaveToModes)SaveToModesView.CurrentItem;
            OutputModes outputMode = (OutputModes)OutputModesView.CurrentItem;
            SaveOptions saveOption = (SaveOptions)SaveOptionsView.CurrentItem;
            String outputFormat = (String)OutputFormatsView.CurrentItem;
            Boolean nevershow = false;
            Boolean isOverwrite = false;

            // The worker thread owns the COM operation objects it creates and releases them after
            // the loop.
            var thread = new Thread(() =>
            {
                var imageOperationFactory = new ImageProcessLib.ImageOperationFactoryClass();
                var imageOperation = imageOperationFactory.CreateOperation("Image.Operation.Resize.{CAED5A4E-31D8-4c35-AB97-857102300D2C}")
                    as ImageProcessLib.INMImageOperationResize;
                var cropOperation = imageOperationFactory.CreateOperation("Image.Operation.Crop.{075A12DF-4B8A-40d8-B18F-C444A12E3F5E}")
                    as ImageProcessLib.INMImageOperationCrop;

                // These flags apply to every item. Each item then sets its own resolution, and
                // crop rectangle if needed.
                imageOperation.KeepAspectRatio = true;
                imageOperation.CropToAspectRatio = true;
                imageOperation.ResizeMode = ImageProcessLib.ImageProcess_ResizeMode.HighQuality;

                foreach (var item in items)
                {
                    // Stop is checked before each item and again before each costly step. Items
                    // not yet reached are neither counted nor listed.
                    if (isCanceled)
                    {
                        break;
                    }

                    // A zero size would divide by zero in CalculateSize, so such items are counted
                    // as failed at once.
                    if (item.Width == 0 || item.Height == 0)
                    {
                        count++;
                        failedCount++;
                        failedFileList[item.FileName] = ItemResult.Failed;
                        continue;
                    }

                    CurrentItemString = Strings.IDS_RESIZING + " " + item.Uri.LocalPath;
                    // Starts at the source size. CalculateSize replaces it with the output size.
                    ImageProcessLib.tagSIZE targetResolution = new ImageProcessLib.tagSIZE() { cx = item.Width, cy = item.Height };

                    // Fields set by CalculateSize. They are reset for each item so that one item's
                    // crop choice does not carry over to the next.
                    needCrop = false;
                    isCropFirst = false;

                    // A false result means CalculateSize has already counted the item and marked
                    // it Unsupported, so nothing more happens for that item.
                    if (CalculateSize(item, ref targetResolution, ref cropOperation))
                    {
                        if (isCanceled)
                        {
                            break;
                        }

                        imageOperation.Resolution = targetResolution;

                        // The source folder is everything before the last backslash of the local
                        // path, so the path is expected to use Windows separators.
                        String originalFileLocation = item.Uri.LocalPath.Substring(0, item.Uri.LocalPath.LastIndexOf('\\'));
                        String newLocation = originalFileLocation;
                        // In SaveTo mode the configured folder replaces the source folder and is
                        // created if missing. If creation fails, the item is counted as failed.
                        if (saveToMode == SaveToModes.SaveTo)
                        {
                            originalFileLocation = SaveLocation;

                            if (!Directory.Exists(SaveLocation))
                            {
                                try
                                {
                                    Directory.CreateDirectory(SaveLocation);
                                }
                                catch (Exception ex)
                                {
                                    MHStackTrace.Instance.Trace(ex);
                                    failedCount++;
                                    count++;
                                    failedFileList[item.FileName] = ItemResult.Failed;
                                    continue;
                                }
                            }
                        }

                        // The source extension is kept unless OutputTo mode forces ".jpg" for JPEG
                        // or ".png" for any other format.
                        String extension = item.Extension;
                        if (outputMode == OutputModes.OutputTo)
                        {
                            if (outputFormat == "JPEG")
                            {
                                extension = ".jpg";
                            }
                            else
                            {
                                extension = ".png";
                            }
                        }

                        // A trailing backslash is added only when missing, so "C:\Out" and
                        // "C:\Out\" both give "C:\Out\name.jpg".
                        if (!originalFileLocation.EndsWith("\\", StringComparison.OrdinalIgnoreCase))
                        {
                            originalFileLocation += "\\";
                        }

                        newLocation = originalFileLocation + item.FileName + extension;

                        String itemName = item.FileName + extension;

                        // CreateNew never replaces a file. If photo.jpg exists it tries "photo
                        // (2).jpg", then "photo (3).jpg", and so on, keeping itemName in step for
                        // the dialogs.
                        if (saveOption == SaveOptions.CreateNew)
                        {
                            int index = 1;
                            while (File.Exists(newLocation))
                            {
                                index++;
                                newLocation = originalFileLocation + item.FileName + " (" + index.ToString(CultureInfo.InvariantCulture) + ")" + extension;
                                itemName = item.FileName + " (" + index.ToString(CultureInfo.InvariantCulture) + ")" + extension;
                            }
                        }

                        try
                        {
                            using (var manager = new ImageManager(item.Uri))
                            {
                                // In crop-first order the source is trimmed to the target's aspect
                                // ratio before scaling. Otherwise the source is scaled first and
                                // the overflow is cropped afterwards.
                                if (needCrop && isCropFirst)
                                {
                                    manager.NMImageManager.OperationList.AddOperation(cropOperation);
                                    manager.NMImageManager.OperationList.AddOperation(imageOperation);
                                }
                                else if (needCrop && !isCropFirst)
                                {
                                    manager.NMImageManager.OperationList.AddOperation(imageOperation);
                                    manager.NMImageManager.OperationList.AddOperation(cropOperation);
                                }
                                else
                                {
                                    manager.NMImageManager.OperationList.AddOperation(imageOperation);
                                }

                                if (isCanceled)
                                {
                                    break;
                                }

                                // Only Overwrite mode asks, and only when the target file already
                                // exists and AskMeBeforeOverwrite is set.
                                if (saveOption == SaveOptions.Overwrite)
                                {
                                    if (AskMeBeforeOverwrite && File.Exists(newLocation))
                                    {
                                        // nevershow and isOverwrite persist across items. After a
                                        // "remember for all" answer, later conflicts reuse
                                        // isOverwrite without showing the dialog again.
                                        if (!nevershow)
                                        {
                                            // Invoke runs the dialog on the UI thread and blocks
                                            // the worker until the user answers. This works
                                            // because the progress dialog's modal loop keeps the
                                            // dispatcher pumping.
                                            Dispatcher.Invoke(() =>
                                            {
                                                var confirmation = FileReplaceDialog.Show(itemName, true);
                                                switch (confirmation)
                                                {
                                                    case ReplaceDialogResults.Ok:
                                                        {
                                                            isOverwrite = true;
                                                            nevershow = false;
                                                        }
                                                        break;
                                                    case ReplaceDialogResults.OkRememberResultForAll:
                                                        {
                                                            isOverwrite = true;
                                                            nevershow = true;
                                                        }
                                                        break;
                                                    case ReplaceDialogResults.Cancel:
                                                        {
                                                            isOverwrite = false;
                                                            nevershow = false;
                                                        }
                                                        break;
                                                    case ReplaceDialogResults.CancelRememberResultForAll:
                                                        {
                                                            isOverwrite = false;
                                                            nevershow = true;
                                                        }
                                                        break;
                                                }
                                            });

                                            // A declined overwrite counts as Skipped, so it is
                                            // counted but nothing is written.
                                            if (!isOverwrite)
                                            {
                                                count++;
                                                skippedCount++;
                                                failedFileList[item.FileName] = ItemResult.Skipped;
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            // A remembered "cancel for all" answer skips every
                                            // later conflict in the same way.
                                            if (!isOverwrite)
                                            {
                                                count++;
                                                skippedCount++;
                                                failedFileList[item.FileName] = ItemResult.Skipped;
                                                continue;
                                            }
                                        }
                                    }
                                }

                                if (isCanceled)
                                {
                                    break;
                                }

                                // The inner catch covers opening and exporting the target file.
                                // The outer catch covers loading the image and building the
                                // operation list. Each counts the item as failed.
                                try
                                {
                                    using (var file = Ellemex.MediaLibrary.FileOperations.Open(newLocation,
                                        FileMode.Create, FileAccess.ReadWrite, FileShare.Delete))
                                    {
                                        using (Profiler.CreateSample("ImageEdit.PersistState.ImageManager.ExportTo"))
                                        {
                                            // The source format is kept unless OutputTo mode picks
                                            // JPEG or PNG, matching the extension chosen above.
                                            ImageProcessLib.ImageProcess_ImageFormat imageFormat
                                                = manager.OriginalFormat;
                                            if (outputMode == OutputModes.OutputTo)
                                            {
                                                if (outputFormat == "JPEG")
                                                {
                                                    imageFormat = ImageProcessLib.ImageProcess_ImageFormat.IJF_JPEG;
                                                }
                                                else
                                                {
                                                    imageFormat = ImageProcessLib.ImageProcess_ImageFormat.IJF_PNG;
                                                }
                                            }

                                            // Quality is passed as a fraction, so 97 becomes 0.97.
                                            manager.ExportTo(file, imageFormat, (double)Quality / (double)100);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    MHStackTrace.Instance.Trace(ex);
                                    failedCount++;
                                    count++;
                                    failedFileList[item.FileName] = ItemResult.Failed;
                                    continue;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            MHStackTrace.Instance.Trace(ex);
                            failedCount++;
                            count++;
                            failedFileList[item.FileName] = ItemResult.Failed;
                            continue;
                        }

                        // Counted only after a successful export. Every failure or skip path above
                        // increments count itself before continuing.
                        count++;
                    }
                }

                // Both COM objects are released once after the loop, including when Stop ends the
                // loop early with break.
                if (System.Runtime.InteropServices.Marshal.IsComObject(cropOperation))
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(cropOperation);
                if (System.Runtime.InteropServices.Marshal.IsComObject(imageOperation))
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(imageOperation);
            });

            // The timer starts before the modal dialog, so progress updates arrive while
            // ShowDialog blocks this method.
            thread.Start();
            updateTimer.Start();
            progressDialog.ShowDialog();
        }

        /// <summary>
        /// Per-run settings copied by StartBatchResize and read by CalculateSize on the worker
        /// thread.
        /// </summary>
        private int percent;
        private int resizeW;
        private int resizeH;
        private int longEdge;
        private int shortEdge;
        private ResizeModes resizeMode;
        private ResizeOptions resizeOptions;
        /// <summary>
        /// Outputs of CalculateSize for the current item. They tell the worker whether to add the
        /// crop operation and in which order.
        /// </summary>
        private bool needCrop;
        private bool isCropFirst;
        /// <summary>
        /// Returns true with targetResolution set, and when cropping is needed it also sets
        /// needCrop, isCropFirst and the crop rectangle. It returns false after recording the item
        /// as Unsupported, which happens only for sources over 10000 pixels on an edge that cannot
        /// be handled.
        /// </summary>
        private bool CalculateSize(LibraryItemViewModel item,
            ref ImageProcessLib.tagSIZE targetResolution, ref ImageProcessLib.INMImageOperationCrop cropOperation)
        {
            int width = item.Width;
            int height = item.Height;

            // Reads the isScalTo field directly, the same value StartBatchResize checked through
            // IsScalTo.
            if (isScalTo)
            {
                int newWidth = percent * item.Width / 100;
                int newHeight = percent * item.Height / 100;

                // Neither edge may drop below 100 pixels. The shorter edge is raised to 100 and the
                // longer edge follows the source aspect ratio. For example, 50% of 150x90 gives
                // 75x45, which becomes 166x100 (100*150/90).
                if (newWidth < 100 || newHeight < 100)
                {
                    if (item.Width >= item.Height)
                    {
                        newWidth = 100 * item.Width / item.Height;
                        newHeight = 100;
                    }
                    else
                    {
                        newHeight = 100 * item.Height / item.Width;
                        newWidth = 100;
                    }
                }

                // When scaling pushes an edge past 10000, the longer edge is capped and the other
                // keeps the ratio. For example, 200% of 6000x4000 gives 12000x8000, which becomes
                // 10000x6666.
                if (newWidth > 10000 || newHeight > 10000)
                {
                    // A source that is already over 10000 on either edge is rejected instead of
                    // shrunk.
                    if (item.Width > 10000 || item.Height > 10000)
                    {
                        count++;
                        skippedCount++;
                        failedFileList[item.FileName] = ItemResult.Unsupported;
                        return false;
                    }

                    if (newWidth >= newHeight)
                    {
                        newHeight = 10000 * newHeight / newWidth;
                        newWidth = 10000;
                    }
                    else
                    {
                        newWidth = 10000 * newWidth / newHeight;
                        newHeight = 10000;
                    }
                }

                targetResolution = new ImageProcessLib.tagSIZE() { cx = newWidth, cy = newHeight };
            }
            else
            {
                // The switch gives the requested box. The mode below then decides whether to fit
                // inside it or to fill and crop it.
                switch (resizeOptions)
                {
                    case ResizeOptions.WidthAndHeight:
                        width = resizeW;
                        height = resizeH;
                        break;
                    // Keeps the aspect ratio. For example, 4000x3000 with an edge of 1920 gives
                    // 1920x1440. A square source takes the else branch and gives 1920x1920.
                    case ResizeOptions.LongEdge:
                        if (item.Width > item.Height)
                        {
                            width = longEdge;
                            height = width * item.Height / item.Width;
                        }
                        else
                        {
                            height = longEdge;
                            width = height * item.Width / item.Height;
                        }
                        break;
                    // The shorter side is set to the edge and the other side follows. For example,
                    // 3000x4000 with 1080 gives 1080x1440.
                    case ResizeOptions.ShortEdge:
                        if (item.Width < item.Height)
                        {
                            width = shortEdge;
                            height = width * item.Height / item.Width;
                            // Caps the long side. For example, 100x2000 with a short edge of 1000
                            // would be 1000x20000 and becomes 500x10000.
                            if (height > 10000)
                            {
                                height = 10000;
                                width = 10000 * item.Width / item.Height;
                            }
                        }
                        else
                        {
                            height = shortEdge;
                            width = height * item.Width / item.Height;
                            if (width > 10000)
                            {
                                width = 10000;
                                height = 10000 * item.Height / item.Width;
                            }
                        }
                        break;
                }

                // StretchToFit keeps the whole image inside the box. For WidthAndHeight, the side
                // with the larger scale factor is reduced to match the other.
                if (resizeMode == ResizeModes.StretchToFit)
                {
                    if (resizeOptions == ResizeOptions.WidthAndHeight)
                    {
                        // For example, 4000x3000 into 1920x1080 gives width scale 0.48 and height
                        // scale 0.36, so the width becomes 1080*4000/3000 = 1440, giving
                        // 1440x1080.
                        if ((double)width / (double)item.Width > (double)height / (double)item.Height)
                        {
                            width = height * item.Width / item.Height;
                        }
                        else if ((double)width / (double)item.Width < (double)height / (double)item.Height)
                        {
                            height = width * item.Height / item.Width;
                        }
                    }

                    // If the result exceeds the source on either edge, the source size is kept.
                    if (isDoNotEnlarge)
                    {
                        if (width > item.Width || height > item.Height)
                        {
                            width = item.Width;
                            height = item.Height;
                        }
                    }

                    targetResolution = new ImageProcessLib.tagSIZE() { cx = width, cy = height };
                }
                else
                {
                    // Any other mode fills the box and crops. When the width scale is larger, the
                    // image is scaled to the target width and its extra height is cropped evenly
                    // from top and bottom.
                    if ((double)width / (double)item.Width > (double)height / (double)item.Height)
                    {
                        // Do-not-enlarge keeps the source size here, without cropping.
                        if (isDoNotEnlarge && width > item.Width)
                        {
                            width = item.Width;
                            height = item.Height;
                            targetResolution = new ImageProcessLib.tagSIZE() { cx = width, cy = height };
                        }
                        else
                        {
                            if (item.Width > 10000 || item.Height > 10000)
                            {
                                count++;
                                skippedCount++;
                                failedFileList[item.FileName] = ItemResult.Unsupported;
                                return false;
                            }

                            // For example, 4000x3000 to 1920x1080 resizes to 1920x1440, then crops
                            // rows 180 to 1260 to give 1920x1080.
                            needCrop = true;
                            int newHeight = width * item.Height / item.Width;
                            // When the scaled height would pass 10000, the crop is applied to the
                            // source first. It takes a full-width band whose height (source width
                            // * target height / target width) matches the target's aspect, centred
                            // vertically, and then resizes it.
                            if (newHeight > 10000)
                            {
                                isCropFirst = true;
                                // For example, a 500x9000 source to 1000x600 gives a 300-pixel
                                // band from row 4350 to 4650, which is then resized to 1000x600.
                                int newWidth = item.Width * height / width;
                                cropOperation.Rect = new ImageProcessLib.tagRECT()
                                {
                                    left = 0,
                                    top = (item.Height - newWidth) / 2,
                                    right = item.Width,
                                    bottom = (item.Height - newWidth) / 2 + newWidth
                                };
                                targetResolution = new ImageProcessLib.tagSIZE() { cx = width, cy = height };
                            }
                            else
                            {
                                isCropFirst = false;
                                targetResolution = new ImageProcessLib.tagSIZE() { cx = width, cy = newHeight };
                                cropOperation.Rect = new ImageProcessLib.tagRECT()
                                {
                                    left = 0,
                                    top = (newHeight - height) / 2,
                                    right = width,
                                    bottom = (newHeight - height) / 2 + height
                                };
                            }
                        }
                    }
                    else if ((double)width / (double)item.Width < (double)height / (double)item.Height)
                    {
                        // Mirror of the case above: the image is scaled to the target height and
                        // its extra width is cropped evenly from left and right.
                        if (isDoNotEnlarge && height > item.Height)
                        {
                            height = item.Height;
                            width = item.Width;
                            targetResolution = new ImageProcessLib.tagSIZE() { cx = width, cy = height };
                        }
                        else
                        {
                            if (item.Width > 10000 || item.Height > 10000)
                            {
                                count++;
                                skippedCount++;
                                failedFileList[item.FileName] = ItemResult.Unsupported;
                                return false;
                            }

                            // For example, 3000x4000 to 1080x1080 gives width scale 0.36 and
                            // height scale 0.27, so this branch is not taken. It runs for a source
                            // such as 4000x3000 into 1080x1080, which resizes to 1440x1080 and
                            // crops columns 180 to 1260.
                            needCrop = true;
                            int newWidth = height * item.Width / item.Height;
                            // When the scaled width would pass 10000, a full-height band with the
                            // target's aspect is cut from the centre of the source first and then
                            // resized.
                            if (newWidth > 10000)
                            {
                                isCropFirst = true;
                                int newHeight = item.Height * width / height;
                                cropOperation.Rect = new ImageProcessLib.tagRECT()
                                {
                                    left = (item.Width - newHeight) / 2,
                                    top = 0,
                                    right = (item.Width - newHeight) / 2 + newHeight,
                                    bottom = item.Height
                                };
                                targetResolution = new ImageProcessLib.tagSIZE() { cx = width, cy = height };
                            }
                            else
                            {
                                isCropFirst = false;
                                targetResolution = new ImageProcessLib.tagSIZE() { cx = newWidth, cy = height };
                                cropOperation.Rect = new ImageProcessLib.tagRECT()
                                {
                                    left = (newWidth - width) / 2,
                                    top = 0,
                                    right = (newWidth - width) / 2 + width,
                                    bottom = height
                                };
                            }
                        }
                    }
                    else
                    {
                        // Equal scale factors need no crop. Only the do-not-enlarge limit applies.
                        if (isDoNotEnlarge)
                        {
                            if (width > item.Width || height > item.Height)
                            {
                                width = item.Width;
                                height = item.Height;
                            }
                        }
                        targetResolution = new ImageProcessLib.tagSIZE() { cx = width, cy = height };
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Runs on the UI thread when the progress dialog closes, whether the timer closed it or
        /// the user did.
        /// </summary>
        private void ProgressDialog_Closed(object sender, EventArgs e)
        {
            // Removing a new delegate with the same target and method detaches the handler added
            // in StartBatchResize.
            progressDialog.Closed -= new EventHandler(ProgressDialog_Closed);
            updateTimer.Stop();
            updateTimer = null;
            // The summary appears only when the run reached 100% and at least one item failed or
            // was skipped.
            if (isFinished)
            {
                if (failedCount > 0 || skippedCount > 0)
                {
                    StringBuilder builder = new StringBuilder();
                    // For example, 10 items with 2 failed and 1 skipped give 7 successes, and the
                    // parts are joined with "/ ".
                    int successCount = totalCount - failedCount - skippedCount;
                    if (successCount > 0)
                    {
                        builder.Append(String.Format(CultureInfo.CurrentCulture, Sdk.Resources.Strings.IDS_GERNARALERROR_SUCCESS, successCount));
                    }
                    if (failedCount > 0)
                    {
                        if (builder.Length > 0)
                        {
                            builder.Append("/ ");
                        }
                        builder.Append(String.Format(CultureInfo.CurrentCulture, Sdk.Resources.Strings.IDS_GERNARALERROR_FAIL, failedCount));
                    }
                    if (skippedCount > 0)
                    {
                        if (builder.Length > 0)
                        {
                            builder.Append("/ ");
                        }
                        builder.Append(String.Format(CultureInfo.CurrentCulture, Sdk.Resources.Strings.IDS_GERNARALERROR_SKIP, skippedCount));
                    }

                    // The list is produced lazily from failedFileList when the dialog enumerates
                    // it.
                    var errorItems = BuildDetailErrorStrings(failedFileList);
                    var message = String.Format(CultureInfo.CurrentCulture, Strings.IDS_BATCH_RESIZE_FINISHED, builder);
                    GeneralErrorDialog.Show(errorItems, Sdk.Resources.Strings.IDS_APP_TITLE, message, true);
                }
            }
        }

        /// <summary>
        /// Skipped entries use the RESIZE_CANCELED text, Failed entries use RESIZE_FAILED and
        /// Unsupported entries use RESIZE_SKIPPED, each formatted with the file name.
        /// </summary>
        public IEnumerable<ErrorItem> BuildDetailErrorStrings(Dictionary<string, ItemResult> results)
        {
            foreach (var res in results)
            {
                var detail = String.Empty;
                switch (res.Value)
                {
                    case ItemResult.Skipped:
                        detail = String.Format(CultureInfo.CurrentCulture, Strings.IDS_RESIZE_CANCELED, res.Key);
                        break;
                    case ItemResult.Failed:
                        detail = String.Format(CultureInfo.CurrentCulture, Strings.IDS_RESIZE_FAILED, res.Key);
                        break;
                    case ItemResult.Unsupported:
                        detail = String.Format(CultureInfo.CurrentCulture, Strings.IDS_RESIZE_SKIPPED, res.Key);
                        break;
                }

                // A result with no matching case leaves detail empty and produces no entry.
                if (!String.IsNullOrEmpty(detail))
                {
                    yield return new ErrorItem() { ErrorMessage = detail };
                }
            }
        }

        /// <summary>
        /// Returns a new command on each read. It can always execute.
        /// </summary>
        public ICommand StopCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (o) => { return true; },
                    ExecuteCallback = (o) =>
                    {
                        // Only sets the flag. The worker sees it at its next check, so an export
                        // already in progress still finishes.
                        isCanceled = true;
                    }
                };
            }
        }
    }
}
