/*
 * Declares the asset-side codes for add status, deletion, add errors, asset kinds, audio fades and
 * labels, plus interfaces for effect assets, media assets and the library. ILibrary turns file
 * paths and effect identities into AssetId values. Its Serialize output is the same Group type
 * that DeserializeAsync takes back.
 */
using System;
using System.Collections.Generic;
using SelleVan.Common;
using SelleVan.AssetsManager;
using SelleVan.AssetsManager.Serialization;
using SelleVan.Editing.Interface;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan.Assets.Interface
{
    public enum AddMediaAssetStatus
    {
        ProgressChanged,
        Completed
    }

    /// <summary>
    /// Standard is an alias of AssetDeleted (value 1), not a third action, so a switch may list
    /// only one of the two names.
    /// </summary>
    public enum AssetDeleteActions
    {
        AssetFileDeleted,
        AssetDeleted,
        // 040's name: the asset itself is removed from the library.
        Standard = AssetDeleted,
    }

    /// <summary>
    /// NoError is 0 and the rest count up from 1 in declaration order, so inserting a member
    /// renumbers those after it; AddAssetOpenFailed is 10 and AssetAddErrCode_CanNotCreateFolder is
    /// 11.
    /// </summary>
    public enum AssetAddErrCode
    {
        NoError = 0,
        NotExist,
        NotSupport,
        InternalError,
        LackQuickTimeDecoder,
        ProtectedByDRM,
        LicenseUpdateRequired,
        LimitationActiveRequired,
        NoAudioSupport,
        UnknowAudioFormat,
        AddAssetOpenFailed,
        AssetAddErrCode_CanNotCreateFolder,
    }

    /// <summary>
    /// One bit per kind, so kinds combine with | and are tested with &amp;. Values up to
    /// CompositeObject (65536) equal those of MediaTypes, but from 131072 up the same numbers name
    /// other kinds there, so casts between the two match only up to CompositeObject.
    /// </summary>
    [Flags]
    public enum AssetType
    {
        None = 0,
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
        /// All is 255, the eight lowest bits; transitions, templates, Scene and every higher kind
        /// are also outside it.
        /// </summary>
        All = Video | Image | Audio | Graphics | Music | VideoEffect | AudioEffect | Text, //don't contain video group and audio group
        // 040's names of the same kinds.
        AudioFile = Audio,
        MusicBackground = Music,
        EffectVideo = VideoEffect,
        EffectAudio = AudioEffect,
        CompositEffect = CompositeObject,
        // Kinds 040 tests for that no asset of this model has (no MediaTypes counterpart).
        ColorBoard = 131072,
        HeadPortrait = 262144,
        MultiImage = 524288,
        MovieCompilationEffect = 1048576,
        TextAudio = 2097152,
        // 040's names of the same kinds.
        VIDEO = Video,
        Photo = Image,
        PHOTO = Image,
        /// <summary>
        /// Transition is 768, the union of both transition bits, so HasFlag(Transition) needs both
        /// bits while (x &amp; Transition) != 0 matches either one.
        /// </summary>
        Transition = VideoTransition | AudioTransition,
        // 040's other kinds (no MediaTypes counterpart).
        Gif = 4194304,
        GrayImage = 8388608,
        BackgroundVideo = 16777216,
        AudioChain = 33554432,
        AudioTonePitcher = 67108864,
        MetaAudio = 134217728,
        Looptitle = 268435456,
    }

    /// <summary>
    /// Not a flags enum, yet FadeInAndFadeOut = 3 equals FadeIn | FadeOut numerically; CrossFade =
    /// 4 is a separate kind.
    /// </summary>
    public enum AudioFadeType
    {
        None = 0,
        FadeIn = 1,
        FadeOut = 2,
        FadeInAndFadeOut = 3,
        CrossFade = 4,
        AudioFadeTypeNone = None,
    }

    /// <summary>
    /// An effect has both an AssetId and a NeeGuid plus SubId pair, the pair
    /// ILibrary.GetEffectAssetId turns into an AssetId.
    /// </summary>
    public interface IEffectAsset
    {
        AssetId ID { get; }
        AssetType Type { get; }
        Guid NeeGuid { get; }
        int SubId { get; }
        string Name { get; }
        FrameSource ThumbnailSource { get; }
        bool IsFavorite { get; set; }
        string DraggingCustomName { get; set; }
        AudioFadeType AudioFadeType { get; }
        /// <summary>
        /// Values are typed as object under int keys, so readers must know each key's runtime type
        /// before casting.
        /// </summary>
        Dictionary<int,object> PropertySet { get; }
        bool IsEffectTemplate { get; }// for easy mode
        void AddCustomEffect(string name);
    }

    public enum LabelType
    {
        /// <summary>
        /// Transparent is 0 and so the default; Brush_A to Brush_J follow as 1 to 10.
        /// </summary>
        Transparent=0,
        Brush_A,
        Brush_B,
        Brush_C,
        Brush_D,
        Brush_E,
        Brush_F,
        Brush_G,
        Brush_H,
        Brush_I,
        Brush_J
    }

    public interface IMediaAsset
    {
        AssetId ID {get;}
        AssetType Type {get;}
        string Name {get;}
        string FullName{get;}
        string CheckSum {get;}
        FrameSource ThumbnailSource {get;}
        long Duration { get; }//microseconds
        long VideoStreamDuration { get; }//microseconds
        long AudioStreamDuration { get; }//microseconds
        long MediaDuration { get; }//microseconds
        int VideoStreamIndex { get; }//default is the first one
        int AudioStreamIndex { get; set; }//default is the first one
        int ImageStreamIndex { get; }//default is the first one
        bool HasAudioStream { get; }//If the media(video) have audio definitely 
        int AudioStreamCount { get; }
        IList<int> AudioStreamIndexList { get; }
        bool IsSlideShow { get; }
        System.Collections.ObjectModel.Collection<AssetId> SlidesList { get; }
        long MarkIn {get;}
        long MarkOut { get; }
        int Orientation { get; }//It should be the Exif flag
        int ColorDepth { get; }//Only for image, undefined for video
        string AITags { get; set; }
        string Faces { get; set; }
        string Place { get; set; }
        List<string> ListAITags { get; set; }
        List<string> ListFaceNames { get; set; }
        List<string> ListPlaces { get; set; }
        LabelType Label2 { get; }
        int ReferenceCount { get; set; }
        long FileSize { get; }
        DateTime LastWriteTime { get; }
        SelleVan.Common.VMDResolution Resolution { get; }
        SelleVan.Common.VMDAspectRatio AspectRatio { get; }
        SelleVan.Common.VMDSampleFormat SampleFormat { get; }
        SelleVan.Common.VMDFrameRate FrameRate { get; }
        SelleVan.Common.VMDSamplingRate SamplingRate { get; }
        SelleVan.Common.VMDAudioChannel AudioChannel { get; }
        SelleVan.Common.VMDFrameStruct FrameStruct { get; }
        SelleVan.Common.VMDStreamFormat StreamFormat { get; }
        SelleVan.Common.VMDStreamFormat AudioStreamFormat { get; }
        Int64 VideoBitrate { get; }
        Int64 AudioBitrate { get; }
        SelleVan.Common.VMDMimeType MimeType { get; }
        Double Rotation {get;}
    }

    /// <summary>
    /// Dispose is a plain method here, since ILibrary does not extend IDisposable, so a using block
    /// cannot manage an ILibrary reference.
    /// </summary>
    public interface ILibrary
    {
        LibraryId ID { get; }
        void Initialize();
        AssetId GetEffectAssetId(Guid neeGuid, int subId);
        AssetId GetMediaAsset(string filePath);
        AssetId GetHiddenAsset(string filePath);
        AssetId GetSameMediaAsset(AssetId id);
        
        Guid AddMediaAssetAsync(IList<string> filePaths, bool canUndo);

        /// <summary>
        /// Adds the user's favourite files to the library.
        /// </summary>
        void AddFavoriteFiles();
        List<Group> Serialize();
        /// <summary>
        /// Takes the Group list that Serialize returns and, like AddMediaAssetAsync, answers with a
        /// Guid rather than with assets.
        /// </summary>
        Guid DeserializeAsync(IList<Group> mediaFileGroups);
        void CopyMediaAssets(ILibrary sourceLibrary);
        void Dispose();
        void SyncFavorites();
        AssetId GetAssetWithoutAddCategory(string filePath);
    }
}
