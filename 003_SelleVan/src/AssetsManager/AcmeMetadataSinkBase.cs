/*
 * Gives asset metadata sinks stored CategoryType, MediaType and Format values plus default
 * members. AssetList, SetMetadata, New and Done throw NotImplementedException unless a subclass
 * overrides them, while SetEnabled does nothing. IdentifyMatch lets subclasses compare metadata
 * keys without regard to case.
 */
using System;
using System.Collections.Generic;
using SelleVan.Common;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// Base class of the sinks that receive asset metadata.
    /// </summary>
    internal abstract class AcmeMetadataSinkBase : IAcmeMetadataSink
    {
        private CategoryType _categoryType;
        private MediaTypes _mediaType;
        private AssetFormat _assetFormat;

        public virtual IList<Asset> AssetList
        {
            // Reading AssetList on a sink that does not override it always throws.
            get { throw new NotImplementedException("No Asset created."); }
        }

        public virtual CategoryType CategoryType
        {
            get { return _categoryType; }
            set { _categoryType = value; }
        }

        public virtual MediaTypes MediaType
        {
            get { return _mediaType; }
            set { _mediaType = value; }
        }

        public virtual AssetFormat Format
        {
            get { return _assetFormat; }
            set { _assetFormat = value; }
        }

        public virtual void SetMetadata(string identify, object value)
        {
            throw new NotImplementedException();
        }

        public virtual void New(Guid guid)
        {
            throw new NotImplementedException();
        }

        public virtual bool Done()
        {
            throw new NotImplementedException();
        }

        public virtual void SetEnabled(bool enabled)
        {
        }

        /// <summary>
        /// The comparison is ordinal and case-insensitive, so "absolutepath" matches
        /// "AbsolutePath"; a null identify matches only a null expected.
        /// </summary>
        protected static bool IdentifyMatch(string identify, string expected)
        {
            return string.Compare(identify, expected, StringComparison.OrdinalIgnoreCase) == 0;
        }
    }
}
