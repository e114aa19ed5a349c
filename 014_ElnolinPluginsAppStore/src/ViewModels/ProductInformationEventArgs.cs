/*
 * Carries a local file path and a ProductInformation to ProductDownloaded and ProductInstalled
 * handlers. Both values are set once in the constructor, and neither is checked for null.
 */
namespace Elnolin.Plugins.AppStore.ViewModels
{
    using System;

    public class ProductInformationEventArgs : EventArgs
    {
        public ProductInformationEventArgs(string localPath, ProductInformation productInformation)
        {
            LocalPath = localPath;
            ProductInformation = productInformation;
        }

        /// <summary>
        /// Gets local path of installation file.
        /// </summary>
        public string LocalPath { get; private set; }

        /// <summary>
        /// Gets information of installation package.
        /// </summary>
        public ProductInformation ProductInformation { get; private set; }
    }
}
