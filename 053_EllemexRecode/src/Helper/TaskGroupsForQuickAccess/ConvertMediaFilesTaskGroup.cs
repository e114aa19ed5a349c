/*
 * Supplies the home view's "convert media files" group: a localized title, no icon, and two tasks
 * that import video or audio files through ImportHelper. Both tasks replace the current job list
 * rather than add to it.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Ellemex.License;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Contracts;
using Ellemex.Recode.Resources;

namespace Ellemex.Recode.Helper.TaskGroupsForQuickAccess
{
    /// <summary>
    /// The home view's file tasks: convert video files or audio files, chosen in a file dialog.
    /// </summary>
    internal sealed class ConvertMediaFilesTaskGroup : IHomeViewGroup
    {
        public ConvertMediaFilesTaskGroup()
        {
            // The list is built once in the constructor, and Tasks only exposes it.
            // AddingStrategy.Replace is passed for both tasks. The third HomeViewTask argument is
            // fixed at true here, whereas the disc group takes it from a license check.
            Tasks = new List<IHomeViewTask>
            {
                new HomeViewTask("idsConvertVideoFiles", new RelayCommand(o => ImportHelper.ImportVideo(AddingStrategy.Replace)), true),
                new HomeViewTask("idsConvertAudioFiles", new RelayCommand(o => ImportHelper.ImportAudio(AddingStrategy.Replace)), true)
            };
        }

        public string Title
        {
            // The title is looked up in the string table each time it is read, so it follows the
            // current language.
            get { return StringLoader.Load("idsConvertMediaFiles"); }
        }

        public ImageSource Icon
        {
            // No icon is supplied for this group.
            get { return null; }
        }

        public IEnumerable<IHomeViewTask> Tasks { get; private set; }
    }
}
