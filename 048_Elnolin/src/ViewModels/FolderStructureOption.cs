/*
 * Folder layouts; Custom takes its display key from the IDS_OPTIONDLG_IMPORT_ strings rather than
 * the IDS_STRUCTURE_ keys that the other three use.
 */
using Elnolin.Sdk.Helper;

namespace Elnolin.ViewModels
{
    public enum FolderStructureOption
    {
        [LocalizableDescription("IDS_STRUCTURE_ARTIST_ALBUM")]
        ArtistAlbum,
        [LocalizableDescription("IDS_STRUCTURE_ARTIST")]
        Artist,
        [LocalizableDescription("IDS_STRUCTURE_ALBUM")]
        Album,
        [LocalizableDescription("IDS_OPTIONDLG_IMPORT_CUSTOM")]
        Custom,
    }
}
