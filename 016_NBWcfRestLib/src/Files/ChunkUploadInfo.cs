using System.Runtime.Serialization;

namespace NBWcfRestLib.Files
{
    /// <summary>
    /// State of one chunked upload: returned to the phone after each chunk and kept as JSON in the
    /// temp folder under the same names.
    /// </summary>
    [DataContract]
    public class ChunkUploadInfo
    {
        [DataMember(Name = "upload_id")]
        public string UploadID { get; set; }

        [DataMember(Name = "offset")]
        public long Offset { get; set; }

        [DataMember(Name = "expires")]
        public string ExpireTime { get; set; }
    }
}
