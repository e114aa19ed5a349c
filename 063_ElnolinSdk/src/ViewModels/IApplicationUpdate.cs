/*
 * Offers one update check, whose boolean is passed as overrideSettings.
 */
namespace Elnolin.Sdk.ViewModels
{
    public interface IApplicationUpdate
    {
        void CheckForUpdates(bool overrideSettings);
    }
}
