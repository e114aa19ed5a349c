/*
 * Burns a folder to an optical disc as a DVD video compilation on a worker thread. Start builds
 * the compilation from the source folder, sets the volume label, finds the recorder and measures
 * the size, then starts the thread and returns. The thread polls the drive until a usable disc is
 * inserted, showing the wait and non-empty dialogs on the job item's UI dispatcher. It then
 * applies the license check and write speed, burns each copy while updating TaskProgress, and
 * ejects the tray between copies. Stop aborts the burn and ends the polling, then joins the
 * thread, pumping the UI dispatcher if it is called on the UI thread.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using BurnAPILib;
using Ellemex.License;
using Ellemex.Recode.Dialogs;
using Ellemex.Recode.JobManager;
using Ellemex.Recode.Resources;
using Ellemex.Recode.ViewModels;

namespace Ellemex.Recode.Helper.JobProcessing
{
    /// <summary>
    /// This task implements the burning to dvd functionality using BurnAPI
    /// </summary>
    internal class DVDBurnTask : RecodeTask
    {
        /// <summary>
        /// Set by Burn on the worker thread for each copy. Stop uses it to abort the burn, and
        /// SaveLogFile passes it to the log writer.
        /// </summary>
        private IBurnProgress _burnProgress;
        private readonly DVDVideoCompilation videocompilation = new DVDVideoCompilation();
        private readonly string _sourcePath;
        private readonly RecodeJob _job;
        private readonly JobVMBase _jobItem;
        private WaitForDiscDialog _dlgWaitForTargetDisc;
        /// <summary>
        /// Compilation size as returned by GetSize. GetDiscStatus compares it directly with the
        /// disc's total capacity.
        /// </summary>
        private uint _compilationSize;
        private IOpticalDevice _targetDevice;
        private Thread _newThread;

        /// <summary>
        /// Ends the disc-polling loop in BurnBabyBurn when true. It is set when the wait dialog
        /// returns, by the non-empty dialog branch, and by Stop.
        /// </summary>
        private bool bWaitForDiscFinished;

        #region Constructor

        public DVDBurnTask(JobVMBase stackItem, double progressRange, string sourcePath, int copies, RecodeJob Job) : base(progressRange)
        {
            _sourcePath = sourcePath;
            _job = Job;
            _jobItem = stackItem;
            Description = StringLoader.Load("idsBurningTask");
        }

        #endregion

        /// <summary>
        /// Maps the drive's disc and session status to a BurningDiscState. An empty disc, or an
        /// incomplete disc with an empty session on rewritable or RAM media, counts as blank and is
        /// checked against capacity. Any other disc is reported as eNoDisc if read-only,
        /// eDiscNotEmpty if non-rewritable, and otherwise as a non-empty random-access disc.
        /// </summary>
        private BurningDiscState GetDiscStatus(IOpticalDevice device, uint compilationSize)
        {
            var returnValue = BurningDiscState.eDiscOk;
            BurnAPISessionStatus session;
            BurnAPIDiscStatus status;
            device.GetDiscStatus(out status, out session);

            var actDiscType = device.GetDiscType();
            var discEmpty = false;
            if (status == BurnAPIDiscStatus.BURNAPI_DISC_STATUS_EMPTY)
            {
                discEmpty = true;
            }
            // An incomplete disc with no session data is treated as blank only for the media types
            // listed; other types fall through to the non-empty branch.
            if ((status == BurnAPIDiscStatus.BURNAPI_DISC_STATUS_INCOMPLETE)
                && (session == BurnAPISessionStatus.BURNAPI_SESSION_STATUS_EMPTY))
            {
                switch (actDiscType)
                {
                    case BurnAPIMediaType.BURNAPI_MEDIA_RW:
                    case BurnAPIMediaType.BURNAPI_MEDIA_RAM:
                    case BurnAPIMediaType.BURNAPI_MEDIA_PLUS_RW:
                    case BurnAPIMediaType.BURNAPI_MEDIA_PLUS_RW_DL:
                        discEmpty = true;
                        break;
                }
            }

            if (!discEmpty)
            {
                if (status == BurnAPIDiscStatus.BURNAPI_DISC_STATUS_READ_ONLY)
                {
                    returnValue = BurningDiscState.eNoDisc;
                }
                else
                {
                    returnValue = (status == BurnAPIDiscStatus.BURNAPI_DISC_STATUS_NON_REWRITABLE) ? BurningDiscState.eDiscNotEmpty : BurningDiscState.eDiscOkRandomAccessNonEmpty;
                }
            }
            else
            {
                uint total;
                uint used;
                uint free;
                device.GetDiscCapacity(out total, out used, out free);

                // Fits when the total capacity is at least the compilation size; for example, a
                // total of 2,000,000 against a size of 2,100,000 gives eDiscTooSmall. An
                // appendable session is reported separately, and the polling loop does not accept
                // that state.
                if (total >= compilationSize)
                {
                    returnValue = (session == BurnAPISessionStatus.BURNAPI_SESSION_STATUS_APPENDABLE) ? BurningDiscState.eDiscAppendable : BurningDiscState.eDiscOk;
                }
                else
                {
                    returnValue = BurningDiscState.eDiscTooSmall;
                }
            }
            return returnValue;
        }

        private void InstantiateDiscNotEmptyDialog()
        {
        }

        /// <summary>
        /// Queues the wait dialog on the UI thread without blocking the worker. ShowDialog keeps
        /// that dispatcher operation open until the dialog closes, after which bWaitForDiscFinished
        /// becomes true and the polling loop stops.
        /// </summary>
        private void InstantiateWaitDialog()
        {
            if (_jobItem != null)
            {
                if (_dlgWaitForTargetDisc == null)
                {
                    _jobItem.Dispatcher.BeginInvoke((Action) delegate
                                                             {
                                                                 _dlgWaitForTargetDisc = new WaitForDiscDialog();
                                                                 _dlgWaitForTargetDisc.Recorder = _targetDevice.GetProductName();
                                                                 // The dialog gets the size multiplied by 2048. A
                                                                 // compilation size of 1,000 shows as 2,048,000.
                                                                 _dlgWaitForTargetDisc.CompilationSize = _compilationSize * 2048L;
                                                                 _dlgWaitForTargetDisc.RequiredDisc = "DVD R/RW; DVD DL; DVD-RAM";
                                                                 _dlgWaitForTargetDisc.Owner = Application.Current.MainWindow;
                                                                 _dlgWaitForTargetDisc.ShowDialog();
                                                                 bWaitForDiscFinished = true;
                                                             });
                }
            }
        }

        /// <summary>
        /// Closes the dialog synchronously on its own dispatcher. This also runs inside the
        /// UI-thread delegate in BurnBabyBurn, where Dispatcher.Invoke executes directly on the
        /// owning thread.
        /// </summary>
        private void CloseWaitForDiscDialog()
        {
            if (_dlgWaitForTargetDisc != null)
            {
                _dlgWaitForTargetDisc.Dispatcher.Invoke((Action) delegate { _dlgWaitForTargetDisc.Close(); });
            }
            // Clearing the field lets the next InstantiateWaitDialog call create a fresh dialog,
            // for example when the next copy needs another disc.
            _dlgWaitForTargetDisc = null;
        }

        /// <summary>
        /// Does the preparation synchronously and leaves the polling and burning to a separate
        /// thread. TaskState is changed here only when the recorder cannot be created.
        /// </summary>
        public override void Start()
        {
            var dataImport = new NodeFactoryClass().CreateTreeFromPath(_sourcePath);
            // Waits with the largest timeout, so the compilation's root node is not read until the
            // tree has been built.
            dataImport.WaitForThreadEnd(uint.MaxValue);
 
            videocompilation.RootNode = dataImport.RootNode;
            var discName = _job.DiscName;
            if (string.IsNullOrEmpty(discName))
            {
                discName = Locator.Options.DiscOptions.DefaultDiscLabel;
            }
            // Without 16-bit Unicode labels, the label is converted by
            // BurnHelper.IsoFromJolietName before it is used as the volume name.
            if (Locator.Options.DiscOptions.Allow16BitUnicodeForDiscLabel)
            {
                videocompilation.FSSettings.VolumeName = discName;
            }
            else
            {
                videocompilation.FSSettings.VolumeName = BurnHelper.IsoFromJolietName(discName);
            }

            var recorderId = _job.RecoderID;
            // Strips every trailing backslash before the recorder is looked up, so "E:\\" becomes
            // "E:". An empty ID stays empty.
            while ((recorderId.Length > 0) && (recorderId[recorderId.Length - 1] == '\\'))
            {
                recorderId = recorderId.Substring(0, recorderId.Length - 1);
            }
            var devices = new OpticalDeviceEnumeratorClass();
            _targetDevice = devices.CreateOpticalDrive(recorderId);
            if (_targetDevice == null)
            {
                ErrorMessage = "Recorder Not Found";
                TaskState = TaskState.Failed;
                return;
            }
            // Read before the thread starts, because both GetDiscStatus and the wait dialog use
            // this value.
            _compilationSize = videocompilation.GetSize();

            _newThread = new Thread(BurnBabyBurn);
            _newThread.Start();
        }

        /// <summary>
        /// Runs on the worker thread. Each pass of the outer loop burns one copy: it waits for a
        /// usable disc, checks the license, sets the speed, burns and evaluates the result. It
        /// returns or breaks on the first failure, abort or final success.
        /// </summary>
        private void BurnBabyBurn()
        {
            // prepare recorder for burning
            var copies = _job.Copies;
            // With zero or negative copies, the task is marked Failed and the while loop below
            // never runs.
            if (copies < 1)
            {
                ErrorMessage = StringLoader.Load("idsNumCopiesNull");
                TaskState = TaskState.Failed;
            }

            while (copies > 0)
            {
                // prevTargetState starts as eDiscOk, so the first unusable state always ejects the
                // tray. Later polls eject only when the state changes.
                var targetState = BurningDiscState.eDiscOk;
                var prevTargetState = BurningDiscState.eDiscOk;

                bWaitForDiscFinished = false;
                do
                {
                    // BurnBabyBurn() is called from the thread, so watch out!
                    targetState = GetDiscStatus(_targetDevice, _compilationSize);

                    switch (targetState)
                    {
                        case BurningDiscState.eDiscOk:
                        case BurningDiscState.eDiscOkRandomAccessNonEmpty:
                            break;

                        default:
                            // Ejecting only on a state change keeps the tray from cycling on every
                            // 2-second poll while the same unusable disc stays in the drive.
                            if (targetState != prevTargetState)
                            {
                                _targetDevice.TrayMove(true);
                            }
                            InstantiateWaitDialog();
                            Thread.Sleep(2000);
                            break;
                    }

                    // A rewritable disc that already holds data needs the user's consent. The
                    // dialog is shown synchronously on the UI thread, so its Result can be read
                    // right after Invoke returns.
                    if (targetState == BurningDiscState.eDiscOkRandomAccessNonEmpty)
                    {
                        DiscNotEmptyDlg dlgNonEmpty = null;
                        _jobItem.Dispatcher.Invoke((Action) delegate
                                                                 {
                                                                     CloseWaitForDiscDialog();
                                                                     dlgNonEmpty = new DiscNotEmptyDlg(_job);
                                                                     dlgNonEmpty.Owner = Application.Current.MainWindow;
                                                                     dlgNonEmpty.ShowDialog();
                                                                 });

                        // OK accepts the disc for overwriting and leaves the loop. Cancel ejects
                        // the tray and keeps polling for another disc. Any other result leaves the
                        // loop in eDiscNotEmpty, which aborts the task below.
                        if (dlgNonEmpty.Result != InteractionResult.OK)
                        {
                            targetState = BurningDiscState.eDiscNotEmpty;
                            // Abort is set to true if the user cancelled operations
                            if (dlgNonEmpty.Result == InteractionResult.cancel)
                            {
                                _targetDevice.TrayMove(true);
                                bWaitForDiscFinished = false;
                            }
                            else
                            {
                                bWaitForDiscFinished = true;
                            }
                        }
                        else
                        {
                            targetState = BurningDiscState.eDiscOk;
                            bWaitForDiscFinished = true;
                        }
                    }

                    prevTargetState = targetState;
                } while ((targetState != BurningDiscState.eDiscOk) && (!bWaitForDiscFinished));

                CloseWaitForDiscDialog();

                // Reached when the loop ended through bWaitForDiscFinished without an accepted
                // disc, for example when the wait dialog was closed or Stop was called. The abort
                // state is set on the UI thread, and the copy loop is left.
                if (targetState != BurningDiscState.eDiscOk)
                {
                    _jobItem.Dispatcher.Invoke((Action) delegate
                                                             {
                                                                 ErrorMessage = StringLoader.Load("idsWaitingForTargetAborted");
                                                                 TaskState = TaskState.Aborted;
                                                             });
                    break;
                }

                // The license limitation is checked before every copy. A refusal fails the task
                // and ends the thread without burning.
                if (LicenseHelper.ActivateLicenseLimitation(LicenseLimitationId.DVDVideoBurning) == false)
                {
                    ErrorMessage = StringLoader.Load("idsBurningToDiscFailed");
                    TaskState = TaskState.Failed;
                    return;
                }

                // check for speed requirements
                var speeds = _targetDevice.GetCurrentWriteSpeeds();
                // A speed is chosen only when the drive reports more than one. After the ascending
                // sort, Fastest takes the last entry and Slow the first, while Medium passes the
                // fixed value 11080.
                if (speeds.Length > 1)
                {
                    Array.Sort(speeds);
                    switch (_job.RecorderSpeed)
                    {
                        case BurnSpeed.Fastest:
                            _targetDevice.SetWriteSpeed(speeds[speeds.Length - 1]);
                            break;
                        case BurnSpeed.Medium:
                            _targetDevice.SetWriteSpeed(11080);
                            break;
                        case BurnSpeed.Slow:
                            _targetDevice.SetWriteSpeed(speeds[0]);
                            break;
                    }
                }


                // agreed upon values
                _burnProgress = videocompilation.Burn(_targetDevice, true, false);
                TaskState = TaskState.Running;

                BurnAPILib_BurnPhase currentPhase;
                BurnAPILib_BurnError currentError;
                do
                {
                    var cmdProgress = _burnProgress.GetCurrentBurnPhase(out currentPhase);

                    if (currentPhase == BurnAPILib_BurnPhase.BURNAPILIB_PHASE_BURNING)
                    {
                        // Overall progress is the number of finished copies plus the current
                        // copy's progress, divided by Copies. It is updated only during the
                        // burning phase, once per second of polling.
                        TaskProgress = (cmdProgress + _job.Copies - copies)/_job.Copies;
                    }
                }
                while (_burnProgress.WaitForThreadEnd(1000) == false);

                // Marks the current copy as complete. With Copies 3 on the first copy (copies 3),
                // this gives (1 + 3 - 3) / 3 = 0.333.
                TaskProgress = (1.0 + _job.Copies - copies)/_job.Copies;
                currentError = _burnProgress.GetFinalError();
                if (currentError == BurnAPILib_BurnError.BURNAPILIB_NOERROR)
                {
                    // On success, a remaining copy ejects the disc and waits 4 seconds before the
                    // outer loop polls the drive again. The last copy marks the task Done and
                    // applies the eject and log options.
                    copies--;
                    if (copies >= 1)
                    {
                        _targetDevice.TrayMove(true);
                        // wait for new disc
                        Thread.Sleep(4000);
                    }
                    else
                    {
                        // apply burn postprocessing settings
                        TaskState = TaskState.Done;
                        if (Locator.Options.DiscOptions.EjectDiscAfterBurning)
                        {
                            _targetDevice.TrayMove(true);
                        }

                        if (Locator.Options.DiscOptions.OfferToSaveLogFileAfterBurning)
                        {
                            SaveLogFile();
                        }
                        return;
                    }
                }
                else
                {
                    // burn error handling and apply postprocessing settings
                    if (currentError == BurnAPILib_BurnError.BURNAPILIB_USER_ABORT)
                    {
                        ErrorMessage = StringLoader.Load("idsUserAbort");
                        TaskState = TaskState.Aborted;
                    }
                    else
                    {
                        ErrorMessage = StringLoader.Load("idsBurningToDiscFailed");
                        TaskState = TaskState.Failed;
                    }
                    // A failed or aborted burn applies the same eject and log options as a
                    // successful final copy, then ends the thread.
                    if (Locator.Options.DiscOptions.EjectDiscAfterBurning)
                    {
                        _targetDevice.TrayMove(true);
                    }

                    if (Locator.Options.DiscOptions.OfferToSaveLogFileAfterBurning)
                    {
                        SaveLogFile();
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread and blocks the worker until the burn log for the current progress
        /// object and job title has been handled.
        /// </summary>
        private void SaveLogFile()
        {
            _jobItem.Dispatcher.Invoke((Action)(() => BurnHelper.SaveBurnLog(_burnProgress, _job.Title)));
        }

        /// <summary>
        /// Can be called before Start or after a failure: a null _burnProgress or _newThread is
        /// skipped, and only the flags are reset.
        /// </summary>
        public override void Stop()
        {
            if (_burnProgress != null)
            {
                _burnProgress.Abort();
            }
            // Ends the wait-for-disc polling loop as well.
            bWaitForDiscFinished = true;
            if (_newThread != null)
            {
                // On the UI thread, a plain Join could deadlock, because the burn thread waits in
                // Dispatcher.Invoke for this same thread.
                if (_jobItem != null && _jobItem.Dispatcher.CheckAccess())
                {
                    // The burn thread may be waiting on the UI thread, so keep processing
                    // dispatcher work while waiting for it to end.
                    while (!_newThread.Join(50))
                    {
                        // The background-priority item ends the nested frame only after pending
                        // higher-priority UI work has run. Each 50 ms Join attempt is therefore
                        // followed by one round of dispatcher processing.
                        var frame = new DispatcherFrame();
                        _jobItem.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action) (() => frame.Continue = false));
                        Dispatcher.PushFrame(frame);
                    }
                }
                else
                {
                    _newThread.Join();
                }
            }
            // Cleared after the thread has ended, so a later Stop call does not abort the same
            // burn again.
            _burnProgress = null;
        }
    }
}
