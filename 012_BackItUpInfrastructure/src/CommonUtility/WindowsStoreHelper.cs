/*
 * Opens a Store product for the current user. If a package of the given family is installed and
 * has an app list entry, that app is launched; otherwise the Store page for the product ID is
 * opened through the ms-windows-store protocol.
 */
using BackItUp.NLogger;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Utilities.Extensions;
using Windows.ApplicationModel;
using Windows.Management.Deployment;

namespace BackItUp.Infrastructure.CommonUtility
{
    public static class WindowsStoreHelper
    {
        public const string PackageName_TV1001 = "EllemexAG.2865529E44138_k5ye2zvjqqeaw";
        public const string ID_TV1001 = "9NF33JPHSQ14";

        private const string MS_STORE_PROTOCOL = "ms-windows-store://pdp/?productid={0}&cid=Ellemex_BIU";

        public static async Task OpenAppInStoreAsync(string packageFamilyName, string id)
        {

            bool installedApp = false;

            var packageManager = new PackageManager();
            var allDeployedPackages = packageManager.FindPackagesForUser(string.Empty, packageFamilyName);
            if (!allDeployedPackages.IsNullOrEmpty())
            {
                // Only the first package found and its first app list entry are used.
                var package = allDeployedPackages.FirstOrDefault();
                if (null != package)
                {
                    var appListEntries = await package.GetAppListEntriesAsync();
                    var appListEntry = appListEntries.FirstOrDefault();
                    if (null != appListEntry)
                    {
                        installedApp = true;
                        //Launch installed app
                        await appListEntry.LaunchAsync();
                    }

                }
            }

            if(!installedApp)
            {
                // The product ID is put into the {0} slot of the protocol template.
                var storeUri = string.Format(MS_STORE_PROTOCOL, id);
                Process.Start(storeUri);

            }
        }
    }
}
