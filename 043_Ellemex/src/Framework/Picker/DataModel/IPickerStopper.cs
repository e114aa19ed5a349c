/*
 * Exposes a StopEvent that subscribers handle as stop requests.
 */
namespace Ellemex.Framework.Picker.DataModel
{
    internal interface IPickerStopper
    {
        event StopEventHandler StopEvent;
    }
}
