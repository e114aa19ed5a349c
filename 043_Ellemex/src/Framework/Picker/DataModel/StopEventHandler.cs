/*
 * Declares the parameterless, void handler type behind IPickerStopper.StopEvent.
 */
namespace Ellemex.Framework.Picker.DataModel
{
    internal delegate void StopEventHandler();
}
