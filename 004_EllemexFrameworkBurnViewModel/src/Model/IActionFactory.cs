namespace Ellemex.Framework.Burn.ViewModel
{
    /// <summary>
    /// The actions that a BurnContext offers on its target device.
    /// </summary>
    public interface IActionFactory
    {
        IAction Burn { get; }

        IAction Erase { get; }

        IAction Eject { get; }
    }
}
