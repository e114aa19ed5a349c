/*
 * Horizontal edge choice: None (0, the default), Left or Right.
 */
namespace Ellemex.Recode.ViewModels
{
    public enum HorizontalEdge
    {
        None, Left, Right
    }
}
