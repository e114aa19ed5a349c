/*
 * Collects movie-wizard templates from metadata callbacks and groups configurations under theme
 * assets. New looks for a theme already in the list with the given GUID, otherwise creates one and
 * lists it at once, and then starts a fresh configuration for that GUID. SetMetadata routes each
 * key either to the asset (name, category, author, package, sort priority, portrait flag) or to
 * the configuration (aspect ratio, HD flag, default menu, template file, label, thumbnail). Done
 * attaches the configuration to the asset, so one asset can gather several configurations over
 * repeated New/Done rounds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SelleVan.Assets.Interface;
using SelleVan.Common;

namespace SelleVan.AssetsManager
{
    internal class MovieThemesCreator : AcmeMetadataSinkBase
    {
        public MovieThemesCreator()
        {
            base.CategoryType = CategoryType.MovieWizardTemplate;
        }
        public override IList<Asset> AssetList
        {
            get
            {
                return _assetList;
            }
        }

        public override void SetMetadata(string identify, object value)
        {
            // Once the configuration has been discarded, every later key in the round is ignored,
            // including keys that belong to the asset.
            if (_currentAsset == null || _config == null)
            {
                return;
            }
            if (AcmeMetadataSinkBase.IdentifyMatch(identify, "Category"))
            {
                _currentAsset.Category = Convert.ToString(value, CultureInfo.CurrentCulture);
            }
            else if (AcmeMetadataSinkBase.IdentifyMatch(identify, "Author"))
            {
                _currentAsset.Author = Convert.ToString(value, CultureInfo.CurrentCulture);
            }
            else if (AcmeMetadataSinkBase.IdentifyMatch(identify, VariantKeys.AspectRatio))
            {
                // The value must be an AspectRatio. The ratio is stored as a double, and the cast
                // keeps the division from being integer division: 4:3 gives 1.333…, 16:9 gives
                // 1.777…, and 9:16 gives 0.5625 and also marks the theme as portrait.
                switch ((AspectRatio)value)
                {
                    case AspectRatio.IsAspectRatio4X3:
                        _config.AspectRatio = (double)4 / 3;
                        break;
                    case AspectRatio.IsAspectRatio16X9:
                        _config.AspectRatio = (double)16 / 9;
                        break;
                    case AspectRatio.IsAspectRatio9X16:
                        _config.AspectRatio = (double)9 / 16;
                        _currentAsset.IsPortrait = true;
                        break;
                    default:
                        // Any other aspect discards the configuration. SetMetadata then returns
                        // early for the rest of this round, and Done adds nothing.
                        _config = null;
                        break;
                }
            }
            else if (AcmeMetadataSinkBase.IdentifyMatch(identify, VariantKeys.Performance))
            {
                // Only PerformanceHigh counts as HD; every other quality sets IsHd to false.
                if ((PerformanceQuality)value == PerformanceQuality.PerformanceHigh)
                {
                    _config.IsHd = true;
                }
                else
                {
                    _config.IsHd = false;
                }
            }
            else if (AcmeMetadataSinkBase.IdentifyMatch(identify, "DefaultAuthoringMenu"))
            {
                _config.DefaultAuthoringMenu = Convert.ToString(value, CultureInfo.CurrentCulture);
            }
            else if (AcmeMetadataSinkBase.IdentifyMatch(identify, "AbsolutePath"))
            {
                _config.TemplateFile = Convert.ToString(value, CultureInfo.CurrentCulture);
            }
            else if (AcmeMetadataSinkBase.IdentifyMatch(identify, "Name"))
            {
                _currentAsset.Name = Convert.ToString(value, CultureInfo.CurrentCulture);
            }
            else if (AcmeMetadataSinkBase.IdentifyMatch(identify, "Lable"))
            {
                _config.Label = Convert.ToString(value, CultureInfo.CurrentCulture);
            }
            else if (AcmeMetadataSinkBase.IdentifyMatch(identify, "ThumbnailFile"))
            {
                string thumbnailFile = Convert.ToString(value, CultureInfo.CurrentCulture);
                FrameSource frameSource = new FrameSource(thumbnailFile);
                _config.Thumbnail = frameSource;
            }
            else if (AcmeMetadataSinkBase.IdentifyMatch(identify, "PackageAffiliation"))
            {
                int packageAffiliation = Convert.ToInt32(value, CultureInfo.CurrentCulture);
                _currentAsset.PackageAffiliation = packageAffiliation;
            }
            else if (AcmeMetadataSinkBase.IdentifyMatch(identify, "SortPriority"))
            {
                // The value is parsed with the current culture, so a text value must use that
                // culture's decimal separator.
                double SortPriority = Convert.ToDouble(value, CultureInfo.CurrentCulture);
                this._currentAsset.SortPriority = SortPriority;
            }
        }
        public override void New(Guid guid)
        {
            _currentAsset = GetExistingAsset(guid);
            if (_currentAsset == null)
            {
                // The asset is listed before any metadata arrives and keeps the placeholder name
                // "Dummy" unless a Name key follows. It stays in the list even if its
                // configuration is later discarded.
                _currentAsset = new MovieThemeAsset("Dummy");
                _assetList.Add(_currentAsset);
            }

            // Each New gets its own configuration tagged with the GUID, even when the asset was
            // reused.
            _config = new MovieThemeConfig();
            _config.Guid = guid;
        }
        public override bool Done()
        {
            SaveConfigToAsset();
            return true;
        }
        public override void SetEnabled(bool enabled)
        {
            if (this._currentAsset != null)
            {
                this._currentAsset.CanUse = enabled;
            }
        }
        private void SaveConfigToAsset()
        {
            if (_config != null && _currentAsset != null)
            {
                _currentAsset.AddConfiguration(_config);
            }
        }
        /// <summary>
        /// Linear search by Guid; every list entry is treated as a MovieThemeAsset.
        /// </summary>
        private MovieThemeAsset GetExistingAsset(Guid guid)
        {
            foreach (Asset asset in _assetList)
            {
                MovieThemeAsset movieThemeAsset = asset as MovieThemeAsset;
                if (movieThemeAsset.Guid == guid)
                {
                    return movieThemeAsset;
                }
            }
            return null;
        }

        private IList<Asset> _assetList = new List<Asset>();
        private MovieThemeAsset _currentAsset;
        private MovieThemeConfig _config;
    }
}
