/*
 * Media kinds for a player, with Unknown as 0 and the default.
 */
namespace Ellemex.Recode.Helper
{
    public enum MediaPlayerType 
    {
        Unknown,
        AudioCD,
        DVD,
        BD,
        File
    }
}
