/*
 * A publish operation shown under the export-to-file string, with its own icon and a bindable list
 * of export types. Its owning PublishViewModel is passed to the base PublishOperation. Size
 * estimation and drive-information updates do nothing here.
 */
using System;
using System.ComponentModel;
using Ellemex.Library.Extensions;
using Elnolin.Resources;
using Elnolin.Sdk.Contracts;
using Elnolin.Sdk.Localizations;

namespace Elnolin.ViewModels
{
    public class PublishFolderOperation : PublishOperation
    {
        public PublishFolderOperation(PublishViewModel owner)
            : base(owner)
        {
            // Wraps every ExportType enum value in a collection view that the UI can bind to and
            // use to track the current selection.
            ExportTypes = CollectionViewExtensions.CreateViewFromEnum(typeof(ExportType));
        }

        public override string DisplayName
        {
            get { return Strings.IDS_EXPORT_TO_FILE; }
        }

        public override Uri IconUri
        {
            // A pack URI pointing to an icon resource in another assembly; each get builds a new
            // Uri.
            get { return new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_Export_32.png"); }
        }

        /// <summary>
        /// Disabled and hover states reuse the normal icon, so the image stays the same across
        /// states.
        /// </summary>
        public override Uri IconDisabledUri
        {
            get { return IconUri; }
        }

        public override Uri IconHoverUri
        {
            get { return IconUri; }
        }

        public ICollectionView ExportTypes { get; private set; }

        public override bool CanPublish()
        {
            return false;
        }

        protected override void Publish()
        {
            throw new NotImplementedException();
        }

        public override bool CanCancel()
        {
            return false;
        }

        public override void Cancel()
        {
            throw new NotImplementedException();
        }

        public override void UpdateEstimatedSize()
        {
            // No need
        }

        public override void UpdateDriveInfo()
        {
            // No need
        }
    }
}
