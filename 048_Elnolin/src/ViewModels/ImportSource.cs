/*
 * Which items an import takes: none, only the new ones, or all.
 */
namespace Elnolin.ViewModels
{
    public enum ImportSource
    {
        None,
        New,
        All,
    }
}
