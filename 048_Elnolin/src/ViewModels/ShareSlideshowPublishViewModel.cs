/*
 * Transcodes slideshows to AVC 720P .mp4 files in a fixed temporary folder so they can be shared.
 * Slideshows whose file is already known to the upload or file manager are skipped. The remaining
 * list is passed back to the caller through the ref parameter. The publish operation's property
 * changes are turned into this object's Progress, CurrentIndex, TotalCount and IsSucceeded values.
 * TranscodeFinished is raised when the operation finishes, or at once if nothing needs
 * transcoding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Wpf.Extensions;
using Ellemex.DeviceManagerLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary.Exporter;
using Elnolin.Helper;
using Elnolin.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.ContentSharing;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Helper.BackItUp;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;
using Directory = System.IO.Directory;
using File = System.IO.File;

namespace Elnolin.ViewModels
{
    [Export]
    [Export(typeof (IShareTranscodeInfo))]
    class ShareSlideshowPublishViewModel : PublishViewModel, IShareTranscodeInfo, INotifyPropertyChanged
    {
        private PublishFileOperation publishFileOperation;
        /// <summary>
        /// Set by CancelTranscoder and cleared after the next finish, so that finish is reported as
        /// not succeeded.
        /// </summary>
        private bool isCanceling;

        /// <summary>
        /// Returns true once a transcode has started or nothing was left to do. Returns false if no
        /// view mode can be found or SetItems fails.
        /// </summary>
        internal bool TryShareSlideshow(ref IList<SlideshowViewModel> newItems, string viewMode)
        {
            //创建临时文件夹
            string tempFolderPath = Path.Combine(Path.GetTempPath(), "ellemex.slideshowtmp");
            // If the folder cannot be created, the error is only traced and the method continues.
            try
            {
                if (!Directory.Exists(tempFolderPath))
                {
                    Directory.CreateDirectory(tempFolderPath);
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }

            //检查视频是否存在
            IList<SlideshowViewModel> tempItems = new List<SlideshowViewModel>();
            foreach (SlideshowViewModel item in newItems)
            {
                var logicPath = Path.Combine(tempFolderPath, item.Name + ".mp4");
                // An item is transcoded only if neither manager knows its file. Any leftover file
                // at that path is deleted first, and a failed delete is ignored.
                if (!CallManager.Instance.UploadManager.Exists(logicPath)
                    && !CallManager.Instance.FileManager.Exists(logicPath))
                {
                    if (File.Exists(logicPath))
                    {
                        try
                        {
                            File.Delete(logicPath);
                        }
                        catch (Exception)
                        {
                        }

                    }
                    tempItems.Add(item);
                }
            }
            // The caller's list is replaced with only the slideshows that still need transcoding.
            newItems = tempItems;
            //全部视频已经存在
            if (newItems.Count() == 0)
            {
                if (TranscodeFinished != null)
                {
                    TranscodeFinished(this, EventArgs.Empty);
                }
                return true;
            }

            // The target is built from the first remaining slideshow's name inside the temporary
            // folder.
            string firstFilePath = Path.Combine(tempFolderPath, newItems.First().Name + ".mp4");
            TranscoderParameter parameter = new TranscoderParameter()
            {
                Format = TranscoderTargetFormat.AVC,
                Resolution = TranscoderTargetResolution.Resolution720P,
                Target = new Uri(firstFilePath)
            };
            // This starts as the count of remaining items and is later updated to the count of
            // non-deleted items.
            this.TotalCount = newItems.Count();
            var viewModeFromContent = viewMode ?? GetViewModeFromContent(newItems);
            if (viewModeFromContent == null)
                return false;
            this.PublishContentViewMode = viewModeFromContent;
            if (ItemsSource != null)
                ItemsSource.Clear();
            if (SetItems(newItems))
            {
                publishFileOperation = new PublishFileOperation(this) {TranscoderParameter = parameter};
                if (publishFileOperation != null)
                {
                    publishFileOperation.PropertyChanged += publishFileOperation_PropertyChanged;

                    publishFileOperation.PublishCommand.Execute(null);

                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Updates this object's values from the running operation and reports Progress and
        /// CurrentIndex by name for binding.
        /// </summary>
        void publishFileOperation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TotalProgress")
            {
                this.Progress = publishFileOperation.TotalProgress;
                this.ReportPropertyChanged("Progress");
            }
            else if (e.PropertyName == "IsFinished")
            {
                // A finish that follows CancelTranscoder counts as failed. The flag is then
                // cleared so the next run starts fresh.
                this.IsSucceeded = !this.isCanceling;
                if (TranscodeFinished != null)
                {
                    TranscodeFinished(this, EventArgs.Empty);
                }
                if (this.isCanceling)
                {
                    this.isCanceling = false;
                }
            }
            else if (e.PropertyName == "CurrentTranscodeFileIndex")
            {
                if (publishFileOperation != null)
                {
                    // Slideshows removed with DeleteItem are left out of the total.
                    this.TotalCount = publishFileOperation.SlideshowsItems.Count(item => item.IsDeleted == false);
                }
                this.CurrentIndex = publishFileOperation.CurrentTranscodeFileIndex;
                this.ReportPropertyChanged("CurrentIndex");
            }
        }

        public event EventHandler<EventArgs> TranscodeFinished;

        public bool IsSucceeded
        {
            get;
            set;
        }

        public int Progress { get; set; }

        public int TotalCount { get; set; }

        public int CurrentIndex { get; set; }

        /// <summary>
        /// Does nothing if no operation was ever started.
        /// </summary>
        public void CancelTranscoder()
        {
            if (publishFileOperation != null)
            {
                isCanceling = true;
                publishFileOperation.Cancel();
            }
        }

        /// <summary>
        /// Expects TryShareSlideshow to have created the operation first.
        /// </summary>
        public void DeleteItem(string name)
        {
            publishFileOperation.DeleteItem(name);
        }
    }
}
