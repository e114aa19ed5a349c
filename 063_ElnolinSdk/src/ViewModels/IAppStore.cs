/*
 * Declares the store contract: navigating and loading store pages, purchasing, checking,
 * activating and inactivating serial numbers, and clearing product notifications. Alongside these
 * calls are events for activation changes, product purchase, download and install, and photobook
 * outcomes.
 */
using System;
using Ellemex.License;

namespace Elnolin.Sdk.ViewModels
{
    public interface IAppStore
    {
        event EventHandler<ActivationEventArgs> SerialNumberActivated;

        event EventHandler<ActivationEventArgs> SerialNumberInactivated;

        event EventHandler<ProductEventArgs> ProductPurchased;

        event EventHandler<ProductEventArgs> ProductDownloaded;

        event EventHandler<ProductEventArgs> ProductInstalled;

        event EventHandler<PhotobookPurchasedEventArgs> PhotobookPurchased;

        event EventHandler PhotobookCountryMismatch;

        /// <summary>
        /// requiresRunningNumber defaults to false, so callers may leave it out.
        /// </summary>
        void NavigateTo(WebLinkId topicId, int generationId, string xmlSnip, StoreLinkType linkType, bool requiresRunningNumber = false);

        void Load(WebLinkId topicId, int generationId, string xmlSnip);

        void Purchase(string productName, string pathForDownload, string license, bool needUpdated, bool isExtension, string cookies);

        bool CheckSerialNumber(string serialNumber);

        /// <summary>
        /// Unlike CheckSerialNumber, which returns a bool, Activate reports its outcome as an
        /// ILicenseSetup.Error value.
        /// </summary>
        ILicenseSetup.Error Activate(string serialNumber);

        void Inactivate(string serialNumber);

        /// <summary>
        /// Because the parameter is a params array, callers can pass any number of product ids,
        /// including none.
        /// </summary>
        bool RemoveProductNotification(params EllemexProductId[] productIds);

        void OnPhotobookPurchased(string referenceIds);

        void OnPhotobookCountryMismatch();

        void ShowUpdateInformation(string content);

        string GetPurchaseProductName(EllemexProductId id);
    }
}
