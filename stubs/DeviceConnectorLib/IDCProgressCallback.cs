// Stand-in for the COM type library DeviceConnectorLib (the device-connector service): the progress
// callback handed to a portable device (023's DeviceItem.SetWPDCallback). No caller names a member.
namespace DeviceConnectorLib
{
    public interface IDCProgressCallback
    {
    }
}
