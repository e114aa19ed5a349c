using System;
using System.Collections.Generic;

namespace SelleVan.Assets
{
    #region interface

    /// <summary>
    /// Asset in the Library
    /// </summary>
    public interface IAsset
    {
        /// <summary>
        ///  AssetType
        /// </summary>
        Interface.AssetType AssetType { get; }
        /// <summary>
        ///  Thumbnail
        /// </summary>
        Thumbnail Thumbnail { get; }
        /// <summary>
        ///  IsFavorite
        /// </summary>
        bool IsFavorite { get; }
    }

    /// <summary>
    /// Asset interface with a file name for effect. in the Library
    /// </summary>
    public interface IEffectFile : IAsset
    {
        /// <summary>
        /// Get name for the file.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Get effect group name for the file.
        /// </summary>
        string GroupName { get; }
        /// <summary>
        /// Get effect sub-group name for the file.
        /// </summary>
        string SubGroupName { get; }

        /// <summary>
        /// Get the effect's GUID.
        /// </summary>
        System.Guid NEEGuid { get; }
        /// <summary>
        /// Get a specific value from a corresponding property set.
        /// </summary>
        System.Collections.Generic.IEnumerable<IEffectProperty> PropertySet { get; }
    }

    /// <summary>
    /// Revision interface property.
    /// </summary>
    public interface IEffectProperty
    {
        /// <summary>
        /// Get effect index
        /// </summary>
        int Index { get;}
        /// <summary>
        /// Get effect value
        /// </summary>
        object Value { get; }
    }
    #endregion
}
