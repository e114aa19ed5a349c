/*
 * Snapshots the creation time, file name and hash code of a media item of either of two types, so
 * grouping code can read them the same way whatever the source type.
 */
using System;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Elnolin.Sdk.GroupingList
{
    /// <summary>
	/// Get item's properties
	/// </summary>
	public class ItemProperties
    {
        private int hashCode;

        /// <summary>
        /// For null or any other type, the properties stay default (DateTime.MinValue, null) and
        /// the hash stays 0.
        /// </summary>
        public ItemProperties(object item)
        {
            // IMediaItem is checked first, so an object of both types takes this branch.
            var mediaItem = item as IMediaItem;
            if (mediaItem != null)
            {
                this.ItemCreationTime = mediaItem.ItemCreationTime;
                this.FileName = mediaItem.FileName;
                this.hashCode = mediaItem.GetHashCode();
                return;
            }

            var libraryFile = item as Ellemex.Framework.MediaLibrary.File;
            if (libraryFile != null)
            {
                // An unset (default) ItemCreationTime falls back to FileCreationTime.
                this.ItemCreationTime = libraryFile.ItemCreationTime != default(DateTime) ? libraryFile.ItemCreationTime : libraryFile.FileCreationTime;
                this.FileName = libraryFile.FileName;
                this.hashCode = libraryFile.GetHashCode();
            }
        }

        public DateTime ItemCreationTime { get; private set; }

        public string FileName { get; private set; }

        /// <summary>
        /// Returns the wrapped item's hash.
        /// </summary>
        public override int GetHashCode()
        {
            return this.hashCode;
        }
    }
}
