/*
 * Keeps one shared view model of the face scan's state and raises PropertyChanged so that bound
 * views refresh. Callers switch the running flag with StartStop and push the counts and remaining
 * time with UpdateProgress. Both methods set the properties first and only then raise the notices
 * through Report, so handlers read the new values.
 */
using System;
using System.ComponentModel;
using Elnolin.Plugin.FaceScannerLib;

namespace Elnolin.Plugins.FaceRecognition.Helpers
{
    /// <summary>
    /// The progress of the face scan that the views show: whether it runs, how many photos are
    /// done and left and the time still needed.
    /// </summary>
    public sealed class FaceScanProgressViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Lazy creates the single instance on the first read of Instance. Its default mode is
        /// thread-safe, so concurrent first reads still get the same object.
        /// </summary>
        private static readonly Lazy<FaceScanProgressViewModel> instance = new Lazy<FaceScanProgressViewModel>(() => new FaceScanProgressViewModel());

        private FaceScanProgressViewModel()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public static FaceScanProgressViewModel Instance
        {
            get { return instance.Value; }
        }

        public bool IsScanning { get; private set; }

        public long DetectedFileNumber { get; private set; }

        public long UndetectedFileNumber { get; private set; }

        public TimeSpan RemainingTime { get; private set; }

        public void StartStop(bool isStarted)
        {
            IsScanning = isStarted;
            if (!isStarted)
            {
                RemainingTime = TimeSpan.Zero;
            }

            Report("IsScanning", "RemainingTime");
        }

        public void UpdateProgress(FaceDetectProgressChangedEventArgs e)
        {
            // A null argument leaves every value unchanged and raises no notice.
            if (e == null)
            {
                return;
            }

            DetectedFileNumber = e.DetectedFileNumber;
            UndetectedFileNumber = e.UndetectedFileNumber;
            RemainingTime = e.RemainingTime;
            Report("DetectedFileNumber", "UndetectedFileNumber", "RemainingTime");
        }

        private void Report(params string[] names)
        {
            foreach (var name in names)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
