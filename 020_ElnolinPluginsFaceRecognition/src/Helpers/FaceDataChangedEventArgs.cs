using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.MediaLibrary;

namespace Elnolin.Plugins.FaceRecognition.Helpers
{
    /// <summary>
    /// Faces that FaceOperations changed.
    /// </summary>
    public class FaceDataChangedEventArgs : EventArgs
    {
        public FaceDataChangedEventArgs(FaceDataChangedType changedType, IEnumerable<Face2> faces)
        {
            ChangedType = changedType;
            Faces = faces == null ? new List<Face2>() : faces.ToList();
        }

        /// <summary>
        /// Faces moved to another person, each with the key of the person it belonged to before.
        /// </summary>
        public FaceDataChangedEventArgs(IEnumerable<KeyValuePair<long, Face2>> personChangedFaces)
        {
            ChangedType = FaceDataChangedType.FaceModified;
            PersonChangedFaces = personChangedFaces == null ? new List<KeyValuePair<long, Face2>>() : personChangedFaces.ToList();
            Faces = PersonChangedFaces.Select(item => item.Value).ToList();
        }

        public FaceDataChangedType ChangedType { get; private set; }

        public IList<Face2> Faces { get; private set; }

        public IList<KeyValuePair<long, Face2>> PersonChangedFaces { get; private set; }
    }
}
