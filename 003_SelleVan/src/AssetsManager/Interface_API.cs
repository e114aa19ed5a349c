/*
 * Declares asset manager codes and contracts: media kind bits, category, favorite, mode and
 * decoder codes, a metadata sink, XML reading and favorite saving hooks, a tree parent link, a
 * dialog check and an async loader. The numbers that matter are the bits shared with AssetType and
 * the hexadecimal category codes.
 */
using System;
using System.Collections.Generic;

using SelleVan.AssetsManager.Serialization;
using SelleVan.AssetsManager.AssetsLoader;
using SelleVan.Utilities;
using SelleVan.Common;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// Contain all the supported assets types
    /// </summary>
    [Flags]
    public enum MediaTypes
    {
        None = 0,
        Undefine = None,
        Video = 1,
        Image = 2,
        Audio = 4,
        Graphics = 8, //ClipArt
        Music = 16, //i.e. BGM
        VideoEffect = 32,
        AudioEffect = 64,
        Text = 128,
        VideoTransition = 256,
        AudioTransition = 512,
        VideoGroup = 1024,
        AudioGroup = 2048,
        MovieWizardTemplate = 4096,
        Scene = 8192,
        PictureInPictureTemplate = 16384,
        Placeholder = 32768,
        CompositeObject = 65536,
        /// <summary>
        /// All is 255, the same eight bits as AssetType.All.
        /// </summary>
        All = Video | Image | Audio | Graphics | Music | VideoEffect | AudioEffect | Text, //don't contain movie wizards
        // 040's other kinds (no AssetType counterpart).
        GraphEffect = 131072,
        GraphPlusEffect = 262144,
        Title = 524288,
        Transition = 1048576,
    }

    /// <summary>
    /// Codes are explicit hex, MediaFile 1 to Background 12, so they differ from
    /// SelleVan.Assets.New.CategoryType, where Video is 0 and Background is 13.
    /// </summary>
    public enum CategoryType
    {
        Unknown = 0x0,
        MediaFile = 0x1,
        Graphics = 0x2,
        Music = 0x3,
        VideoEffect = 0x4,
        AudioEffect = 0x5,
        Text = 0x6,
        Transition = 0x7,
        MovieWizardTemplate = 0x8,
        SampleFile = 0x9,
        GraphicObject = 0x0A,
        PictureInPictureTemplate = 0x0B,
        Background = 0x0C,
        // 040's names of the same categories.
        ClipArt = Graphics,
        Effect = VideoEffect,
        Theme = MovieWizardTemplate,
        // 040's other categories: recently opened files; property templates.
        RecentlyFiles = 0x0D,
        Property = 0x0E,
    }

    public enum FavoriteType
    {
        /// <summary>
        /// Unknown is -1 so that Video can be 0; default(FavoriteType) is therefore Video, not
        /// Unknown.
        /// </summary>
        Unknown = -1,
        Video = 0,
        Audio = 1,
        Picture = 2,
        Effect = 3,
        Text = 4,
        Transition = 5,
        ClipArt = 6,
        Backgrounds = 7,
    }

    public enum SupportMode
    {
        AdvancedMode,
        EasyMode
    }
    
    public enum ExternalDecoder
    {
        None,
        QuickTime,
    }

    public delegate void FileChangedHandler(object sender, FileChangedEventArgs e);

    public interface IAcmeMetadataSink
    {
        /// <summary>
        /// Values arrive as object under a string identifier, so producer and sink must agree on
        /// each identifier's type.
        /// </summary>
        void SetMetadata(string identify, object value);
        void New(Guid guid);
        Boolean Done();
        void SetEnabled(bool enabled);

        IList<Asset> AssetList { get; }
        CategoryType CategoryType { get; set; }
        MediaTypes MediaType { get; set; }
        AssetFormat Format { get; set; }
    }

    internal interface IXmlDeserializeble
    {
        void ReadXml(System.Xml.XmlReader reader);
    }

    internal interface IFavorite
    {
        FavoriteData GetDataForSave();
        void SetFavoriteInternal(bool isFavorite);
    }

    public interface IXmlNodeTree
    {
        IXmlNodeTree Parent { get; set; }
    }

    #region Custom Messagebox Dialog
    public interface ICallbackDialog
    {
        bool CheckResult(string fileName);
    }
    
    #endregion
}

namespace SelleVan.AssetsManager.AssetsLoader
{
    internal interface ILoader
    {
        /// <summary>
        /// Uses the BackgroundWorker completion delegate, so handlers read Error, Cancelled and
        /// Result from RunWorkerCompletedEventArgs.
        /// </summary>
        event System.ComponentModel.RunWorkerCompletedEventHandler LoadCompleted;
       
        void LoadAsync();
    }
}
