/*
 * View model for one USB port and its drive: it shows capacity, file system, status, speeds and
 * progress while one job runs. Start turns the shared ConfigViewModel into option objects for
 * FormatWorker, awaits the worker, and reports Finished or Failed to the config's batch reporter.
 * Progress arrives through a BlockingProgress built inside Start, so UpdateUIFormatProgress runs
 * on Start's calling context while the worker waits. Cancellation flows through IsCanceled into
 * the worker, and the command predicates are re-queried when Status or WorkerStatus change.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using NorveBex.Model;
using NorveBex.Util;
using NorveBex.Worker;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;

namespace NorveBex.ViewModel
{
    internal class PortViewModel : ViewModelBase
    {
        #region data member

        private bool _ejected;

        private double _progresses;

        private FormatStatus _status;

        private string _diskName;

        /// <summary>
        /// Labels are looked up when the instance is created, so the language resources must
        /// already be merged by then.
        /// </summary>
        private Dictionary<FormatStatus, string> _observableEnums = new Dictionary<FormatStatus, string>()
        {
            { FormatStatus.StandBy, MUIUtil.LoadString("IDS_STANDBY") },
            { FormatStatus.InProgress, MUIUtil.LoadString("IDS_IN_PROGRESS") },
            { FormatStatus.Finished, MUIUtil.LoadString("IDS_FINISHED") },
            { FormatStatus.Failed, MUIUtil.LoadString("IDS_FAILED") },
        };

        private bool _hashCheckPassed;

        private bool isIndeterminate;

        private bool isCanceled;

        private FormatWorker worker;

        private string _fileSystem = MUIUtil.LoadString("IDS_UNKNOWN_FILESYSTEM");

        private ToolTipViewModel _toolTipContext;

        private string _workerStatus;

        public string DiskName
        {
            get => _diskName;
            set => Set(ref _diskName, value);
        }

        public bool Ejected { 
            get => _ejected;
            set => Set(ref _ejected, value);
        }

        /// <summary>
        /// Computed from Status, so the Status setter raises its change notice by hand.
        /// </summary>
        public string StatusString => _observableEnums[_status];

        public string PortNumber { get; private set; }

        public string FileSystem
        {
            get => _fileSystem;
            set => Set(ref _fileSystem, value);
        }

        public StorageCapacityViewModel TotalSpace { get; } = new StorageCapacityViewModel("F4");

        public StorageCapacityViewModel UsedSpace { get; } = new StorageCapacityViewModel("F4");

        public StorageCapacityViewModel WriteSpeed { get; } = new StorageCapacityViewModel("F4");

        public StorageCapacityViewModel ReadSpeed { get; } = new StorageCapacityViewModel("F4");

        public DriveInfo DriveInfo { get; }

        public FormatStatus Status
        {
            get => _status;
            set
            {
                // Both command predicates read Status, so they are re-queried on every change.
                Set(ref _status, value);
                RaisePropertyChanged(nameof(StatusString));
                (OpenExplorerCommand as RelayCommand).RaiseCanExecuteChanged();
                (CancelCommand as RelayCommand).RaiseCanExecuteChanged();
            }
        }

        public bool IsIndeterminate
        {
            get => isIndeterminate;
            set => Set(ref isIndeterminate, value);
        }

        /// <summary>
        /// Not set through Set(), so Start raises its change notice itself.
        /// </summary>
        public bool ShowVerifyResult { get; private set; }

        public double Progresses
        {
            get => _progresses;
            set => Set(ref _progresses, value);
        }

        public bool HashCheckPassed
        {
            get => _hashCheckPassed;
            private set => Set(ref _hashCheckPassed, value);
        }

        public bool IsCanceled
        {
            get => isCanceled;
            set
            {
                // Acts only on a real change. The value is copied into a running worker, and
                // turning it on also sets Aborted, which turning it off leaves alone.
                if (isCanceled != value)
                {
                    isCanceled = value;
                    if (worker != null)
                    {
                        worker.IsCanceled = value;
                    }

                    if (value)
                    {
                        Aborted = value;
                    }
                }
            }
        }

        public bool Aborted { get; set; }

        public ToolTipViewModel ToolTipContext
        {
            get => _toolTipContext;
            set => Set(ref _toolTipContext, value);
        }
        #endregion

        public PortViewModel(string portNumber, DriveInfo driveInfo, string diskName)
        {
            DiskName = diskName;
            PortNumber = portNumber;
            DriveInfo = driveInfo;
            // Opens the drive's root path through the shell and swallows failures; offered only
            // when the port is idle or finished and not ejected.
            OpenExplorerCommand = new RelayCommand(() =>
            {
                try
                {
                    Process.Start(DriveInfo.Name);
                }
                catch { }
            }, () => 
                (Status == FormatStatus.Finished ||
                Status == FormatStatus.StandBy) && !Ejected
            , true);
            // Offered only while a job runs outside the format phase, before any cancel and before
            // eject; WorkerStatus is matched against the localized format label.
            CancelCommand = new RelayCommand(() =>
            {
                IsCanceled = true;
            }, () =>
                Status == FormatStatus.InProgress &&
                WorkerStatus != MUIUtil.LoadString("IDS_FORMAT") &&
                !IsCanceled && !Ejected
            , true);
            // Fills in capacity and file system now if the drive is ready; otherwise the
            // unknown-file-system label and zero sizes remain.
            UpdateFileSystemProperty();
        }

        #region property

        private void UpdateFileSystemProperty()
        {
            if (DriveInfo.IsReady)
            {
                TotalSpace.SizeInBytes = DriveInfo.TotalSize;
                // Used space is total minus free, e.g. 16 GB total and 10 GB free shows 6 GB.
                UsedSpace.SizeInBytes = DriveInfo.TotalSize - DriveInfo.TotalFreeSpace;
                FileSystem = DriveInfo.DriveFormat;
            }
        }

        public string WorkerStatus
        {
            get => _workerStatus;
            set
            {
                // CancelCommand's predicate reads WorkerStatus, so it is re-queried on each
                // change.
                Set(ref _workerStatus, value);
                (CancelCommand as RelayCommand).RaiseCanExecuteChanged();
            }
        }
        #endregion

        public async Task Start(ConfigViewModel config, OperationEstimateViewModel estimator, IProgress<StatReport> statReporter)
        {
            try
            {
                // A cancel requested before Start begins counts as an abort for this run.
                Aborted = isCanceled;
                var secureDeleteOption = new SecureDeleteOption(
                    DriveInfo, config.SecureDeleteAlgorithm, config.SecureDelete, TotalSpace.SizeInBytes
                );
                // Formatting is forced off whenever config.IsSelectUrlOrImage is set, whatever
                // FormatDevice says.
                var formatOption = new FormatOption(
                    config.VolumeLable, DriveInfo,
                    !config.IsSelectUrlOrImage && config.FormatDevice,
                    config.FullFormat, config.TargetFileSystem.Value
                );
                var copyOption = new CopyOption(
                    config.RootDir, DriveInfo.Name, config.CopyFiles,
                    config.TotalSize, estimator.CopyEstimate.SpeedBucket
                );
                // Verification needs copying, a folder source and Verify all turned on.
                var verify = config.CopyFiles && config.IsSelectFolder && config.Verify;
                var ejectOption = new EjectOption(config.AutomaticallyEject, DriveInfo);
                // A hash is passed only for a folder source; otherwise null.
                var verifyOption = new VerifyOption(
                    config.IsSelectFolder ? config.Hash : null, config.RootDir,
                    DriveInfo.Name, verify, config.TotalSize,
                    estimator.VerifyEstimate.SpeedBucket
                );
                // BlockingProgress is built here so it captures the context current inside Start;
                // each worker report then blocks until UpdateUIFormatProgress has run.
                var usbOption = new USBOption(
                    secureDeleteOption, formatOption,
                    copyOption, verifyOption,
                    // do not use IProgress here.
                    new BlockingProgress<FormatProgress>(progress => UpdateUIFormatProgress(progress, config, ejectOption)),
                    ejectOption, statReporter
                );
                // Checked after the options are built but before any worker exists; returning here
                // skips the batch report, and finally still resets the UI.
                if (IsCanceled) // abort without any further operation
                {
                    return;
                }

                // Kept in a field so that a later IsCanceled change reaches this worker.
                worker = new FormatWorker(usbOption);
                await worker.ExecuteAsync();
                config.BatchReporter.Report(FormatStatus.Finished);
            }
            catch(Exception)
            {
                // The batch reporter learns of the failure before the exception is rethrown.
                config.BatchReporter.Report(FormatStatus.Failed);
                throw;
            }
            finally
            {
                ShowVerifyResult = config.CopyFiles && config.IsSelectFolder && config.Verify;
                RaisePropertyChanged(nameof(ShowVerifyResult));
                // A cancelled run, including the early return, clears the status text, progress
                // and indeterminate bar so the port looks idle again.
                if (IsCanceled)
                {
                    WorkerStatus = string.Empty;
                    Status = FormatStatus.StandBy;
                    IsIndeterminate = false;
                    Progresses = 0;
                }
                // Cleared last so the next Start begins uncancelled; because the flag changes, the
                // worker also receives false.
                IsCanceled = false;
            }
        }

        /// <summary>This handler invocated on UI thread will cause performance issue if InternalProgress is unlimited</summary>
        void UpdateUIFormatProgress(FormatProgress progress, ConfigViewModel config, EjectOption ejectOption)
        {
            // Speeds and progress change only when the report carries them; otherwise the last
            // shown value stays.
            if (progress.WriteSpeed is { } writeSpeed)
            {
                WriteSpeed.SizeInBytes = (long)writeSpeed;
            }

            if (progress.ReadSpeed is { } readSpeed)
            {
                ReadSpeed.SizeInBytes = (long)readSpeed;
            }
            
            Progresses = progress.Progress is { } percentage ? percentage : Progresses;

            // Any report that is not in a quick-format phase turns the indeterminate bar back off.
            if (progress.WorkPhase == WorkerPhase.Format && config.QuickFormat)
            {
                // format through win32 API has no progress reporter
                IsIndeterminate = true;
            }
            else
            {
                IsIndeterminate = false;
            }

            switch (progress.WorkPhase)
            {
                case WorkerPhase.Started:
                    Status = FormatStatus.InProgress;
                    break;
                case WorkerPhase.SecureDelete:
                    WorkerStatus = MUIUtil.LoadString("IDS_SECURE_DELETE");
                    break;
                case WorkerPhase.Format:
                    WorkerStatus = MUIUtil.LoadString("IDS_FORMAT");
                    break;
                case WorkerPhase.Copy:
                    // Moving into Copy straight from Format re-reads the drive's file system,
                    // which the format has just changed.
                    if (WorkerStatus == MUIUtil.LoadString("IDS_FORMAT")
                        && DriveInfo.IsReady)
                    {
                        FileSystem = DriveInfo.DriveFormat;
                    }
                    WorkerStatus = MUIUtil.LoadString("IDS_COPY");
                    break;
                case WorkerPhase.Verify:
                    WorkerStatus = MUIUtil.LoadString("IDS_VERIFY");
                    // Write speed is zeroed while verifying, and a missing result counts as
                    // passed.
                    WriteSpeed.SizeInBytes = 0;
                    HashCheckPassed = progress.VerifyResult ?? true;
                    if (progress.CheckSum != null)
                    {
                        // Only the first checksum builds the tooltip; later ones are ignored.
                        ToolTipContext = ToolTipContext ?? new ToolTipViewModel(progress.CheckSum);
                    }
                    break;
                case WorkerPhase.Eject:
                    // Sizes are refreshed here while the drive is still present, since Finished
                    // skips the refresh when ejecting.
                    UpdateFileSystemProperty();
                    WorkerStatus = MUIUtil.LoadString("IDS_SAFE_TO_REMOVE");
                    Ejected = true;
                    break;
                case WorkerPhase.Failed:
                    // Zeroes both live speeds so a failed port shows no stale rate.
                    Status = FormatStatus.Failed;
                    WriteSpeed.SizeInBytes = 0;
                    ReadSpeed.SizeInBytes = 0;
                    break;
                case WorkerPhase.Finished:
                    if (!ejectOption.Eject) // do not refresh used space after eject operation
                    {
                        UpdateFileSystemProperty();
                    }
                    Status = FormatStatus.Finished;
                    // The final display switches to average speeds, or 0 when the report lacks
                    // them.
                    ReadSpeed.SizeInBytes = progress.AverageReadSpeed is { } onSpeed ? (long)onSpeed : 0;
                    WriteSpeed.SizeInBytes = progress.AverageWriteSpeed is { } woSpeed ? (long)woSpeed : 0;
                    break;
            }
        }

        #region Commands

        public ICommand OpenExplorerCommand { get; }

        public ICommand CancelCommand { get; }
        #endregion
    }
}
