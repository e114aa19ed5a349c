using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Ellemex.Framework.Burn.ViewModel;
using Ellemex.Library;
using Elnolin.Plugins.DataBurning.Resources;
using Elnolin.Sdk.Burning.BurnApi;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Plugins.DataBurning.ViewModels
{
    /// <summary>
    /// Burning the data compilation to one recorder: the recorder's burn context (progress, phase),
    /// the burn and cancel commands, the disc's free space against the compilation's size, and the
    /// result of the last burn. While the recorder has no disc it can write (none, another type, too
    /// small), the user is asked to insert one; a successful burn leaves the compilation saved (the
    /// view is no longer dirty).
    /// </summary>
    public class DataBurningOperation : ViewModelBase, IDisposable
    {
        private const string SkipWarningOnCancel = "SkipWarningOnCancel";

        private readonly DataBurningViewModel owner;

        private readonly BurnContext burnContext;

        private string resultText = string.Empty;

        public DataBurningOperation(DataBurningViewModel owner, OpticalDevice device, ICollectionView compilationTypes)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            this.owner = owner;
            this.Device = device;
            this.CompilationTypes = compilationTypes;
            this.burnContext = new BurnContext(BurnApi.Model) { TargetDevice = device };
            this.burnContext.UserInteractionEvent += this.burnContext_UserInteractionEvent;
            this.burnContext.ActionFinished += this.burnContext_ActionFinished;
        }

        public OpticalDevice Device { get; private set; }

        public ICollectionView CompilationTypes { get; private set; }

        public BurnContext BurnContext { get { return this.burnContext; } }

        /// <summary>
        /// True while a burn runs on this recorder.
        /// </summary>
        public bool IsActive { get { return this.burnContext.ActionIsRunning; } }

        /// <summary>
        /// The size of the compilation in bytes.
        /// </summary>
        public long ProjectSize { get { return this.owner.DataCompilationViewModel.DataCompilation.Size; } }

        /// <summary>
        /// The free space of the disc in the recorder in bytes; 0 without a disc.
        /// </summary>
        public long FreeDiscSpace
        {
            get
            {
                var disc = this.Device.CurrentDiscInDrive;
                return disc == null || disc.Capacity == null ? 0 : disc.Capacity.freeCapacity.Bytes;
            }
        }

        /// <summary>
        /// The result of the last burn; empty before the first.
        /// </summary>
        public string ResultText
        {
            get { return this.resultText; }
            private set
            {
                this.resultText = value;
                this.ReportPropertyChanged("ResultText");
            }
        }

        public ICommand BurnCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = e => !this.IsActive && !this.owner.DataCompilationViewModel.IsEmpty() && !this.owner.DataCompilationViewModel.DataCompilation.IsPopulating,
                    ExecuteCallback = e =>
                    {
                        this.ResultText = string.Empty;
                        this.burnContext.Compilation = this.owner.DataCompilationViewModel.DataCompilation;
                        this.burnContext.Actions.Burn.Execute();
                        this.ReportPropertyChanged("IsActive");
                    }
                };
            }
        }

        /// <summary>
        /// Aborts the running burn once the user confirms; the argument "SkipWarningOnCancel" aborts
        /// without asking (the user has confirmed already).
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = e => this.IsActive && this.burnContext.IsAbortable,
                    ExecuteCallback = e =>
                    {
                        if (!SkipWarningOnCancel.Equals(e) &&
                            UXMessageBox.Show(Strings.IDS_DATABURNINGPLUGIN_ABORT_WARNING, Strings.IDS_DATABURNINGPLUGIN_CANCEL_BURN_CAPTION, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        {
                            return;
                        }

                        if (this.burnContext.CurrentAction != null && this.IsActive)
                        {
                            this.burnContext.CurrentAction.Abort();
                        }
                    }
                };
            }
        }

        /// <summary>
        /// The disc in the recorder may have changed.
        /// </summary>
        public void UpdateDriveInfo()
        {
            this.ReportPropertyChanged("FreeDiscSpace");
        }

        /// <summary>
        /// The compilation's content has changed.
        /// </summary>
        public void InvalidateProjectSize()
        {
            this.ReportPropertyChanged("ProjectSize");
        }

        public void Dispose()
        {
            this.burnContext.UserInteractionEvent -= this.burnContext_UserInteractionEvent;
            this.burnContext.ActionFinished -= this.burnContext_ActionFinished;
            if (this.IsActive && this.burnContext.CurrentAction != null)
            {
                this.burnContext.CurrentAction.Abort();
            }

            this.burnContext.Compilation = null;
            this.burnContext.Dispose();
        }

        private void burnContext_UserInteractionEvent(object sender, BurnContext.UserInteractionEventArgs e)
        {
            if (e.InteractionInput != UserInteractionInputType.InsertMedia)
            {
                return;
            }

            var info = e.Data as BurnContext.WaitForMediaInfo;
            var message = info != null && info.ReasonForWait == BurnError.WrongMediaType
                ? Strings.IDS_DATABURNINGPLUGIN_ERROR_DISC_FORMAT_IS_INCOMPATIBLE
                : Strings.IDS_DATABURNINGPLUGIN_DISC_NOT_WRITABLE;
            e.InteractionReturn = UXMessageBox.Show(message, Strings.IDS_DATABURNINGPLUGIN_TITLE, MessageBoxButton.OKCancel) == MessageBoxResult.OK
                ? UserInteractionReturnType.Retry
                : UserInteractionReturnType.Cancel;
            this.UpdateDriveInfo();
        }

        private void burnContext_ActionFinished(object sender, BurnContext.ActionFinishedArgs args)
        {
            switch (args.FinalResult)
            {
                case BurnError.NoError:
                    this.ResultText = Strings.IDS_DATABURNINGPLUGIN_BURN_SUCCESSFUL;
                    this.owner.IsDirty = false;
                    break;
                case BurnError.Aborted:
                    this.ResultText = Strings.IDS_DATABURNINGPLUGIN_BURN_USER_ABORT;
                    break;
                default:
                    this.ResultText = Strings.IDS_DATABURNINGPLUGIN_BURN_NOT_SUCCESSFUL;
                    break;
            }

            this.ReportPropertyChanged("IsActive", "FreeDiscSpace");
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
