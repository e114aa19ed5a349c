/*
 * Enumerates disc recognition states: still analyzing, no disc, or disc recognized.
 */
namespace Ellemex.Framework.Burn.ViewModel
{
    public enum DiscRecognitionStatus
    {
        Analyzing,
        NoDisc,
        DiscRecognized
    }
}
