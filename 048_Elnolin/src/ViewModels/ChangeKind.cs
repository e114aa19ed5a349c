/*
 * Two kinds of change: an addition or a removal.
 */
namespace Elnolin.ViewModels
{
    public enum ChangeKind
    {
        Add,
        Remove,
    }
}
