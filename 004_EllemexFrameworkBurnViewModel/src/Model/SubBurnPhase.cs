/*
 * Enumerates the sub-phases of a burn: none, waiting for media, or writing data.
 */
namespace Ellemex.Framework.Burn.ViewModel
{
    public enum SubBurnPhase
    {
        None,
        WaitingForMedia,
        WritingData
    }
}
