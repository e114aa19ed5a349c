namespace Ellemex.Framework.Picker.ViewModels
{
    /// <summary>
    ///  Callback to signal changes of the number 
    ///  of tasks that are currently executed
    /// </summary>
    /// <param name="Increment">
    ///  Change of the number of ongoing tasks
    /// </param>
    internal delegate void WorkerCounterCallback(int Increment);
}
