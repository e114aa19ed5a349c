/*
 * Defines a public-field record that XmlSerializer writes and reads for one library file.
 * XmlInclude lets the serializer accept AudioFile objects wherever a MediaFile is declared.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SelleVan.AssetsManager.Serialization
{
    /// <summary>
    /// A library file as the project file stores it.
    /// </summary>
    [XmlInclude(typeof(AudioFile))]
    public class MediaFile
    {
        public string FullName;

        public string Name;

        public string CheckSum;

        public MediaTypes Type;

        public long Duration;

        public bool IsFavorite;

        public int ReferenceCount;

        /// <summary>
        /// Starts at -1 unless the stored data sets another value.
        /// </summary>
        public int AudioStreamIndex = -1;

        public DateTime LastWriteTime;

        public SubClip InnerClip;

        public List<SubClip> SubClips;
    }
}
