// Stand-in for the native burn engine's model (BurnAPI): the recorders of this machine and the
// actions that write a compilation to them.
using System;
using Ellemex.Framework.Burn.ViewModel;

namespace Ellemex.Framework.Burn.BurnAPIModel
{
    public class BurnAPIBurnModel : IBurnModel
    {
        private readonly BurnAPIDevicesProvider devicesProvider = new BurnAPIDevicesProvider();
        private readonly BurnAPIActionFactoryFactory actionFactoryFactory = new BurnAPIActionFactoryFactory();

        public OpticalDevicesProvider OpticalDevicesProvider
        {
            get { return devicesProvider; }
        }

        public IActionFactoryFactory ActionFactoryFactory
        {
            get { return actionFactoryFactory; }
        }

        public void Dispose()
        {
            devicesProvider.Dispose();
        }
    }
}
