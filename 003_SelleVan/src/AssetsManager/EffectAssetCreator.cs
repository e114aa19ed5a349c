/*
 * Builds effect assets from a stream of metadata callbacks. New starts a fresh asset for a GUID,
 * SetMetadata fills its fields one key at a time, and Done adds it to the list unless an asset
 * with the same ID is already there. Content pan-and-zoom GUIDs get no asset, so SetMetadata and
 * Done do nothing for them. The current asset is the only state shared between calls, and it stays
 * set after Done until the next New.
 */
using System;
using System.Collections.Generic;
using SelleVan.Assets.Interface;
using System.Globalization;

namespace SelleVan.AssetsManager
{
    internal sealed class EffectAssetCreator : AcmeMetadataSinkBase
    {
        public override IList<Asset> AssetList
        {
            get
            {
                return _assetList;
            }
        }

        /// <summary>
        /// Keys are matched through IdentifyMatch in a fixed order, and each branch returns after
        /// its own assignment; a key that matches nothing is ignored. Text values are converted
        /// with the current culture.
        /// </summary>
        public override void SetMetadata(string identify, object value)
        {
            if (this._currentAsset == null)
            {
                return;
            }
            if (AcmeMetadataSinkBase.IdentifyMatch(identify, "Category"))
            {
                this._currentAsset.CategoryName = Convert.ToString(value, CultureInfo.CurrentCulture);
                return;
            }
            if (AcmeMetadataSinkBase.IdentifyMatch(identify, "Name"))
            {
                this._currentAsset.Name = Convert.ToString(value, CultureInfo.CurrentCulture);
                return;
            }
            if (AcmeMetadataSinkBase.IdentifyMatch(identify, "ThumbnailFile"))
            {
                string thumbnailFile = Convert.ToString(value, CultureInfo.CurrentCulture);
                // A thumbnail that cannot be loaded is only written to the console, so the asset
                // is still saved, just without a thumbnail source.
                try
                {
                    this._currentAsset.ThumbnailSource = new FrameSource(thumbnailFile);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
                return;
            }
            if (AcmeMetadataSinkBase.IdentifyMatch(identify, "TopCategory"))
            {
                this._currentAsset.TopCategoryName = Convert.ToString(value, CultureInfo.CurrentCulture);
                return;
            }
            if (AcmeMetadataSinkBase.IdentifyMatch(identify, "CategoryIsHidden"))
            {
                // The conversion is not guarded, so a value Convert.ToBoolean cannot read throws
                // out of this method.
                this._currentAsset.CategoryIsHidden = Convert.ToBoolean(value, CultureInfo.CurrentCulture);
            }
        }
        public override void New(Guid guid)
        {
            this._currentAsset = null;
            if (EffectGuids.IsContentPanAndZoom(guid))
            {
                return;
            }
            // The name starts as the placeholder "Dummy" and is replaced only if a Name key
            // arrives. MediaType is the value inherited from the base sink.
            this._currentAsset = new EffectAsset("Dummy", MediaType, guid);
            this._currentAsset.CategoryIsHidden = false;
        }
        public override bool Done()
        {
            this.SaveCurrentAsset();
            return true;
        }
        /// <summary>
        /// Duplicates are detected by ID, so for a GUID seen twice the first asset is kept and the
        /// later one, with its metadata, is dropped. Every list entry is treated as an EffectAsset.
        /// </summary>
        private void SaveCurrentAsset()
        {
            if (this._currentAsset != null)
            {
                foreach (Asset asset in _assetList)
                {
                    if ((asset as EffectAsset).ID == _currentAsset.ID)
                    {
                        return;
                    }
                }
                this._assetList.Add(this._currentAsset);
            }
        }
        private IList<Asset> _assetList = new List<Asset>();
        private EffectAsset _currentAsset;
    }
}
