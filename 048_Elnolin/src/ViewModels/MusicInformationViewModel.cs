using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Ellemex.Library;
using Elnolin.Dialogs;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The state of a song-information lookup, shared by the lookup's dialog and its activity-panel entry
    /// (GetSongInformationProgressInfoViewModel): whether it runs, its progress and remaining time, cancel and
    /// restore (bring its dialog back). No line of the hub starts a lookup yet, so it reports idle until one sets
    /// IsRetriving.
    /// </summary>
    [Export]
    public class MusicInformationViewModel : ViewModelBase
    {
        private bool isRetriving;
        private double totalProgress;
        private TimeSpan totalRemainTime;

        public bool IsRetriving
        {
            get { return this.isRetriving; }
            set
            {
                if (this.isRetriving != value)
                {
                    this.isRetriving = value;
                    this.ReportPropertyChanged("IsRetriving");
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>The hub is closing: a cancel then ends the lookup without asking.</summary>
        public bool IsAppExit { get; set; }

        /// <summary>The dialog's close button was clicked: closing the dialog cancels the lookup.</summary>
        public bool IsCloseButtonClicked { get; set; }

        public double TotalProgress
        {
            get { return this.totalProgress; }
            set
            {
                this.totalProgress = value;
                this.ReportPropertyChanged("TotalProgress");
            }
        }

        public TimeSpan TotalRemainTime
        {
            get { return this.totalRemainTime; }
            set
            {
                this.totalRemainTime = value;
                this.ReportPropertyChanged("TotalRemainTime");
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a => this.IsRetriving,
                    ExecuteCallback = a =>
                    {
                        this.IsRetriving = false;
                        this.TotalProgress = 0;
                        this.TotalRemainTime = TimeSpan.Zero;
                    },
                };
            }
        }

        public ICommand RestoreCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a => this.IsRetriving,
                    ExecuteCallback = a => new GetSongInformationDialog() { Owner = Application.Current.MainWindow }.Show(),
                };
            }
        }
    }
}
