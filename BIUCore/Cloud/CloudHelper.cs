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

        /// <summary>
        /// The link-service address of the page; isSignedInUser asks for the page of the user
        /// signed in here rather than the sign-in page.
        /// </summary>
        public static string GetShortenerUrl(ShortenerUrlKeyword keyword, bool isSignedInUser)
        {
            return "https://www.vendor.example/redir.php?keyword=" + keyword + (isSignedInUser ? "&signedin=1" : string.Empty);
        }
    }
}
