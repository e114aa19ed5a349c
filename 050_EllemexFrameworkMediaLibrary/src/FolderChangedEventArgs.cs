using System;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// event arguments for folder changes (add/delete/rename)
    /// </summary>
    public class FolderChangedEventArgs : EventArgs
    {
        /// <summary>
        /// default constructor
        /// </summary>
        /// <param name="entity">folder object</param>
        /// <param name="changedType">type of the change</param>
        public FolderChangedEventArgs(Folder entity, FolderChangedType changedType)
        {
            // Unlike the other event args here, both properties have public setters, so a handler
            // can replace them.
            this.Folder = entity;
            this.ChangedType = changedType;
        }

        /// <summary>
        /// folder object
        /// </summary>
        public Folder Folder { get; set; }

        /// <summary>
        /// type of the change
        /// </summary>
        public FolderChangedType ChangedType { get; set; }
    }
}
