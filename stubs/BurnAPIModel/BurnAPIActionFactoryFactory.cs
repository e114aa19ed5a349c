// Stand-in for the native burn engine's action factory: burn, erase and eject for one context.
using Ellemex.Framework.Burn.ViewModel;

namespace Ellemex.Framework.Burn.BurnAPIModel
{
    public class BurnAPIActionFactoryFactory : IActionFactoryFactory
    {
        public IActionFactory CreateActionFactory(BurnContext context)
        {
            return new BurnAPIActionFactory(context);
        }
    }
}
