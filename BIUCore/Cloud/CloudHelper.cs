using System;
using BackItUp.OnlineService;
using BIUCore.Models;

namespace BIUCore.Cloud
{
    /// <summary>
    /// Addresses of the maker's cloud pages.
    /// </summary>
    public static class CloudHelper
    {
        /// <summary>The pages that the maker's link service leads to.</summary>
        public enum ShortenerUrlKeyword
        {
            OPEN_CLOUD_LINK,
            EllemexCloud,
            ForgotPasswordFlow,
            MobileBackupInstall,
            MyFiles,
            RegBackItUpHomeEmail
        }

        /// <summary>An account as two accounts are compared: its service and e-mail.</summary>
        public class CloudAccountComparedEntity
        {
            public string Email { get; set; }

            public OnlineTarget OnlineTarget { get; set; }
        }

        /// <summary>Whether both are the same account: the same service and the same e-mail, in any case.</summary>
        public static bool IsSimilarCloudAccount(CloudAccountComparedEntity cloud1, CloudAccountComparedEntity cloud2)
        {
            if (cloud1 == null || cloud2 == null)
                return false;
            return GetCloudNameByOnlineTarget(cloud1.OnlineTarget, null) == GetCloudNameByOnlineTarget(cloud2.OnlineTarget, null) &&
                string.Equals(cloud1.Email, cloud2.Email, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The provider whose interface the target's service speaks.</summary>
        public static CloudStorageProvider GetCloudProvider(OnlineTarget target)
        {
            switch (GetCloudNameByOnlineTarget(target, null))
            {
                case "OneDrive":
                    return CloudStorageProvider.OneDrive;
                case "Google Drive":
                    return CloudStorageProvider.GoogleDrive;
                case "Amazon Drive":
                    return CloudStorageProvider.AmazonDrive;
                case "Dropbox":
                    return CloudStorageProvider.Dropbox;
                default:
                    return CloudStorageProvider.Unknown;
            }
        }

        /// <summary>
        /// The name of the target's service; a custom WebDAV service is named by its host.
        /// </summary>
        public static string GetCloudNameByOnlineTarget(OnlineTarget target, string host)
        {
            switch (target)
            {
                case OnlineTarget.EllemexCloud:
                case OnlineTarget.Ellemex:
                case OnlineTarget.EllemexOnlineStorage:
                case OnlineTarget.BackItUp_Online:
                case OnlineTarget.Default:
                case OnlineTarget.OnlineTarget_EllemexCloud:
                    return "Ellemex Cloud";
                case OnlineTarget.OneDrive:
                case OnlineTarget.OneDriver:
                case OnlineTarget.OnlineTarget_OneDrive:
                    return "OneDrive";
                case OnlineTarget.GoogleDrive:
                case OnlineTarget.GoogleDriver:
                case OnlineTarget.Google:
                case OnlineTarget.OnlineTarget_GoogleDrive:
                    return "Google Drive";
                case OnlineTarget.AmazonCloud:
                case OnlineTarget.AmazonCloudDrive:
                case OnlineTarget.AmazonDrive:
                case OnlineTarget.AmazonDriver:
                case OnlineTarget.Amazon:
                case OnlineTarget.OnlineTarget_AmazonCloud:
                    return "Amazon Drive";
                case OnlineTarget.DropBox:
                case OnlineTarget.Dropbox:
                    return "Dropbox";
                case OnlineTarget.WebDav1and1:
                case OnlineTarget.OneAndOne:
                case OnlineTarget.OnlineTarget_WebDav_1and1:
                    return "1&1";
                case OnlineTarget.WebDavHiDrive:
                case OnlineTarget.HiDrive:
                case OnlineTarget.TCloudHiDrive:
                case OnlineTarget.OnlineTarget_WebDav_HiDrive:
                    return "HiDrive";
                case OnlineTarget.WebDavMagentaCLOUD:
                case OnlineTarget.MagentaCLOUD:
                case OnlineTarget.OnlineTarget_WebDav_MagentaCloud:
                    return "MagentaCLOUD";
                case OnlineTarget.WebDavpCloud:
                case OnlineTarget.pCloud:
                case OnlineTarget.OnlineTarget_WebDav_PCloud:
                    return "pCloud";
                case OnlineTarget.Qloud:
                case OnlineTarget.OnlineTarget_WebDav_Qloud:
                    return "Qloud";
                case OnlineTarget.YandexDisk:
                    return "Yandex.Disk";
                case OnlineTarget.BOXNET:
                    return "Box";
                default:
                    return string.IsNullOrEmpty(host) ? "WebDAV" : host;
            }
        }

        /// <summary>The local folder of the user's cloud files, whether or not anyone is signed in.</summary>
        public static string GetRootPath()
        {
            return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Ellemex Cloud");
        }

        /// <summary>
        /// The link-service address of the page; isSignedInUser asks for the page of the user
        /// signed in here rather than the sign-in page. Both are in the path, so the callers'
        /// "?email=" begins the query.
        /// </summary>
        public static string GetShortenerUrl(ShortenerUrlKeyword keyword, bool isSignedInUser)
        {
            return "https://www.vendor.example/redir.php/" + keyword + (isSignedInUser ? "/signedin" : string.Empty);
        }

        /// <summary>As above; withEmail adds the signed-in user's e-mail to the address.</summary>
        public static string GetShortenerUrl(ShortenerUrlKeyword keyword, bool isSignedInUser, bool withEmail)
        {
            string email = DataManager.MyCloudInstance.GetEmail();
            return GetShortenerUrl(keyword, isSignedInUser) + (withEmail && !string.IsNullOrEmpty(email) ? "?email=" + Uri.EscapeDataString(email) : string.Empty);
        }
    }
}
