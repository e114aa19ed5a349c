// Stand-in for the WinRT Store package and launcher APIs (Windows.ApplicationModel.Package,
// Windows.Management.Deployment.PackageManager, Windows.ApplicationModel.Core.AppListEntry,
// Windows.System.Launcher). This machine has no Store: no package is installed, no app entry
// starts and no package can handle a URI.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.ApplicationModel;

namespace Windows.ApplicationModel
{
    public enum PackageSignatureKind
    {
        None,
        Developer,
        Enterprise,
        Store,
        System,
    }

    public sealed class PackageId
    {
        public string FamilyName { get; set; }
    }

    public sealed class Package
    {
        public PackageSignatureKind SignatureKind { get; set; }
        public bool IsFramework { get; set; }
        public PackageId Id { get; set; }
        public string InstalledPath { get; set; }

        public Task<IReadOnlyList<Windows.ApplicationModel.Core.AppListEntry>> GetAppListEntriesAsync()
        {
            return Task.FromResult<IReadOnlyList<Windows.ApplicationModel.Core.AppListEntry>>(new Windows.ApplicationModel.Core.AppListEntry[0]);
        }
    }
}

namespace Windows.ApplicationModel.Core
{
    public sealed class AppListEntry
    {
        public Task<bool> LaunchAsync()
        {
            // Always false here; Windows starts the app and reports whether it did.
            return Task.FromResult(false);
        }
    }
}

namespace Windows.Management.Deployment
{
    public sealed class PackageManager
    {
        public IEnumerable<Package> FindPackagesForUser(string userSecurityId)
        {
            return new Package[0];
        }

        public IEnumerable<Package> FindPackagesForUser(string userSecurityId, string packageFamilyName)
        {
            return new Package[0];
        }
    }
}

namespace Windows.System
{
    public enum LaunchQuerySupportType
    {
        Uri,
        UriForResults,
    }

    public enum LaunchQuerySupportStatus
    {
        Available,
        AppNotInstalled,
        AppUnavailable,
        NotSupported,
        Unknown,
    }

    public static class Launcher
    {
        /// <summary>
        /// Always AppNotInstalled here, whatever the URI or family name; Windows answers from the
        /// apps registered for the URI.
        /// </summary>
        public static Task<LaunchQuerySupportStatus> QueryUriSupportAsync(Uri uri, LaunchQuerySupportType launchQuerySupportType, string packageFamilyName)
        {
            return Task.FromResult(LaunchQuerySupportStatus.AppNotInstalled);
        }
    }
}
