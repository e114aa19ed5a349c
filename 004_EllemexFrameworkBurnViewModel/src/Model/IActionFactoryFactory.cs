namespace Ellemex.Framework.Burn.ViewModel
{
    /// <summary>
    /// Creates the actions of one BurnContext.
    /// </summary>
    public interface IActionFactoryFactory
    {
        IActionFactory CreateActionFactory(BurnContext context);
    }
}
