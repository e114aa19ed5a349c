using System;
using System.Collections.Generic;
using Ellemex.Recode.Helper.SubOptions;
using Ellemex.Recode.ViewModels;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Hands out the one instance of each main view model, the options and the log. View models are
    /// made when first asked for; GetViewModel finds the one that shows a view mode.
    /// </summary>
    public sealed class Locator
    {
        private static readonly Locator _instance = new Locator();
        private static RecodeOptions _options;

        private MasterVM _masterVM;
        private HomeVM _homeVM;
        private TranscodeVideoJobListVM _transcodeVideoJobListVM;
        private TranscodeAudioJobListVM _transcodeAudioJobListVM;
        private RipDvdJobListVM _ripDvdJobListVM;
        private RipBDJobListVM _ripBDJobListVM;
        private VideoPlaybackVM _videoPlaybackVM;
        private BDPlaybackVM _bdPlaybackVM;

        private Locator()
        {
            SimpleLogger = new SimpleLogger();
            IsOSVistaOrHigher = Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6;
        }

        public static Locator Instance
        {
            get { return _instance; }
        }

        public static RecodeOptions Options
        {
            get { return _options ?? (_options = new RecodeOptions()); }
        }

        public SimpleLogger SimpleLogger { get; private set; }

        /// <summary>
        /// The device and profile named on the command line, to select when the first job list shows.
        /// </summary>
        public string StartUpTargetDevice { get; set; }

        public string StartUpTargetProfile { get; set; }

        /// <summary>
        /// Set when the program runs under test automation: it then closes without asking.
        /// </summary>
        public bool IsAutomatedRun { get; set; }

        public bool IsOSVistaOrHigher { get; private set; }

        public MasterVM MasterVM
        {
            get { return _masterVM ?? (_masterVM = new MasterVM()); }
        }

        public HomeVM HomeVM
        {
            get { return _homeVM ?? (_homeVM = new HomeVM()); }
        }

        public TranscodeVideoJobListVM TranscodeVideoJobListVM
        {
            get { return _transcodeVideoJobListVM ?? (_transcodeVideoJobListVM = new TranscodeVideoJobListVM()); }
        }

        public TranscodeAudioJobListVM TranscodeAudioJobListVM
        {
            get { return _transcodeAudioJobListVM ?? (_transcodeAudioJobListVM = new TranscodeAudioJobListVM()); }
        }

        public RipDvdJobListVM RipDvdJobListVM
        {
            get { return _ripDvdJobListVM ?? (_ripDvdJobListVM = new RipDvdJobListVM()); }
        }

        public RipBDJobListVM RipBDJobListVM
        {
            get { return _ripBDJobListVM ?? (_ripBDJobListVM = new RipBDJobListVM()); }
        }

        public VideoPlaybackVM VideoPlaybackVM
        {
            get { return _videoPlaybackVM ?? (_videoPlaybackVM = new VideoPlaybackVM()); }
        }

        public BDPlaybackVM BDPlaybackVM
        {
            get { return _bdPlaybackVM ?? (_bdPlaybackVM = new BDPlaybackVM()); }
        }

        /// <summary>
        /// The view model that shows the given view mode (a MainViewMode constant); null for an
        /// unknown mode.
        /// </summary>
        public MainVMBase GetViewModel(string viewMode)
        {
            switch (viewMode)
            {
                case MainViewMode.Home:
                    return HomeVM;
                case MainViewMode.VideoTranscodingJobs:
                    return TranscodeVideoJobListVM;
                case MainViewMode.AudioTranscodingJobs:
                    return TranscodeAudioJobListVM;
                case MainViewMode.DiscRippingJobs:
                    return RipDvdJobListVM;
                case MainViewMode.BDDiscRippingJobs:
                    return RipBDJobListVM;
                case MainViewMode.VideoPlayback:
                    return VideoPlaybackVM;
                case MainViewMode.DiscPlayback:
                case MainViewMode.BDPlayback:
                    return BDPlaybackVM;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Rebuilds the device lists of the job lists made so far (e.g. after the devices changed).
        /// </summary>
        public void RefreshJobListViewModels()
        {
            foreach (JobListVMBase jobList in new JobListVMBase[] { _transcodeVideoJobListVM, _transcodeAudioJobListVM, _ripDvdJobListVM, _ripBDJobListVM })
            {
                if (jobList != null)
                    jobList.RefreshJobViewModel();
            }
        }
    }
}
