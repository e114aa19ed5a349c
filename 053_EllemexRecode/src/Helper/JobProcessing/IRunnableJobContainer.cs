using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using NMDataTypes;
using NMJobManagerLib;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.JobManager;
using Ellemex.Recode.MediaInfo;
using Ellemex.Recode.ViewModels;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Helper.SubOptions;
using System.Windows.Input;

namespace Ellemex.Recode.Helper.JobProcessing
{
    /// <summary>
    /// A runnable job container represents a set of <see cref="SimpleJob"/>s that
    /// run in sequence (main and sub jobs) but are presented 
    /// to the user as a single large item. 
    /// 
    /// An example would be encoding of multiple video files, DVD Disc Data Project creation / Burning, Ripping Tasks.
    /// </summary>
    public interface IRunnableJobContainer : IEmbeddedJobs, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Commands bound by the job list UI, one for each user action.
        /// </summary>
        ICommand StartCommand { get; }

        ICommand StopCommand { get; }

        ICommand RestartCommand { get; }

        ICommand DeleteCommand { get; }

        ICommand PauseCommand { get; }

        ICommand ResumeCommand { get; }

        ICommand PlayCommand { get; }

        ICommand BrowseCommand { get; }

        ICommand EditCommand { get; }

        ICommand MoreCommand { get; }

        /// <summary>
        /// Performs an asynchronous pause of the processing
        /// </summary>
        void Pause();

        /// <summary>
        /// Performs an asynchronous stop of the processing
        /// </summary>
        void Stop(bool askConfirmation = true);

        /// <summary>
        /// Tag, describing the job. E.g. imported data type, source type, format. See more at: <see cref="SourceType"/> <see cref="TargetMediaType"/> <see cref="PttDvdMediaSourceType"/>
        /// </summary>
        String Description { get; set; }

        String ExtraDescription { get; set; }

        RecodeJobState State { get; set; }

        /// <summary>
        /// shows if the JobContainer can paused
        /// </summary>
        Boolean CanPause { get; }

        /// <summary>
        /// Collection, containing a view to source items.
        /// </summary>
        ObservableCollection<JobVMBase> Jobs { get; }

        /// <summary>
        /// A quality setting applied to the whole container.
        /// </summary>
        double GlobalVideoQuality { get; set; }
    }
}
