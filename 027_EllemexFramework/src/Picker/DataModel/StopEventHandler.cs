namespace Ellemex.Framework.Picker.DataModel
{
    /// <summary>
    ///  Event handler that is called upon stopping of a process
    /// </summary>
    internal delegate void StopEventHandler();
}
