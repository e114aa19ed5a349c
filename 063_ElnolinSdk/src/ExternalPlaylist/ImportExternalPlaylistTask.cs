/*
 * Pulls playlist items through the abstract GetNextItem, one per ProcessChunk call, numbering each
 * by arrival order. When Playlist is the same object as NewPlaylist and ChunkSize is positive,
 * items are also sent to Playlist in partial batches. Once GetNextItem returns false, all items
 * are sorted and sent in one final update, and ProcessChunk returns false.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Elnolin.Sdk.ExternalPlaylist
{
    public abstract class ImportExternalPlaylistTask : ExternalPlaylistTask
    {
        #region Fields
        /// <summary>
        /// Sort uses the default comparer, so the items must be comparable with one another.
        /// </summary>
        private readonly ArrayList items = new ArrayList();
        /// <summary>
        /// Counts only non-null items, so positions have no gaps.
        /// </summary>
        private int currentIndex;
        private readonly IList<IExternalPlaylistItemViewModel> chunk = new List<IExternalPlaylistItemViewModel>();
        #endregion

        #region Properties

        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "0#", Justification = "two results need to be returned")]
        protected abstract bool GetNextItem(ref IExternalPlaylistItemViewModel item);
        public IExternalPlaylistViewModel Playlist { get; set; }
        public IExternalPlaylistViewModel NewPlaylist { get; set; }
        /// <summary>
        /// The default of -1 turns off partial batches.
        /// </summary>
        protected virtual int ChunkSize { get { return -1; } }

        #endregion

        #region Constructor
        protected ImportExternalPlaylistTask()
            : base(TaskPriority.ParseMetadata)
        {
        }
        #endregion

        #region Overrides
        protected override bool ProcessChunk()
        {
            IExternalPlaylistItemViewModel item = null;
            // True with a null item means keep going without recording anything.
            if (GetNextItem(ref item))
            {
                if (item != null)
                {
                    item.Position = currentIndex++;

                    items.Add(item);
                    if (Playlist == NewPlaylist && ChunkSize > 0)
                    {
                        chunk.Add(item);
                        // With ChunkSize 50, the 50th item makes currentIndex 50 and a batch of 50
                        // is sent with false; a leftover tail reaches Playlist only through the
                        // final update.
                        if (currentIndex % ChunkSize == 0)
                        {
                            Playlist.Update(chunk.ToList(), false);
                            chunk.Clear();
                        }
                    }
                }
                return true;
            }

            items.Sort();
            // The final update carries every item and passes true.
            Playlist.Update(items.OfType<IExternalPlaylistItemViewModel>().ToList(), true);
            return false;
        }
        #endregion
    }
}
