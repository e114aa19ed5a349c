// Stand-in for the COM class NOSProductRegistrationLib.NOSMarketingRegistrationClass. There is no
// registration service here: the dialog is never due, and showing it does nothing.
namespace NOSProductRegistrationLib
{
    public class NOSMarketingRegistrationClass : INOSMarketingRegistration
    {
        public bool ShouldDialogBeShown()
        {
            return false;
        }

        public void ShowDialog(ref _RemotableHandle parentWindow)
        {
        }
    }
}
