// Stand-in for the COM type library NMDataServicesLib (the data-services engine): the option flags of
// a device file copy (023's DeviceItem.CopyFile options). DELETE_SOURCE_FILE is the 4 that 048's
// ImageFlipTask passes where FlipOperationCommand names the flag for the same copy.
namespace NMDataServicesLib
{
    using System;

    [Flags]
    public enum NMAbstractFileFlags
    {
        DELETE_SOURCE_FILE = 4
    }
}
