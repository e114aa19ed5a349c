/*
 * The kinds of device operation named in service callbacks; members travel by name.
 */
using System.Runtime.Serialization;

namespace NBWcfRestLib
{
    [DataContract]
    public enum WifiDeviceOperationType
    {
        [EnumMember]
        OperationBackup = 0,

        [EnumMember]
        OperationRestore = 1,

        [EnumMember]
        OperationRemoveBackup = 2,
    }
}
