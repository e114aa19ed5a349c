/*
 * Event delegate in the standard sender-and-arguments form, taking DeviceDetectorEventArgs and
 * returning nothing.
 */
namespace Ellemex.Recode.Helper
{
    public delegate void DeviceDetectorEventHandler(object sender, DeviceDetectorEventArgs e);
}
