using System.Runtime.Serialization;

namespace NBWcfRestLib.Files
{
    /// <summary>
    /// Metadata for one file or folder, serialized with the snake_case names given on each member.
    /// RealPath carries no DataMember, so it stays out of the serialized output, and Contents nests
    /// child entries of the same type, as for a folder listing.
    /// </summary>
    [DataContract]
    public class MetadataInfo
    {
        [DataMember(Name = "size")]
        public string SizeString { get; set; }

        [DataMember(Name = "thumb_exists")]
        public bool IsThumbExist { get; set; }

        [DataMember(Name = "bytes")]
        public long FileSize { get; set; }

        [DataMember(Name = "modified")]
        public string ModifiedTime { get; set; }

        [DataMember(Name = "path")]
        public string RelativePath { get; set; }

        [DataMember(Name = "is_dir")]
        public bool IsDir { get; set; }

        [DataMember(Name = "icon")]
        public string IconName { get; set; }

        [DataMember(Name = "device_name")]
        public string DeviceName { get; set; }

        public string RealPath { get; set; }

        [DataMember(Name = "rev")]
        public long Revision { get; set; }

        [DataMember(Name = "mime_type")]
        public string MimeType { get; set; }

        [DataMember(Name = "contents")]
        public MetadataInfo[] Contents { get; set; }
    }
}
