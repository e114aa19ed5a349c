// Stand-in for the COM type library NMDataServicesLib (the data-services engine): the file-system
// operations of a device (023's DeviceItem.FileSystemOperations). No caller names a member.
namespace NMDataServicesLib
{
    public interface INMDSFileSystemOperations
    {
    }

    public interface INMDSFileSystemOperations2 : INMDSFileSystemOperations
    {
    }
}
