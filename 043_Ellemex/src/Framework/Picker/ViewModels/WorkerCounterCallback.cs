/*
 * Declares a callback that takes an int increment, which may be negative.
 */
namespace Ellemex.Framework.Picker.ViewModels
{
    internal delegate void WorkerCounterCallback(int Increment);
}
