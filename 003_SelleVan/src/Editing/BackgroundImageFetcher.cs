/*
 * A metadata sink that scans library records one at a time for a background graphic whose aspect
 * ratio matches a target chosen from a numeric ratio. New clears the state for each record, and
 * SetMetadata fills in the aspect ratio, the path and the background flag. Done returns false to
 * stop the scan once all three match, and true to continue. ImagePath then holds the match. The
 * result-sink members are fixed values or do nothing.
 */
using SelleVan.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using SelleVan.AssetsManager;

namespace SelleVan.Editing
{
    sealed class BackgroundImageFetcher : IAcmeMetadataSink
    {
        private string _imagePath;
        private AspectRatio _aspectRatio;
        private AspectRatio _targetAr;
        private bool _isBackground;

        public BackgroundImageFetcher(double targetAspectRatio)
        {
            // Ratios below 1.4 pick 4:3 (about 1.33) and others pick 16:9 (about 1.78); for
            // example, 1.5 picks 16:9.
            if (targetAspectRatio < 1.4)
            {
                _targetAr = AspectRatio.Ratio_4To3;
            }
            else
            {
                _targetAr = AspectRatio.Ratio_16To9;
            }
        }

        public string ImagePath
        {
            get { return _imagePath; }
        }

        // IAcmeMetadataSink members.
        #region

        public void SetMetadata(string identify, object value)
        {
            if (IdentifyMatch(identify, VariantKeys.AspectRatio))
            {
                // Assumes the value is a boxed AspectRatio; any other type throws on the cast.
                _aspectRatio = (AspectRatio)value;
            }
            else if (IdentifyMatch(identify, "AbsolutePath"))
            {
                _imagePath = Convert.ToString(value, CultureInfo.InvariantCulture);
                // A path without this fixed substring is blanked, so Done cannot accept that
                // record.
                if (!_imagePath.Contains("031"))
                {
                    _imagePath = String.Empty;
                }
            }
            else if (IdentifyMatch(identify, "GraphicObjectType"))
            {
                // Case-insensitive; any other object type leaves the flag unchanged.
                if (IdentifyMatch(Convert.ToString(value, CultureInfo.InvariantCulture), "Backgrounds"))
                {
                    _isBackground = true;
                }
            }
        }

        #endregion

        public void New(Guid guid)
        {
            _aspectRatio = AspectRatio.AspectRatio_Unknown;
            _imagePath = null;
            _isBackground = false;
        }

        /// <summary>
        /// The return value is inverted: false means a match was found and the scan should stop.
        /// </summary>
        public bool Done()
        {
            if (_isBackground && _aspectRatio == _targetAr && !string.IsNullOrEmpty(_imagePath))
            {
                return false;       // We got what we want.
            }

            return true;            // Continue.
        }

        public void SetEnabled(bool enabled)
        {
            // Do nothing.
        }

        // IAcmeResultSink members.
        #region

        // Don't bother.
        public IList<Asset> AssetList
        {
            get
            {
                // Any read throws, whatever the caller expects.
                throw new InvalidOperationException("Don't bother me!");
            }
        }

        public CategoryType CategoryType
        {
            get
            {
                return CategoryType.GraphicObject;
            }

            // The setters discard values, so the getters keep returning GraphicObject and Image.
            set
            {
            }
        }

        public MediaTypes MediaType
        {
            get
            {
                return MediaTypes.Image;
            }

            set
            {
            }
        }

        public AssetFormat Format { get; set; }

        #endregion

        #region Copied form Common.KeyStrings

        /// <summary>
        /// Ordinal and case-insensitive; two nulls compare as equal.
        /// </summary>
        private static bool IdentifyMatch(string a, string b)
        {
            return string.Compare(a, b, StringComparison.OrdinalIgnoreCase) == 0;
        }

        #endregion
    }
}
