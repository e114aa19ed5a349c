/*
 * Lists burning tasks with implicit values: None is 0, CreateDVDVideo is 1, up to EditDiscContent
 * at 10.
 */
namespace Elnolin.Sdk.Helper.Burning
{
    public enum LevelTwo
    {
        None = 0,
        CreateDVDVideo,
        CreateAVCHD,
        CreateAudioCD,
        CreateMP3Disc,
        CreateBDMVVideo,
        CreateDataDisc,
        CreateJukeboxDisc,
        BurnDisc,
        CopyDisc,
        EditDiscContent
    }
}
