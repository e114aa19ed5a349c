// Stand-in for the COM type library DeviceConnectorLib (the device-connector service): the kind of
// a device volume that 023's VolumeInfo carries. No caller names a member.
namespace DeviceConnectorLib
{
    public enum NMDevVolumeType
    {
    }
}
