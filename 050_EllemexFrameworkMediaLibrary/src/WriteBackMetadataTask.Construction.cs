using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.SmmBasics;

namespace Ellemex.Framework.MediaLibrary
{
    public partial class WriteBackMetadataTask
    {
        /// <summary>
        /// A task over the given files, taken in key order; the movie and TV-show files among
        /// them get only their title written. With <paramref name="isEditingFile"/> the file is
        /// being edited (see <see cref="StartTaskImmediately"/>).
        /// </summary>
        internal WriteBackMetadataTask(MediaLibrary library, IEnumerable<File> files, bool isEditingFile)
            : base(TaskPriority.Low)
        {
            this.mediaLibrary = library;
            this.isEditingFile = isEditingFile;
            this.allFiles = files.OrderBy(file => file.PKFile).ToList();
            var fileKeys = this.allFiles.Select(file => file.PKFile).ToList();
            this.movieOrTVShowFileKeys = library.Invoke(mediaLibrary =>
                mediaLibrary.Entities.MovieAndTVShowFile
                    .Where(movieFile => fileKeys.Contains(movieFile.FKFile))
                    .Select(movieFile => movieFile.FKFile)
                    .Distinct()
                    .ToList());
            this.activeSubTask = QueryTagKeys;
        }
    }
}
