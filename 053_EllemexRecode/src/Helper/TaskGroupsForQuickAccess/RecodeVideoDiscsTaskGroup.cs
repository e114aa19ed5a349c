/*
 * Supplies the home view's disc-ripping group. It has a DVD task and a Blu-ray task, both built by
 * CreateTask. Each task asks the user for a folder or drive and passes the chosen path to the home
 * view model's ImportMedia with the task's media type. Its third HomeViewTask argument is false
 * when the license reports the matching limitation as Limited.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Ellemex.License;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Contracts;
using Ellemex.Recode.Dialogs;
using Ellemex.Recode.Resources;

namespace Ellemex.Recode.Helper.TaskGroupsForQuickAccess
{
    /// <summary>
    /// The home view's disc tasks: rip a DVD or a Blu-ray, chosen as its drive or folder.
    /// </summary>
    internal sealed class RecodeVideoDiscsTaskGroup : IHomeViewGroup
    {
        public RecodeVideoDiscsTaskGroup()
        {
            // Each task is paired with its own license limitation, so DVD and Blu-ray are checked
            // separately.
            Tasks = new List<IHomeViewTask>
            {
                CreateTask("idsRipDVD", MediaSourceType.DvdDisc, LicenseLimitationId.DvdRipping),
                CreateTask("idsRipBD", MediaSourceType.BDDisc, LicenseLimitationId.BDVideoRipping)
            };
        }

        public string Title
        {
            get { return StringLoader.Load("idsRecodeVideoDiscs"); }
        }

        public ImageSource Icon
        {
            get { return null; }
        }

        public IEnumerable<IHomeViewTask> Tasks { get; private set; }

        /// <summary>
        /// The license state is checked once, when the task is built, not on each click. A license
        /// change after construction is therefore not reflected until the group is created again.
        /// </summary>
        private static IHomeViewTask CreateTask(string titleKey, MediaSourceType mediaType, LicenseLimitationId limitation)
        {
            return new HomeViewTask(titleKey, new RelayCommand(o =>
            {
                // The picker opens with an empty start path.
                string path = RecodePickerDialog.SelectFolder(string.Empty);
                // A null or empty result, such as a cancelled dialog, imports nothing.
                if (!string.IsNullOrEmpty(path))
                {
                    // The single chosen path is wrapped in an array because ImportMedia takes a
                    // list of paths.
                    Locator.Instance.HomeVM.ImportMedia(mediaType, new[] { path });
                }
            }), LicenseHelper.CheckLimitationState(limitation, false) != RecodeLimitationState.Limited);
        }
    }
}
