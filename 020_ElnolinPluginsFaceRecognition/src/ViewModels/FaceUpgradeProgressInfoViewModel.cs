using System;
using System.ComponentModel;
using Ellemex.Framework.SmmBasics;
using Elnolin.Plugin.FaceScannerLib;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// Whether the face data are being upgraded (the library's face upgrade, or the face
    /// scanner's template upgrade), for the views that show the upgrade instead of the faces.
    /// </summary>
    public sealed class FaceUpgradeProgressInfoViewModel : INotifyPropertyChanged
    {
        private static readonly Lazy<FaceUpgradeProgressInfoViewModel> instance = new Lazy<FaceUpgradeProgressInfoViewModel>(() => new FaceUpgradeProgressInfoViewModel());

        private bool isInitialized;

        private FaceUpgradeProgressInfoViewModel()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public static FaceUpgradeProgressInfoViewModel Instance
        {
            get { return instance.Value; }
        }

        public bool IsFaceUpgrading { get; private set; }

        public bool IsFirUpgrading { get; private set; }

        /// <summary>
        /// Starts following both upgrades (once).
        /// </summary>
        public void Init()
        {
            if (isInitialized)
            {
                return;
            }

            isInitialized = true;
            FacesSidebarCategory.FaceUpgradeTaskStateChanged += (sender, e) => Set(e, value => IsFaceUpgrading = value, "IsFaceUpgrading");
            FaceScanner.Instance.UpgradeTaskStateChanged += (sender, e) => Set(e, value => IsFirUpgrading = value, "IsFirUpgrading");
        }

        private void Set(TaskStateChangedEventArgs e, Action<bool> setter, string propertyName)
        {
            setter(e.TaskState == TaskSate.Active);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
