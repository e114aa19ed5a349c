/*
 * Holds the outcome of checking indexed folders, grouped into new, removed, superseded and changed
 * folders, plus folders whose movie or TV show setting changed. Each group is a list copied at
 * construction, and HasChanges looks only at the first four.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ellemex.Framework.MediaLibrary.Extensions;
using Ellemex.Framework.MediaLibrary.Helper;
using System.Diagnostics.CodeAnalysis;

namespace Ellemex.Framework.MediaLibrary.FolderManagement
{
    public class SupersedeDetectionResult
    {
        public ICollection<IndexedFolder> NewFolders { get; private set; }

        public ICollection<IndexedFolder> RemovedFolders { get; private set; }

        public ICollection<IndexedFolder> SupersededFolders { get; private set; }

        public ICollection<IndexedFolder> ChangedFolders { get; private set; }
        
        /// <summary>
        /// The only group that can be replaced after construction.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public ICollection<IndexedFolder> ChangeMovieOrTVShows { get; set; }
        /// <summary>
        /// Starts with five empty groups.
        /// </summary>
        public SupersedeDetectionResult()
            : this(new Collection<IndexedFolder>(), new Collection<IndexedFolder>(), new Collection<IndexedFolder>(), new Collection<IndexedFolder>(), new Collection<IndexedFolder>())
        {
        }

        /// <summary>
        /// Each argument is copied into a new list, so later edits to the caller's sequences do not
        /// show here; a null argument makes the List constructor throw. Removed folders come first
        /// in the argument order, before new ones.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Vshows")]
        public SupersedeDetectionResult(IEnumerable<IndexedFolder> removedFolders, IEnumerable<IndexedFolder> newFolders,
                                                       IEnumerable<IndexedFolder> supersededFolders, IEnumerable<IndexedFolder> changedFolders, IEnumerable<IndexedFolder> changeMovieOrTVShows)
        {
            NewFolders = new List<IndexedFolder>(newFolders);
            RemovedFolders = new List<IndexedFolder>(removedFolders);
            SupersededFolders = new List<IndexedFolder>(supersededFolders);
            ChangedFolders = new List<IndexedFolder>(changedFolders);
            ChangeMovieOrTVShows = new List<IndexedFolder>(changeMovieOrTVShows);
        }

        public bool HasChanges
        {
            // ChangeMovieOrTVShows is not counted, so a result holding only those entries reports
            // no changes.
            get { return NewFolders.Any() || RemovedFolders.Any() || SupersededFolders.Any() || ChangedFolders.Any(); }
        }
    }
}
