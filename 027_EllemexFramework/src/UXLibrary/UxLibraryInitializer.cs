using Ellemex.Framework.Toolkit;
using Ellemex.Framework.Wpf;

namespace Ellemex.Framework.UXLibrary
{
    /// <summary>
    /// The UX library's own start-up step, parent of the other library steps.
    /// </summary>
    public class UxLibraryInitializer : EllemexWpfInitializerBase
    {
        protected override void OnStartupImpl()
        {
            base.OnStartupImpl();
            Logger.Debug("UX library started");
        }
    }
}
