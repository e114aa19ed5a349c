/*
 * Numbers the application's pages consecutively from 0x1 to 0x14, with None as 0. These are plain
 * identifiers, not bit flags: 0x3 equals 0x1 | 0x2, so OR-combining them would be ambiguous.
 */
namespace SelleVan
{
    public enum PageId
    {
        None = 0,
        StartPage = 0x1,
        CaptureToHDPage = 0x2,
        CaptureToMediaPage = 0x3,
        ContentPage = 0x4,
        AVChaptersPage = 0x5,
        StillPictureGroupPage = 0x6,
        PreviewPage = 0x7,
        RecordSetupPage = 0x8,
        RecordPage = 0x9,
        EditingPage = 0xa,
        PVRChaptersPage = 0xb,
        ExportPage = 0xc,
        EditMVRVideoPage = 0xd,
        EditBDAVVideoPage = 0xe,
        PlaylistsPage = 0xf,
        EditPlaylistPage = 0x10,
        MVRChaptersPage = 0x11,
        VirtualContentPage = 0x12,
        BDAVChaptersPage = 0x13,
        MenuAuthoringPage = 0x14
    }
}
