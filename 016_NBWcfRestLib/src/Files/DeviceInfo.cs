using System.Runtime.Serialization;


namespace NBWcfRestLib.Files
{
    /// <summary>
    /// Data contract that serializes a single device's name as Name.
    /// </summary>
    [DataContract]
    public class DeviceInfo
    {
        [DataMember]
        public string Name { get; set; }
    }
}
