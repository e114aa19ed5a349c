/*
 * Holds one person's entry in a face group with its key face and its face, photo, video and
 * unnamed-face counts. Each of these raises PropertyChanged only when its value really changes, so
 * a bound view refreshes just on real changes. PersonKey is a plain property and raises no
 * notification.
 */
using System.ComponentModel;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// A person of a face group with the counts the group view shows for it.
    /// </summary>
    public class FacesGroupPersonViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts at -1 rather than 0 until a key face is assigned.
        /// </summary>
        private long personKeyFaceKey = -1;
        private int faceCount;
        private int photoCount;
        private int videoCount;
        private int unNamedFaceCount;

        public event PropertyChangedEventHandler PropertyChanged;

        public long PersonKey { get; set; }

        public long PersonKeyFaceKey
        {
            get { return personKeyFaceKey; }
            set { Set(ref personKeyFaceKey, value, "PersonKeyFaceKey"); }
        }

        public int FaceCount
        {
            get { return faceCount; }
            set { Set(ref faceCount, value, "FaceCount"); }
        }

        public int PhotoCount
        {
            get { return photoCount; }
            set { Set(ref photoCount, value, "PhotoCount"); }
        }

        public int VideoCount
        {
            get { return videoCount; }
            set { Set(ref videoCount, value, "VideoCount"); }
        }

        public int UnNamedFaceCount
        {
            get { return unNamedFaceCount; }
            set { Set(ref unNamedFaceCount, value, "UnNamedFaceCount"); }
        }

        private void Set<T>(ref T field, T value, string propertyName)
        {
            // Equals compares the long and int values by value, so assigning the same count again
            // raises no event.
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
