using System;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// event arguments for renaming a folder
    /// </summary>
    public class FolderRenameEventArgs : EventArgs
    {
        /// <summary>
        /// default constructor
        /// </summary>
        /// <param name="entity">folder object</param>
        /// <param name="oldName">the folder's old name</param>
        /// <param name="newName">the folder's new name</param>
        public FolderRenameEventArgs(Folder entity, string oldName, string newName)
        {
            // Values are kept as given. Neither name is checked for null, and the two names are
            // not compared.
            this.Entity = entity;
            this.OldName = oldName;
            this.NewName = newName;
        }

        /// <summary>
        /// the folder object
        /// </summary>
        public Folder Entity { get; private set; }

        /// <summary>
        /// the folder's old name
        /// </summary>
        public string OldName { get; private set; }

        /// <summary>
        /// the folder's new name
        /// </summary>
        public string NewName { get; private set; }
    }
}
