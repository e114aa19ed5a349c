/*
 * Turns metadata callbacks into graphic-object assets of the image media type. New replaces the
 * current asset with an empty one and resets the remembered aspect ratio. SetMetadata then fills
 * that asset, and when an AbsolutePath resolves to a PNG picture in the media manager, the empty
 * asset is swapped for one built from that picture. Done appends the current asset to the list and
 * clears it, so each New must come before the metadata of its asset.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SelleVan.Assets.Interface;
using SelleVan.Common;

namespace SelleVan.AssetsManager
{
    internal class GraphicAssetCreator : AcmeMetadataSinkBase
    {
        private GraphicsAsset _currentAsset = null;
        /// <summary>
        /// Aspect ratio reported for the asset being read. It is kept outside the asset because the
        /// PNG branch replaces the asset object, and it is copied onto the new object there.
        /// </summary>
        private AspectRatio _currentAspect;
        private IList<Asset> _assetList = new List<Asset>();

        public GraphicAssetCreator()
        {
            this.CategoryType = CategoryType.GraphicObject;
            this.MediaType = MediaTypes.Image;
        }
        public override IList<Asset> AssetList
        {
            get
            {
                return this._assetList;
            }
        }
        /// <summary>
        /// Keys are checked in a fixed order, and at most one branch runs per call; a key that
        /// matches nothing is ignored. Values are converted with the invariant culture.
        /// </summary>
        public override void SetMetadata(string identify, object value)
        {
            if (AcmeMetadataSinkBase.IdentifyMatch(identify, VariantKeys.AspectRatio))
            {
                // The value must be an AspectRatio, or the cast throws. Anything other than 4:3 or
                // 16:9 is stored as Zero; for example, a 9:16 value becomes Zero, which
                // GraphicObjectProvider files under every format.
                AspectRatio aspect = (AspectRatio)value;
                if (aspect == AspectRatio.IsAspectRatio4X3)
                {
                    _currentAspect = AspectRatio.IsAspectRatio4X3;
                }
                else
                {
                    if (aspect == AspectRatio.IsAspectRatio16X9)
                    {
                        _currentAspect = AspectRatio.IsAspectRatio16X9;
                    }
                    else
                    {
                        _currentAspect = AspectRatio.Zero;
                    }
                }
            }
            else if (AcmeMetadataSinkBase.IdentifyMatch(identify, "AbsolutePath"))
            {
                string fullName = Convert.ToString(value, CultureInfo.InvariantCulture);
                // Only a PictureFile with a PNG MIME type replaces the current asset. Any other
                // lookup result leaves the empty asset from New in place.
                PictureFile picture = MediaAssetManager.Instant.TryGetMediaAsset(fullName, false) as PictureFile;
                if (picture != null && picture.MimeType.IsPng)
                {
                    _currentAsset = GraphicAssetCreator.CreateAssetByPNGPictureFile(picture);
                    // The aspect must arrive before AbsolutePath to be applied. This overwrites
                    // the 16:9 default set by CreateAssetByPNGPictureFile, and an aspect that
                    // arrives later is stored but never copied onto the asset.
                    _currentAsset.AspectRatio = _currentAspect;
                }
                // The path is recorded whether or not the file was a PNG.
                _currentAsset.AbsolutePath = fullName;
            }
            else if (AcmeMetadataSinkBase.IdentifyMatch(identify, "ThumbnailFile"))
            {
                string thumbnailFile = Convert.ToString(value, CultureInfo.InvariantCulture);
                FrameSource frameSource = new FrameSource(thumbnailFile);
                this._currentAsset.ThumbnailSource = frameSource;
                this._currentAsset.ThumbnailPath = thumbnailFile;
            }
            else if (AcmeMetadataSinkBase.IdentifyMatch(identify, "GraphicObjectType"))
            {
                string fileName = Convert.ToString(value, CultureInfo.InvariantCulture);
                this._currentAsset.GraphicTypeName = fileName;
            }
            else if (AcmeMetadataSinkBase.IdentifyMatch(identify, "Name"))
            {
                string displayName = Convert.ToString(value, CultureInfo.InvariantCulture);
                this._currentAsset.Name = displayName;
            }
            else if (AcmeMetadataSinkBase.IdentifyMatch(identify, "Category"))
            {
                string category = Convert.ToString(value, CultureInfo.InvariantCulture);
                this._currentAsset.GroupName = category;
            }
            else if (AcmeMetadataSinkBase.IdentifyMatch(identify, "PackageAffiliation"))
            {
                int packageAffiliation = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                this._currentAsset.PackageAffiliation = packageAffiliation;
            }
        }
        public override void New(Guid guid)
        {
            this._currentAsset = new GraphicsAsset(string.Empty);
            this._currentAspect = AspectRatio.Zero;
        }
        private void SaveCurrentAsset()
        {
            if (this._currentAsset != null)
            {
                this._assetList.Add(this._currentAsset);
                this._currentAsset = null;
            }
        }
        public override bool Done()
        {
            this.SaveCurrentAsset();
            return true;
        }
        /// <summary>
        /// Sets whether the current asset can be used; the call is ignored when no asset is open.
        /// </summary>
        public override void SetEnabled(bool enabled)
        {
            if (this._currentAsset != null)
            {
                this._currentAsset.CanUse = enabled;
            }
        }
        /// <summary>
        /// Copies size, stream format, colour depth, thumbnail and a file checksum from the
        /// picture. The aspect ratio always starts at 16:9 and is left for the caller to replace.
        /// Returns null for a null or non-PNG picture, a check the caller in this class has already
        /// made.
        /// </summary>
        private static GraphicsAsset CreateAssetByPNGPictureFile(PictureFile picture)
        {
            if (picture != null && picture.MimeType.IsPng)
            {
                return new GraphicsAsset(picture.FullName, picture.ThumbnailSource)
                {
                    CheckSum = AssetHelper.GetFileAssetCheckSum(picture.FullName, false),
                    Width = picture.Width,
                    Height = picture.Height,
                    AspectRatio = AspectRatio.IsAspectRatio16X9,
                    StreamFormat = picture.ImageFormat.StreamFormat,
                    ColorDepth = picture.ImageFormat.ColorDepth,
                };
            }
            return null;
        }
    }
}
