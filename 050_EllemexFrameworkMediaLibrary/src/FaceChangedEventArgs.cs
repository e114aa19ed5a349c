/*
 * Carries one batch of face changes to event handlers: faces added, faces modified along with
 * their modifications, and faces deleted. The sequences are stored as passed, with no copying.
 */
namespace Ellemex.Framework.MediaLibrary
{
    using System;
    using System.Collections.Generic;

    public class FaceChangedEventArgs : EventArgs
    {
        public FaceChangedEventArgs(IEnumerable<Face> addedFaces, IEnumerable<EntityWithModifications<Face>> modifiedFaces, IEnumerable<Face> deletedFaces)
        {
            this.Added = addedFaces;
            this.Modified = modifiedFaces;
            this.Deleted = deletedFaces;
        }

        public IEnumerable<Face> Added { get; private set; }
        public IEnumerable<EntityWithModifications<Face>> Modified { get; private set; }
        public IEnumerable<Face> Deleted { get; private set; }
    }
}
