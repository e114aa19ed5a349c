/*
 * Two button kinds, where Abort is 0 and the default, then Cancel.
 */
namespace Ellemex.Recode.Dialogs
{
    public enum ButtonKind
    {
        Abort, 
        Cancel
    }
}
