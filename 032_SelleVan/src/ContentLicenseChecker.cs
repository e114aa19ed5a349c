using SelleVan.Common;

namespace SelleVan
{
    /// <summary>
    /// Checks the licences of installed content; released when the program ends (App.OnExit).
    /// Nothing in the parts starts a check, so there is nothing to release.
    /// </summary>
    public class ContentLicenseChecker : SingletonObject<ContentLicenseChecker>
    {
        public void DeInit()
        {
        }
    }
}
