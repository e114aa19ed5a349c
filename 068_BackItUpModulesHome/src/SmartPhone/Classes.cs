/*
 * Declares enums for the smartphone module: file or directory entries, wifi or MTP connection,
 * copy error kinds, and phone states. PhoneState repeats the six WifiDeviceState names in the same
 * order, so their underlying values 0 to 5 match.
 */
using System;
using NBWifiService = BackItUp.Modules.Home.NBWifiService;
using BackItUp.NLogger;
using BackItUp.Theme;
using Utilities.Common;
using AdvrCntrProxy;
using BackItUp.Infrastructure.Interface;
namespace BackItUp.Modules.Home.SmartPhone
{
#region Enum
    public enum FileType
    {
        File,
        Directory
    }

    public enum PhoneConnectionType
    {
        WifiConnection,
        MTPConnection
    }

    public enum ErrorType
    {
        None,
        CopyError,
        ExistError,
        DestError,
        UnknownError
    }
#endregion

    public enum PhoneState
    {
        StateIsBackingUp,
        StateIsRestoring,
        StateIsMonitoring,
        StateIsConnnected,
        StateIsDisconnected,       
        StateIsRemoving
    };

}
