// Stand-in for the COM type library NMDataServicesLib (the data-services engine): the progress
// callback of a file copy (023's DeviceItem.CopyFile). No caller names a member.
namespace NMDataServicesLib
{
    public interface INMDSProgressCallback
    {
    }
}
