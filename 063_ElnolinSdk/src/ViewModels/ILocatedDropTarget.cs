/*
 * A checkable drop target that also carries a settable IsFromSidebar flag.
 */
namespace Elnolin.Sdk.ViewModels
{
    public interface ILocatedDropTarget : ICheckableDropTarget
    {
        bool IsFromSidebar { get; set; }
    }
}
