/*
 * Four edit states, where None is zero and the default value.
 */
namespace CalmeVan.ViewModels
{
    public enum EditStatus
    {
        None,
        Close,
        Ready,
        Open
    }
}
