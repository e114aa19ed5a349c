using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Helper;
using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.ViewModels
{
    /// <summary>
    /// The profile being edited in the edit-profile dialog, as its controls read it.
    /// </summary>
    public class EditProfileVM
    {
        public EditProfileVM(RecodeBaseProfile profile)
        {
            CurrentProfile = profile;
            RecodeBaseProfile master = RecodeJobManager.GetMasterProfile(profile);
            VideoResolutions = ListPropertyPresenter<Resolution>.Create(master != null ? master.ResolutionID : null, profile.ResolutionID, null, null);
        }

        public RecodeBaseProfile CurrentProfile { get; private set; }

        /// <summary>
        /// The profile's resolution (width * 10000 + height, or USER_DEFINIED for typed sizes).
        /// </summary>
        public ListPropertyPresenter<Resolution> VideoResolutions { get; private set; }
    }
}
