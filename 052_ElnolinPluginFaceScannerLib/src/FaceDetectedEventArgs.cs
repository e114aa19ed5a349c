using System;
using System.Collections.Generic;

namespace Elnolin.Plugin.FaceScannerLib
{
    /// <summary>
    /// event args of face detected.
    /// </summary>
    public class FaceDetectedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the photo.
        /// </summary>
        /// <value>
        /// The photo.
        /// </value>
        public Photo BasePhoto { get; set; }

        /// <summary>
        /// Gets or sets the detected faces.
        /// </summary>
        /// <value>
        /// The new detected faces.
        /// </value>
        public IEnumerable<Face> DetectedFaces { get; set; }

        public System.Collections.Generic.IEnumerable<Face> ModifiedFaces { get; set; }

        /// <summary>
        /// Deleted faces are carried as keys only.
        /// </summary>
        public System.Collections.Generic.IEnumerable<long> DeletedFaces { get; set; }

        public bool IsForce { get; set; }
    }
}
