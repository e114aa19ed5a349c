/*
 * Event data that reports tag changes as three sequences: added tags, deleted tags, and modified
 * tags paired with their modifications.
 */
namespace Ellemex.Framework.MediaLibrary
{
    using System;
    using System.Collections.Generic;

    public class TagsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Parameter order is added, deleted, modified, and the sequences are stored as passed,
        /// with no null check.
        /// </summary>
        internal TagsChangedEventArgs(
          IEnumerable<Tag> addedTags,
          IEnumerable<Tag> deletedTags,
          IEnumerable<EntityWithModifications<Tag>> modifiedTags)
        {
            this.Added = addedTags;
            this.Deleted = deletedTags;
            this.Modified = modifiedTags;
        }

        public IEnumerable<Tag> Added { get; private set; }

        public IEnumerable<Tag> Deleted { get; private set; }

        public IEnumerable<EntityWithModifications<Tag>> Modified { get; private set; }
    }
}
