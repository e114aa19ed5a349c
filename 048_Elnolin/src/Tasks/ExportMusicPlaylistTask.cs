/*
 * Writes a list of media items as an extended M3U playlist on a background thread and reports
 * progress through its IProgressInfo members to a shared progress view model. The constructor
 * registers the task with that view model, and Dispose removes it. StartExport creates the target
 * folder if needed, writes the header and each item's local path, and updates TotalProgress after
 * each item. It raises TaskFinished at the end, after an error, or after cancellation requested
 * through CancelCommand. Most remaining IProgressInfo members return fixed values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Input;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Library;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Tasks
{
    public class ExportMusicPlaylistTask : ViewModelBase, IDisposable, IProgressInfo
    {
      
        public event EventHandler<EventArgs> TaskFinished;

        private bool isCanceled;
        /// <summary>
        /// The constructor replaces this list with its argument.
        /// </summary>
        private IList<IMediaItem> playlistFiles = new List<IMediaItem>();
      
        private readonly IProgressInfoViewModel progressInfoViewModel = Sdk.CompositionHelper.Default.Container.GetExportedValue<IProgressInfoViewModel>();
        private string savePath;

        public ExportMusicPlaylistTask(string path, IList<IMediaItem> files)
        {
            savePath = path;
            playlistFiles = files;
            // Registration happens at construction, so the task is listed for progress before
            // StartExport is called.
            progressInfoViewModel.Add(this);
        }

        public void StartExport()
        {
            // Cleared on each start, so a cancel from an earlier run does not stop a new one.
            isCanceled = false;
            Thread thread = new Thread(()=>
                                           {
                                               try
                                               {
                                                   String saveFolder = Path.GetDirectoryName(savePath);
                                                   if (!Directory.Exists(saveFolder))
                                                   {
                                                       Directory.CreateDirectory(saveFolder);
                                                   }
                                                   // FileMode.Create overwrites an existing file at
                                                   // savePath.
                                                   using (FileStream fileStream = new FileStream(savePath, FileMode.Create))
                                                   {                                                     
                                                       StreamWriter sw = new StreamWriter(fileStream);
                                                       sw.Write("#EXTM3U");
                                                       sw.WriteLine();
                                                       int i = 0;
                                                       foreach (IMediaItem file in playlistFiles)
                                                       {
                                                           // Cancellation is checked before each item; on
                                                           // cancel, TaskFinished is raised and the thread
                                                           // returns without writing further paths.
                                                           if (isCanceled)
                                                           {
                                                               OnTaskFinished();
                                                               return;
                                                           }
                                                           // One line per item holding the local file path of
                                                           // its Uri.
                                                           sw.Write(file.Uri.LocalPath);
                                                           sw.WriteLine();
                                                           i++;
                                                           // Integer percentage after each item: with 3 items
                                                           // this gives 33, 66, 100. With no items the loop
                                                           // body never runs, so there is no division.
                                                           TotalProgress = (i * 100) / playlistFiles.Count;
                                                       }

                                                       sw.Flush();
                                                   }
                                               }
                                               catch (Exception ex)
                                               {
                                                   // Failures in creating the folder, opening or
                                                   // writing the file are traced by message only, and
                                                   // TaskFinished is still raised below.
                                                   MHStackTrace.Instance.TraceMessage(ex.Message);
                                               }

                                               // Raised on the worker thread, so handlers run there
                                               // too.
                                               OnTaskFinished();
                                           });
            thread.Start();
        }

        public void OnTaskFinished()
        {
            if (TaskFinished != null)
            {
                EventArgs args = new EventArgs();
                TaskFinished(this, args);
            }
        }

        //Implement IProgressInfo

        public string Description
        {
            get { return Resources.Strings.IDS_TASKPROCESS_COPY_MEDIA; }
        }

        public string ProgressInfo
        {
            get { return string.Empty; }
        }

        private int totalProgress;
        /// <summary>
        /// Set from the worker thread; the change notification goes through Dispatcher.BeginInvoke,
        /// so it is raised asynchronously and only when the value changes.
        /// </summary>
        public int TotalProgress
        {
            get
            {
                return this.totalProgress;
            }
            protected set
            {
                if (value != this.totalProgress)
                {
                    this.totalProgress = value;
                    this.Dispatcher.BeginInvoke(new Action(delegate { this.ReportPropertyChanged("TotalProgress"); }));
                }
            }
        }

        private string progressDetails;
        public string ProgressDetails
        {
            get
            {
                return this.progressDetails;
            }
            protected set
            {
                if (value != this.progressDetails)
                {
                    this.progressDetails = value;
                    this.Dispatcher.BeginInvoke(new Action(delegate { this.ReportPropertyChanged("ProgressDetails"); }));
                }
            }
        }

        public bool HasTotalRemainTime
        {
            get { return true; }
        }

        private TimeSpan totalRemainTime;
        public TimeSpan TotalRemainTime
        {
            get
            {
                return this.totalRemainTime;
            }
            // Stored without any change notification.
            protected set
            {
                if (value != this.totalRemainTime)
                {
                    this.totalRemainTime = value;
                }
            }
        }

        /// <summary>
        /// Each read returns a new, always executable command whose only effect is setting the flag
        /// the export loop checks.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new GenericCommand()
                           {
                               CanExecuteCallback = a => true,
                               ExecuteCallback = a => isCanceled = true
                           };
            }
        }

        public ICommand GoBackCommand
        {
            get
            {
                return NullCommand.Default;
            }
        }

        public bool IsIndeterminate
        {
            get { return false; }
        }

        public string ProgressBubble
        {
            get { return string.Empty; }
        }

        public bool IsCancelButtonHidden
        {
            get { return false; }
        }

        public bool IsSuccessfullyDone
        {
            get { return false; }
        }

        public string ToolTip
        {
            get { return null; }
        }

        #region IDisposable Members 

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
               // Only the disposing path removes the task from the progress view model.
               progressInfoViewModel.Remove(this);
            }

          
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
