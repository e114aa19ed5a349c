/*
 * States a device reports to clients. EnumMember values travel by name, so renaming a member
 * changes what the other side receives.
 */
using System.Runtime.Serialization;

namespace NBWcfRestLib
{
    [DataContract]
    public enum WifiDeviceState
    {
        [EnumMember]
        StateIsBackingUp = 0,

        [EnumMember]
        StateIsRestoring = 1,

        [EnumMember]
        StateIsMonitoring = 2,

        [EnumMember]
        StateIsConnnected = 3,

        [EnumMember]
        StateIsDisconnected = 4,

        [EnumMember]
        StateIsRemoving = 5,
    }
}
