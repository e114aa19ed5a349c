// Stand-in for the COM interface NOSProductRegistrationLib.INOSMarketingRegistration (product
// registration dialog).
namespace NOSProductRegistrationLib
{
    public interface INOSMarketingRegistration
    {
        bool ShouldDialogBeShown();

        void ShowDialog(ref _RemotableHandle parentWindow);
    }
}
