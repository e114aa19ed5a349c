using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmBasics;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.Properties;
using Elnolin.Sdk.Resources;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Helper class for starting the FolderScanner.
    /// </summary>
    public class FolderScanWizard : NotifyPropertyChangedImplementation
    {
        /// <summary>
        /// Instance property.
        /// </summary>
        private static FolderScanWizard instance = new FolderScanWizard();

        /// <summary>
        /// Folder scanner program
        /// </summary>
        private const string programName = "FolderScanner.exe";

        /// <summary>
        /// Temporary results file for passing results back and forward
        /// between the process
        /// </summary>
        private string tempResultsFile;

        /// <summary>
        /// New folders to scan
        /// </summary>
        private Action<IEnumerable<KeyValuePair<string, string>>> processResults;

        /// <summary>
        /// Invariant file name that the FolderScanner must write in
        /// order for sdk to be able to read it back.
        /// </summary>
        private const string FolderScannerFileName = "FolderScanner.tmp";

        /// <summary>
        /// Flag indicating whether we wait for the folder scanner to exit or not.
        /// </summary>
        private bool isRunning;

        /// <summary>
        /// Initializes a new instance of the FolderScanWizard class.
        /// </summary>
        public FolderScanWizard()
        {
        }

        /// <summary>
        /// Gets the instance of the class.
        /// </summary>
        public static FolderScanWizard Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Launch the FolderScanner during application initilization
        /// </summary>
        /// <param name="postProcess">Method called after the process has exited with
        /// any new watch folders as parameter</param>
        public void Launch(Action<IEnumerable<KeyValuePair<string, string>>> postProcess)
        {
            // The callback is stored even when null. The exited handler checks it again.
            processResults = postProcess;
            if (postProcess == null)
            {
                // Without a callback no results path is passed, so the scanner receives an empty
                // /TempFile and the exited handler reads nothing.
                tempResultsFile = string.Empty;
            }
            else
            {
                // The temp file has a fixed name, so a stale file is deleted first to keep old
                // results from being read back.
                tempResultsFile = Path.Combine(Path.GetTempPath(), FolderScannerFileName);

                // Delete the earlier result if we have any
                if (Ellemex.MediaLibrary.FileOperations.Exists(tempResultsFile))
                {
                    Ellemex.MediaLibrary.FileOperations.Delete(tempResultsFile);
                }
            }

            // Find path to the FolderScanner
            var moduleDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // GetDirectoryName returns null for a root path, and then there is no folder to find
            // the scanner in.
            if (moduleDir == null)
            {
                return;
            }

            var process = new Process();
            if (process == null || process.StartInfo == null)
            {
                return;
            }

            // Exited is raised only when this is true.
            process.EnableRaisingEvents = true;

            // Build command line
            process.StartInfo.FileName = Path.Combine(moduleDir, programName);

            // When the settings are null, SkipSmallFiles is passed as true. Otherwise it is true
            // when any small-size threshold is above zero.
            var homeSettings = MediaLibraryAdapter.Instance.FileScannerSettings;
            // InvariantCulture keeps the handle and the boolean values (True/False) in a fixed
            // format regardless of the user's culture.
            process.StartInfo.Arguments = string.Format(
                CultureInfo.InvariantCulture,
                "/MasterWindow={0} /Win7Library={1}, /SkipSmallFiles={2} /TempFile=\"{3}\" /AppName=\"{4}\" /Culture=\"{5}\"",
                Ellemex.Library.Extensions.ApplicationExtensions.FindActiveWindowHandle(Application.Current),
                Ellemex.Framework.SmmBasics.FileExtensions.IsAtLeastWin7,
                homeSettings != null ? (homeSettings.SmallImageSize > 0 || homeSettings.SmallMusicSize > 0 || homeSettings.SmallVideoSize > 0) : true,
                tempResultsFile,
                Strings.IDS_APP_TITLE,
                CultureInfo.CurrentUICulture.Name);
            // Subscribe before Start, so an immediate exit is not missed.
            process.Exited += new EventHandler(process_Exited);

            // Launch
            IsRunning = true;
            // IsRunning is set before starting, so the UI sees the running state before the
            // process can exit.
            process.Start();
        }

        /// <summary>
        /// Called when the process has exited
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Parameters</param>
        private void process_Exited(object sender, EventArgs e)
        {
            // Exited is raised on a thread-pool thread, not the UI thread.
            var senderProcess = sender as Process;
            if (senderProcess != null)
            {
                // Removing a new delegate instance works, because delegates compare equal by
                // target and method.
                senderProcess.Exited -= new EventHandler(process_Exited);
            }

            try
            {
                // An empty path marks a launch without a callback.
                if (!string.IsNullOrEmpty(tempResultsFile))
                {
                    if (processResults != null)
                    {
                        // The callback runs on the thread that raised Exited.
                        processResults(GetWatchFolders());
                    }
                }
            }
            catch (IOException)
            {
                // might not exist
            }

            // This is cleared even when reading the results failed.
            IsRunning = false;
        }

        /// <summary>
        /// Collects any new watch folders from the temporary results file 
        /// </summary>
        /// <returns>List of new watch folders</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.Int32.ToString")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public static IEnumerable<KeyValuePair<string, string>> GetWatchFolders()
        {
            var returnList = new List<KeyValuePair<string, string>>();
            // Results are read from the temp directory under the file name shared with the
            // scanner.
            var folderScannerPath = Path.Combine(Path.GetTempPath(), FolderScannerFileName);
            try
            {
                if (System.IO.File.Exists(folderScannerPath))
                {
                    // The file is expected in UTF-16 little-endian (Encoding.Unicode).
                    using (var reader = new StreamReader(folderScannerPath, Encoding.Unicode))
                    {
                        // Read "Folders: <folder_count>"
                        int folderCount = 0;
                        // The first line holds the count, e.g. "Folders=2" gives a count of 2.
                        var readLine = reader.ReadLine();
                        if (!readLine.IsNullOrEmpty())
                        {
                            var splitLine = readLine.Split('=');
                            if (splitLine.Count() == 2)
                            {
                                // A non-numeric count yields an empty list.
                                if (int.TryParse(splitLine[1], out folderCount))
                                {
                                    // Reading stops early at end of stream, so a short file gives
                                    // fewer entries. Lines beyond the count are ignored.
                                    for (int i = 0; i < folderCount; i++)
                                    {
                                        // Read "FScan<number>=<watch_folder>"
                                        if (!reader.EndOfStream)
                                        {
                                            // A value that itself contains '=' splits into more
                                            // than two parts, and that entry is skipped.
                                            var splitFolder = reader.ReadLine().Split('=');
                                            if (splitFolder.Count() == 2)
                                            {
                                                // For example, "FScan0=C:\Pics|1" gives key
                                                // "C:\Pics" and value "1". Fields after the second
                                                // are ignored.
                                                var folderOptions = splitFolder[1].Split('|');
                                                if (folderOptions.Count() > 1)
                                                {
                                                    // { Safe, Extended }
                                                    returnList.Add(new KeyValuePair<string, string>(folderOptions[0], folderOptions[1]));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Remove file afterwards
                    System.IO.File.Delete(folderScannerPath);
                }
            }
            catch (Exception exc)
            {
                // Errors are only traced, and whatever was collected so far is returned.
                Trace.TraceInformation(exc.Message);
            }

            return returnList;
        }


        /// <summary>
        /// Gets a value indicating whether the folder scanner is still running or not.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return this.isRunning;
            }
            private set
            {
                // Only real changes raise a notification.
                if (value != this.isRunning)
                {
                    isRunning = value;
                    // BeginInvoke moves the notification to the dispatcher, since the setter also
                    // runs from the Exited thread. The requery makes bound commands re-evaluate
                    // CanExecute.
                    base.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        base.ReportPropertyChanged("IsRunning");
                        CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }
    }
}
