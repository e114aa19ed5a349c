/*
 * Declares two enums: media kinds over photo and video, and tag-parser task kinds.
 */
namespace Ellemex.FileScannerLib {
    public enum PlaceFilesType {
        Photo,
        Video,
        PhotoVideo,
    }

    public enum TagParserTaskType {
        FolderTagParser,
        TagUpgrade,

        UserTagParser,
        UpgradeMetadataTags,
        NewTagParserTask,
    }
}
