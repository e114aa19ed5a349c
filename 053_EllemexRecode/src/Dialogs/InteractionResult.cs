/*
 * Interaction outcomes with explicit values from Browse = 0 to 4.
 */
namespace Ellemex.Recode.Dialogs
{
    public enum InteractionResult
    {
        Browse = 0,
        Pause = 1,
        Cancel = 2,
        OK = 3,
        cancel = 4
    }
}
