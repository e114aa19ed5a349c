using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ellemex.Recode.JobManager;
using Ellemex.Recode.ViewModels;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// A device as the device list shows it: selectable, with its profiles and the one chosen.
    /// </summary>
    public class DevicePresenter : NotifyPropertyBase
    {
        private bool _isSelected;
        private ProfilePresenter _currentProfile;

        public DevicePresenter(RecodeDevice device)
        {
            RecodeDevice = device;
            ResetProfiles();
        }

        public RecodeDevice RecodeDevice { get; private set; }

        public string GUID
        {
            get { return RecodeDevice.GUID; }
        }

        public string Name
        {
            get { return RecodeDevice.Name; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { UpdateNotifyableProperty(ref _isSelected, value, "IsSelected"); }
        }

        /// <summary>
        /// Whether the profile list is laid out with the universal profiles first.
        /// </summary>
        public bool UseUniversalLayout { get; set; }

        public ObservableCollection<ProfilePresenter> Profiles { get; private set; }

        public ProfilePresenter CurrentProfile
        {
            get { return _currentProfile; }
            set { UpdateNotifyableProperty(ref _currentProfile, value, "CurrentProfile"); }
        }

        /// <summary>
        /// Builds the profile list again from the device's profiles, dropping profiles added to
        /// the list only (customised copies) and the choice.
        /// </summary>
        public void ResetProfiles()
        {
            Profiles = new ObservableCollection<ProfilePresenter>(
                RecodeDevice.BaseProfiles.Select(profile => new ProfilePresenter(profile, RecodeJobManager.GetMasterProfile(profile), false)));
            CurrentProfile = null;
            ReportPropertyChanged("Profiles");
        }
    }
}
