using System.Windows.Navigation;
using BIUCore.Models;

namespace BackItUp.Modules.Backup.Controls
{
    public partial class SignInOutWindow
    {
        /// <summary>
        /// A page has loaded in the sign-in browser: OneDrive's sign-in ends on its redirect page,
        /// which carries the result.
        /// </summary>
        private void WebBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            if (onlineStorage.Type == OnlineTarget.OneDrive)
                HandleOneDriveLoadCompletedEvent(e);
        }
    }
}
