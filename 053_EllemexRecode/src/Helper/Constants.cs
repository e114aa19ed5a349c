/*
 * Holds compile-time constants grouped in nested static classes: scan timing values, item property
 * names, DVD item metadata keys and type values, and transcoder option, configurator and
 * transcoder ids. Being const, each value is fixed at compile time and can serve in switch labels
 * and attribute arguments. The strings are matched exactly, so a changed spelling breaks any
 * lookup that uses it.
 */
namespace Ellemex.Recode.Helper
{
    internal static class Constants
    {
        public const int scanWaitBeforeProgressDlg = 1000; // 1 second

        /// <summary>
        /// If read in milliseconds like the constant above, 300 means a progress update about every
        /// third of a second.
        /// </summary>
        public const int scanProgressUpdateInterval = 300; 

        /// <summary>
        /// Names of the item properties that change together with the transcoder's values.
        /// </summary>
        public static class Member
        {
            public const string ENABLED = "Enabled";
            public const string QUALITY = "Quality";
            /// <summary>
            /// The word order is swapped: QUALITY_MIN is "MinQuality" and QUALITY_MAX is
            /// "MaxQuality", so match on the string, not on the constant's name.
            /// </summary>
            public const string QUALITY_MIN = "MinQuality";
            public const string QUALITY_MAX = "MaxQuality";
            public const string QUALITY_CAN_SET = "CanSetQuality";
            public const string QUALITY_IS_COMPRESSABLE = "IsCompressable";
            public const string COMPRESSION_RATIO = "CompressionRatio";
            public const string COMPRESSED_SIZE = "CompressedSize";
            public const string SIZE = "Size";
            public const string TARGET_DURATION = "TargetDuration";
        }

        /// <summary>
        /// Meta information keys of a DVD item.
        /// </summary>
        public static class MetaInfoMemberStrings
        {
            /// <summary>
            /// All four keys share the DvdItem.MetaData. prefix, and the type values below extend
            /// the ITEM_TYPE key; for example, ITEM_TYPE + ".Dvd" gives exactly CLASS_OBJECT_DVD.
            /// </summary>
            public const string ITEM_TYPE = "DvdItem.MetaData.Type";
            public const string ITEM_NAME = "DvdItem.MetaData.Name";
            public const string ITEM_SIZE = "DvdItem.MetaData.Size";
            public const string ITEM_DURATION = "DvdItem.MetaData.Duration";
        }

        /// <summary>
        /// Values of the item type meta information of a DVD item.
        /// </summary>
        public static class MetaInfoValues
        {
            public const string CLASS_OBJECT_DVD = "DvdItem.MetaData.Type.Dvd";
            public const string CLASS_OBJECT_MOVIE_CATEGORY = "DvdItem.MetaData.Type.MovieCategory";
            public const string CLASS_OBJECT_MENU_CATEGORY = "DvdItem.MetaData.Type.MenuCategory";
            public const string CLASS_OBJECT_EXTRA_CATEGORY = "DvdItem.MetaData.Type.ExtraCategory";
            public const string CLASS_OBJECT_TITLE = "DvdItem.MetaData.Type.Title";
            public const string CLASS_OBJECT_MULTIANGLE_TITLE = "DvdItem.MetaData.Type.MultiAngleTitle";
            public const string CLASS_OBJECT_ANGLE = "DvdItem.MetaData.Type.Angle";
            public const string CLASS_OBJECT_CHAPTER = "DvdItem.MetaData.Type.Chapter";
            public const string CLASS_OBJECT_MENU = "DvdItem.MetaData.Type.Menu";
            public const string CLASS_OBJECT_MENU_LANGUAGE = "DvdItem.MetaData.Type.MenuLanguage";
            public const string CLASS_OBJECT_STREAM_AUDIO = "DvdItem.MetaData.Type.StreamAudio";
            public const string CLASS_OBJECT_STREAM_VIDEO = "DvdItem.MetaData.Type.StreamVideo";
            /// <summary>
            /// The value ends in StreamSubtitle while the constant name says SUBPICTURES, and
            /// lookups compare the value.
            /// </summary>
            public const string CLASS_OBJECT_STREAM_SUBPICTURES = "DvdItem.MetaData.Type.StreamSubtitle";
        }

        /// <summary>
        /// Option ids of a transcoder item.
        /// </summary>
        public static class Options
        {
            /// <summary>
            /// UseItem, Range and Chapters end in '..' plus a braced identifier, while Reducibility
            /// and DisableStrategy are plain dotted names, so each string must be passed whole.
            /// </summary>
            public const string UseItem = "NMT.Option.UseItem..{CC15DC07-B626-4ee8-892C-9B5819C304DA}";
            public const string Range = "NMT.Option.Range..{90A21290-3F23-4786-A246-3D4C8E64AB30}";
            public const string Chapters = "NMT.Option.Chapters..{C6394028-4D19-4B1B-9CBA-46DFA0923CEE}";
            public const string Reducibility = "NMT.Option.Reducibility";
            public const string DisableStrategy = "NMT.Option.DisableStrategy";
        }

        public static class Configurator
        {
            /// <summary>
            /// SourceDvd carries a braced identifier suffix, and SourceFile does not.
            /// </summary>
            public const string SourceDvd = "NMT.Configurator.Source.VideoDvd..{CF02FBBE-4D0C-49D1-B0F6-63B54D4CA390}";
            public const string SourceFile = "NMT.Configurator.Source.File";
        }

        public static class TranscoderID
        {
            public const string DvdToDvd = "NMT.TranscoderId.DvdToDvd";
        }
    }
    
}
