using System;

namespace Ellemex.Framework.Burn.ViewModel
{
    /// <summary>
    /// The burn engine as the view model sees it: its device list and the factory of the actions
    /// that a BurnContext runs.
    /// </summary>
    public interface IBurnModel : IDisposable
    {
        OpticalDevicesProvider OpticalDevicesProvider { get; }

        IActionFactoryFactory ActionFactoryFactory { get; }
    }
}
