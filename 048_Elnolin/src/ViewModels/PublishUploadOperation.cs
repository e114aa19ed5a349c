using System;
using System.Linq;
using Elnolin.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Dialogs;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Uploads the items of the upload screen to the community (social network) service. No part holds a client for
    /// that service and its address is named nowhere, so every upload ends the way the code reports an unreachable
    /// service: the "community server is not responding" message; nothing is uploaded. While it runs,
    /// PublishStatusViewModel.IsUploading is set (the upload screen refuses a second upload and warns on closing).
    /// </summary>
    public class PublishUploadOperation : PublishOperation
    {
        private readonly Lazy<PublishStatusViewModel> lazyPublishStatusViewModel = CompositionHelper.Default.Container.GetExport<PublishStatusViewModel>();

        public PublishUploadOperation(PublishViewModel owner)
            : base(owner)
        {
        }

        public override string DisplayName
        {
            get { return Strings.IDS_UPLOAD_TO_COMMUNITY; }
        }

        public override Uri IconUri
        {
            get { return new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_UploadToCommunity_32.png"); }
        }

        public override Uri IconDisabledUri
        {
            get { return new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_UploadToCommunity_disabled_32.png"); }
        }

        public override Uri IconHoverUri
        {
            get { return new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_UploadToCommunity_32_hover.png"); }
        }

        public override bool CanPublish()
        {
            return !lazyPublishStatusViewModel.Value.IsUploading && Owner.ItemsSource.Any();
        }

        protected override void Publish()
        {
            if (!CanPublish() || !Owner.PreemptiveCheck(null))
            {
                return;
            }

            var status = lazyPublishStatusViewModel.Value;
            status.IsUploading = true;
            try
            {
                // The community service can't be reached (no client, no address): the upload fails as the code
                // reports an unreachable server.
                UXMessageBox.Show(Strings.IDS_UPLOAD_TO_COMMUNITY_ERROR_COMMUNITYSERVERNOTRESPONDING);
            }
            finally
            {
                status.IsUploading = false;
            }
        }

        /// <summary>
        /// An upload ends within Publish, so there is never one left to cancel.
        /// </summary>
        public override bool CanCancel()
        {
            return false;
        }

        public override void Cancel()
        {
        }

        /// <summary>
        /// An upload has no local result whose size could be estimated.
        /// </summary>
        public override void UpdateEstimatedSize()
        {
        }

        /// <summary>
        /// An upload writes to no local drive.
        /// </summary>
        public override void UpdateDriveInfo()
        {
        }
    }
}
