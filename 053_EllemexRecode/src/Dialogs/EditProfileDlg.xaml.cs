namespace Ellemex.Recode.Dialogs
{
    using System.Windows;

    using Ellemex.Framework.UXLibrary.Controls;
    using Ellemex.Recode.CommonContracts;
    using Ellemex.Recode.CommonContracts.Encoding;
    using Ellemex.Recode.Helper;
    using Ellemex.Recode.JobManager;
    using Ellemex.Recode.ViewModels;

    /// <summary>
    /// Edits the settings of a job's base profile. The profile can be kept as it is edited (OK) or
    /// saved under a new name on the device as a new profile; the caller then selects the created
    /// profile.
    /// </summary>
    public partial class EditProfileDlg : ToolWindow
    {
        private readonly RecodeBaseProfile _baseProfile;
        private readonly RecodeDevice _device;

        public EditProfileDlg(RecodeBaseProfile baseProfile, RecodeDevice device, IEncoder encoder, MediaSourceType mediaType,
                              IStreamContainer mediaItem, bool canCreateProfile)
        {
            this.InitializeComponent();
            _baseProfile = baseProfile;
            _device = device;
            this.Encoder = encoder;
            this.MediaType = mediaType;
            this.MediaItem = mediaItem;
            this.DataContext = new EditProfileVM(baseProfile);
            this.txtProfileName.Text = baseProfile.ProfileName;
            this.btnSaveAsNew.IsEnabled = canCreateProfile && device != null;
        }

        public IEncoder Encoder { get; private set; }

        public MediaSourceType MediaType { get; private set; }

        public IStreamContainer MediaItem { get; private set; }

        /// <summary>
        /// The profile saved by "save as new"; null when none was.
        /// </summary>
        public RecodeBaseProfile CreatedProfile { get; private set; }

        public RecodeDevice DeviceForCreatedProfile { get; private set; }

        private void OnSaveAsNew(object sender, RoutedEventArgs e)
        {
            string name = this.txtProfileName.Text.Trim();
            if (name.Length == 0)
                return;
            this.CreatedProfile = _device.AddUserProfile(_baseProfile, name);
            this.DeviceForCreatedProfile = _device;
            this.DialogResult = true;
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
