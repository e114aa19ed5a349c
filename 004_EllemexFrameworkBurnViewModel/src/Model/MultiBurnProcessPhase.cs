/*
 * Enumerates states of a multi-burn process: idle, burning, or waiting for the user.
 */
namespace Ellemex.Framework.Burn.ViewModel
{
    public enum MultiBurnProcessPhase
    {
        Idle,
        Burning,
        WaitingForUserInteraction
    }
}
