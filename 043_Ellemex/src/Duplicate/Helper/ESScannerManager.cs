using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using DupProxy;
using Ellemex.Duplicate.Resources;

namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// The scan job of the home view. Start shows the progress dialog and runs the exact scan
    /// (the scan engine's size and hash steps, then the duplicate-folder check) on the engine
    /// thread; when the dialog closes, Duplicate holds the exact groups. For images the similar
    /// scan then goes on in the background and adds its groups to the same Duplicate, ending with
    /// SimilarScanFinished.
    /// </summary>
    public class ESScannerManager
    {
        /// <summary>Folder names the scan never enters (the same list as the home view's own).</summary>
        public const string BlackList = "Program Files;Program Files (x86);ProgramData;Windows;Windows.Old;AppData;Temp;$Recycle.Bin;Microsoft;";

        private static ESScannerManager instance;

        private ExactScaner exactScaner;
        private SimilarScaner similarScaner;
        private List<string> scannedImages = new List<string>();
        private List<List<string>> exactImageGroups = new List<List<string>>();

        public static ESScannerManager Instance
        {
            get { return instance ?? (instance = new ESScannerManager()); }
        }

        /// <summary>Raised when the progress dialog of a scan has closed.</summary>
        public static event EventHandler DialogClosed;

        public event EventHandler SimilarScanFinished;

        public Duplicate Duplicate { get; private set; }

        public bool IsScanImage { get; private set; }

        public bool IsScanAudio { get; private set; }

        public bool IsScanVideo { get; private set; }

        public bool IsExactRunning { get; private set; }

        public bool IsSimilarRunning { get; private set; }

        public bool IsBusy
        {
            get { return IsExactRunning || IsSimilarRunning; }
        }

        /// <summary>The exact scan was cancelled.</summary>
        public bool IsCanceled { get; private set; }

        public bool IsSimilarCanceled { get; private set; }

        /// <summary>The exact scan ran to its end, so the result views can open.</summary>
        public bool CanGoSimilar { get; private set; }

        /// <summary>A finished similar scan can be run again with new settings.</summary>
        public bool CanUpdateSimilarity { get; set; }

        /// <summary>
        /// Scans the folders in a progress dialog and returns when it has closed.
        /// </summary>
        public void Start(List<string> folders, bool isOnlyOfflineFiles, bool scanImage, bool scanAudio, bool scanVideo)
        {
            if (IsSimilarRunning)
            {
                CancelSimilar();
            }

            IsScanImage = scanImage;
            IsScanAudio = scanAudio;
            IsScanVideo = scanVideo;
            IsCanceled = false;
            IsSimilarCanceled = false;
            CanGoSimilar = false;
            CanUpdateSimilarity = false;
            IsExactRunning = true;
            bool isRaw = App.IsSupportRaw;

            // The dialog and the shade are locals: the scan itself (ScanExact) runs without WPF.
            var dialog = new ProgressDialog();
            Views.ShadowWindow2 shadowWindow = null;
            dialog.Title = Strings.IDS_FINDING_DUPLICATE;
            dialog.leftText.Text = Strings.IDS_PROGRESS_DIALOG_COMPUTING;
            dialog.RightText.Text = Strings.IDS_PROGRESS_DIALOG_BASE_NUM;
            dialog.progressBar.Value = 0.0;
            dialog.Loaded += (sender, e) =>
            {
                dialog.SwichtoProgressIndeterminate();
                dialog.SetLeftTextOfProgressBar(Strings.IDS_PROGRESS_DIALOG_PREPARING);
                dialog.SetRightTextOfProgressBar(string.Empty);
                GAnalyticsHelper.TrackPageView("Start exact detection");

                Locator.EngineDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    var result = ScanExact(folders, isOnlyOfflineFiles, isRaw, scanImage, scanAudio, scanVideo,
                        (type, duplicate, count, totalCount) => ReportProgress(dialog, type, duplicate, count, totalCount));
                    Locator.UIDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        if (result != null && !IsCanceled)
                        {
                            Duplicate = new Duplicate();
                            Duplicate.setResult(result.Folders, result.Files, result.Flags);
                            Duplicate.AddScanPath = folders.ToList();
                            CanGoSimilar = true;
                        }
                        IsExactRunning = false;
                        dialog.Close();
                    }));
                }));
            };
            dialog.Closing += (sender, e) =>
            {
                // Closing while the scan runs asks the engine to stop; the dialog closes once it has.
                if (IsExactRunning)
                {
                    e.Cancel = true;
                    CancelExact();
                }
            };
            dialog.Closed += (sender, e) =>
            {
                if (shadowWindow != null)
                {
                    shadowWindow.Close();
                    shadowWindow = null;
                }
                DialogClosed?.Invoke(this, EventArgs.Empty);
            };

            shadowWindow = new Views.ShadowWindow2();
            shadowWindow.Show(Application.Current.MainWindow);
            dialog.ShowDialog();

            if (CanGoSimilar && scanImage && scannedImages.Count > 1)
            {
                StartSimilar();
            }
        }

        /// <summary>
        /// The exact scan itself, on the calling thread: the engine lists the files (step 1),
        /// groups them by size and content and finds the duplicate folders (step 2); the folder
        /// groups then go through the folder-structure check. Returns null when cancelled.
        /// </summary>
        public ExactScanResult ScanExact(List<string> folders, bool isOnlyOfflineFiles, bool isRaw, bool scanImage, bool scanAudio, bool scanVideo, Action<int, int, int, int> progress)
        {
            exactScaner = new ExactScaner();
            try
            {
                exactScaner.SetProgressCallBack(progress ?? ((type, duplicate, count, totalCount) => { }));
                exactScaner.SetScanFolders(folders, isOnlyOfflineFiles: isOnlyOfflineFiles, isRaw: isRaw, scanImage: scanImage, scanAudio: scanAudio, scanVideo: scanVideo);
                // The setting is in KB and the engine takes bytes; 0 scans every size.
                exactScaner.SetIgnoreSize(Properties.Settings.Default.IsIgnoreImages ? Properties.Settings.Default.IgnoreMinImageSize * 1024 : 0);
                exactScaner.SetBlackList(BlackList.Split(';').ToList());
                FolderDetectHelper.SetWatchFolder(folders);

                exactScaner.Step1_ScanImages_Common();
                if (IsCanceled)
                {
                    return null;
                }
                exactScaner.Step2_CalculateHashs_Exact();
                if (IsCanceled)
                {
                    return null;
                }

                var exactFolders = exactScaner.GetExactFolder();
                var exactFiles = exactScaner.GetExactResult();
                scannedImages = exactScaner.GetScanFiles((int)FileType.Image);
                exactImageGroups = exactFiles.Where(g => g.Count > 0 && scannedImages.Contains(g[0])).ToList();

                FolderDetectHelper.SetResult(exactFolders, exactFiles);
                FolderDetectHelper.DetectSuperFolder(null);
                return new ExactScanResult
                {
                    Folders = FolderDetectHelper.GetExactlySuperFolders(),
                    Files = exactFiles,
                    Flags = exactScaner.GetExactFlags(),
                };
            }
            finally
            {
                exactScaner.Close();
            }
        }

        public void CancelExact()
        {
            if (IsExactRunning)
            {
                IsCanceled = true;
                exactScaner?.Stop();
            }
        }

        /// <summary>
        /// Stops the similar scan. Its groups are dropped (Duplicate checks IsSimilarCanceled), so
        /// the scanner counts as idle at once.
        /// </summary>
        public void CancelSimilar()
        {
            if (IsSimilarRunning)
            {
                IsSimilarCanceled = true;
                similarScaner?.Stop();
                IsSimilarRunning = false;
            }
        }

        /// <summary>Builds the similar groups again with the current similarity settings.</summary>
        public async Task UpdateSimilar()
        {
            if (Duplicate == null || IsBusy || scannedImages.Count < 2)
            {
                return;
            }
            Duplicate.RemoveSimilarGroup();
            await RunSimilar();
        }

        private void StartSimilar()
        {
            // The view learns of the end through SimilarScanFinished.
            var task = RunSimilar();
        }

        private Task RunSimilar()
        {
            var done = new TaskCompletionSource<bool>();
            var duplicate = Duplicate;
            IsSimilarCanceled = false;
            IsSimilarRunning = true;
            CanUpdateSimilarity = false;
            var pictures = SimilarPictures(scannedImages, exactImageGroups);
            var scaner = similarScaner = new SimilarScaner();

            Locator.EngineDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                var results = new Dictionary<string, List<List<List<string>>>>();
                var positions = new Dictionary<string, List<Tuple<double, double>>>();
                try
                {
                    var settings = Properties.Settings.Default;
                    scaner.SetSimilarity(settings.PopUpSettingSimilarityWithDate, settings.PopUpSettingSimilarityWithoutDate, settings.PopUpSettingSimilarityWithDistance);
                    scaner.SetTimeInterval(settings.TimeInterval);
                    scaner.Scan(pictures);
                    foreach (var mode in SimilarScaner.Modes)
                    {
                        results[mode] = scaner.GetSimilarResult(mode);
                        positions[mode] = scaner.GetPositions(mode);
                    }
                }
                catch (Exception e)
                {
                    Ellemex.DuplicateManager.MHStackTrace.Instance.Trace(e);
                }

                Locator.UIDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    if (similarScaner == scaner && !scaner.IsStopped)
                    {
                        foreach (var pair in results)
                        {
                            duplicate.AppendResultForSimilar(pair.Value, pair.Key, positions[pair.Key]);
                        }
                        duplicate.UpdateSummaryInfo();
                        IsSimilarRunning = false;
                        CanUpdateSimilarity = true;
                    }
                    scaner.Dispose();
                    SimilarScanFinished?.Invoke(this, EventArgs.Empty);
                    done.SetResult(true);
                }));
            }));
            return done.Task;
        }

        /// <summary>
        /// One entry per picture for the similar engine: exact copies go in as one entry (their
        /// paths together), every other image alone.
        /// </summary>
        public static List<List<string>> SimilarPictures(List<string> images, List<List<string>> exactGroups)
        {
            var grouped = new HashSet<string>(exactGroups.SelectMany(g => g));
            var pictures = exactGroups.Select(g => g.ToList()).ToList();
            pictures.AddRange(images.Where(i => !grouped.Contains(i)).Select(i => new List<string> { i }));
            return pictures;
        }

        private static void ReportProgress(ProgressDialog dialog, int type, int duplicate, int count, int totalCount)
        {
            Locator.UIDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (!dialog.IsVisible)
                {
                    return;
                }
                switch (type)
                {
                    case 0:
                        dialog.SwichtoProgressNormal();
                        dialog.leftText.Text = string.Format(Strings.IDS_FOUND_DUPLICATE_IMAGES, duplicate);
                        dialog.RightText.Text = string.Format(Strings.IDS_PROGRESSDIALOG_FOUND, count, totalCount);
                        break;
                    case 3:
                        dialog.SwichtoProgressNormal();
                        dialog.leftText.Text = Strings.IDS_FIND_DUPLICATE_FOLDER;
                        dialog.RightText.Text = string.Format(Strings.IDS_PROGRESSDIALOG_FOUND, count, totalCount);
                        break;
                    case 4:
                        dialog.leftText.Text = Strings.IDS_CHECK_FOLDER_STRUCTURE;
                        dialog.RightText.Text = string.Empty;
                        dialog.SwichtoProgressIndeterminate();
                        break;
                }
                if (totalCount != 0)
                {
                    dialog.progressBar.Value = (double)count / totalCount;
                }
            }));
        }
    }

    /// <summary>What the exact scan hands to Duplicate.setResult.</summary>
    public class ExactScanResult
    {
        public Dictionary<int, List<List<string>>> Folders { get; set; }

        public List<List<string>> Files { get; set; }

        public List<List<string>> Flags { get; set; }
    }
}
