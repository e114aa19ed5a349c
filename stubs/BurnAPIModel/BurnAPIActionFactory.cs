// Stand-in for the native burn engine's actions of one BurnContext.
using Ellemex.Framework.Burn.ViewModel;

namespace Ellemex.Framework.Burn.BurnAPIModel
{
    public class BurnAPIActionFactory : IActionFactory
    {
        public BurnAPIActionFactory(BurnContext context)
        {
            Burn = new BurnAction(context);
            Erase = new EraseAction(context);
            Eject = new EjectAction(context);
        }

        public IAction Burn { get; private set; }

        public IAction Erase { get; private set; }

        public IAction Eject { get; private set; }
    }
}
