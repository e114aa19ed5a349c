/*
 * Contract for types that expose a StopEvent of type StopEventHandler.
 */
namespace Ellemex.Framework.Picker.DataModel
{
    interface IPickerStopper
    {
        event StopEventHandler StopEvent;
    }
}
