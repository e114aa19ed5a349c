/*
 * Four choices with explicit values 0 to 3, where SwitchToMainMovie is the default.
 */
namespace Ellemex.Recode.Dialogs
{
    public enum ModeChangeSelection
    { 
        SwitchToMainMovie = 0,
        ReselectMenues = 1,
        ContinueAsItIs = 2,
        Cancel = 3
    }
}
