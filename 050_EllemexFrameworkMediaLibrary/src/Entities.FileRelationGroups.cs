using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ellemex.Framework.MediaLibrary
{
    public partial class Entities
    {
        private FileRelationGroupSet fileRelationGroups;

        /// <summary>
        /// The groups that tie files together under a group type (the Wi-Fi device sync keeps the
        /// files it took from a device in "WIFISYNC" groups). They live with this context: the
        /// database has no table for them.
        /// </summary>
        public FileRelationGroupSet FileRelationGroups
        {
            get { return this.fileRelationGroups ?? (this.fileRelationGroups = new FileRelationGroupSet()); }
        }
    }

    /// <summary>
    /// The relation groups of a context. Enumerating takes a snapshot, so a group may be deleted
    /// while the groups are being gone through.
    /// </summary>
    public class FileRelationGroupSet : IEnumerable<FileRelationGroup>
    {
        private readonly List<FileRelationGroup> groups = new List<FileRelationGroup>();

        public void AddObject(FileRelationGroup group)
        {
            lock (this.groups)
            {
                if (group != null && !this.groups.Contains(group))
                {
                    this.groups.Add(group);
                }
            }
        }

        public void DeleteObject(FileRelationGroup group)
        {
            lock (this.groups)
            {
                this.groups.Remove(group);
            }
        }

        public IEnumerator<FileRelationGroup> GetEnumerator()
        {
            lock (this.groups)
            {
                return this.groups.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }

    /// <summary>
    /// Files tied together under a group type.
    /// </summary>
    public class FileRelationGroup
    {
        private readonly List<FileRelation> files = new List<FileRelation>();

        public string GroupType { get; set; }

        public IList<FileRelation> Files
        {
            get { return this.files; }
        }
    }

    /// <summary>
    /// One file of a relation group.
    /// </summary>
    public class FileRelation
    {
        public FileRelation(File entity)
        {
            this.Entity = entity;
        }

        public File Entity { get; private set; }
    }
}
