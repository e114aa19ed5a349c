// Stand-in for the COM type library DeviceConnectorLib (the device-connector service): the
// placeholder translator a device item holds (023's DeviceItem.PlaceholderTranslator). No caller names a member.
namespace DeviceConnectorLib
{
    public interface INMDevSPlaceholderTranslator
    {
    }
}
