/*
 * Enumerates burn stages, declared in order: Idle, Analyzing, Writing, Finished.
 */
namespace Ellemex.Framework.Burn.ViewModel
{
    public enum BurnPhase
    {
        Idle,
        Analyzing,
        Writing,
        Finished
    }
}
