/*
 * Loads the files of one directory as movie-wizard assets on a background worker and hands them to
 * a media category on the WPF UI thread. LoadMovieWizardAsync starts the worker. DoWork lists and
 * resolves the files off the UI thread and reports them in a single progress call. The progress
 * handler adds them to the category, as one undo step when undo is enabled, and the completed
 * handler passes the result on through LoadMovieWizardCompleted. Both handlers share the category
 * and undo flag given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using Microsoft.VisualBasic.FileIO;
using SelleVan.Common;

namespace SelleVan.AssetsManager
{
    public class MovieWizardLoader : IDisposable
    {
        /// <summary>
        /// Raised through the application dispatcher after the worker finishes. Its Result is true
        /// only when the directory was read and its files were reported.
        /// </summary>
        public event RunWorkerCompletedEventHandler LoadMovieWizardCompleted;

        private BackgroundWorker _worker;
        private MediaCategory _mediaCategory;
        private bool _supportUndoRedo;

        public MovieWizardLoader(MediaCategory mediaCategory, bool supportUndoRedo)
        {
            this._worker = new BackgroundWorker();
            this._worker.RunWorkerCompleted += LoadMovieWizard_RunWorkerCompleted;
            this._worker.DoWork += LoadMovieWizard_DoWork;
            this._worker.ProgressChanged += LoadMovieWizard_ProgressChanged;
            this._worker.WorkerReportsProgress = true;

            _mediaCategory = mediaCategory;
            _supportUndoRedo = supportUndoRedo;
        }

        /// <summary>
        /// The directory is passed as the worker argument. As with any BackgroundWorker, a second
        /// call while a run is still busy throws InvalidOperationException.
        /// </summary>
        public void LoadMovieWizardAsync(string dirName)
        {
            this._worker.RunWorkerAsync(dirName);
        }

        /// <summary>
        /// Without a running WPF Application, the batch is dropped. Otherwise the work is queued on
        /// the dispatcher with BeginInvoke, so it runs later rather than inside this handler.
        /// </summary>
        private void LoadMovieWizard_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (Application.Current == null)
                return;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                List<FileAsset> fAssets = e.UserState as List<FileAsset>;
                if (fAssets != null)
                {
                    // With undo enabled, the whole batch is wrapped in one Start/Commit pair, so a
                    // single undo removes every asset added by this load.
                    if (_supportUndoRedo && _mediaCategory.UndoHistory != null)
                    {
                        _mediaCategory.UndoHistory.Start("Add Movie Wizard Asset");
                        foreach (var fs in fAssets)
                        {
                            _mediaCategory.AddMovieWizardAsset(fs);
                        }
                        _mediaCategory.UndoHistory.Commit();
                    }
                    else
                    {
                        foreach (var fs in fAssets)
                        {
                            _mediaCategory.AddMovieWizardAsset(fs);
                        }
                    }
                }
            }));
        }

        private void LoadMovieWizard_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Result starts as false, so a missing directory or a caught exception reports
            // failure.
            e.Result = false;

            string dirName = e.Argument as string;
            List<FileAsset> fAssets = new List<FileAsset>();
            try
            {
                if (!Directory.Exists(dirName))
                    return;

                // Only files directly in the directory are taken; subdirectories are not searched.
                string[] fileNames = Directory.GetFiles(dirName);

                AssetFormat format = _mediaCategory.AssetFormat;

                // MP4 files are kept only for the two 16:9 HD-menu formats and skipped for every
                // other format.
                bool isMpegWizard = false;
                if (format == AssetFormat.NTSCWith16X9IntendedForHDMenu || format == AssetFormat.PALWith16X9IntendedForHDMenu)
                {
                    isMpegWizard = true;
                }

                for (int i = 0; i < fileNames.Length; i++)
                {
                    string file = fileNames[i];
                    if (File.Exists(file))
                    {
                        if (!isMpegWizard)
                        {
                            string ext = Path.GetExtension(file);
                            if (string.Compare(ext, ".mp4", StringComparison.OrdinalIgnoreCase) == 0)
                                continue;
                        }

                        // Files the media manager cannot turn into an asset come back null and are
                        // left out.
                        FileAsset fAsset = MediaAssetManager.Instant.TryGetMediaAsset(file);
                        if (fAsset != null)
                        {
                            fAssets.Add(fAsset);
                        }
                    }
                }

                // All assets go out in one progress report, so the UI receives them as a single
                // batch; the 100 is only the percentage argument.
                _worker.ReportProgress(100, fAssets);
                e.Result = true;
            }
            catch (IOException ee)
            {
                NVTrace.ExceptionOutput(ee);
            }
            catch (ArgumentException ee)
            {
                NVTrace.ExceptionOutput(ee);
            }
            catch (NVException ee)
            {
                NVTrace.ExceptionOutput(ee);
            }
        }

        private void LoadMovieWizard_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // As in the progress handler, nothing is raised when there is no WPF Application.
            if (Application.Current == null)
                return;

            if (this.LoadMovieWizardCompleted != null)
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    this.LoadMovieWizardCompleted(this, e);
                }));
            }
        }


        /// <summary>
        /// Releases the worker only when called with true, as Dispose() does.
        /// </summary>
        protected virtual void Dispose(bool disposing) 
        {
            if (disposing)
            {
                this._worker.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
