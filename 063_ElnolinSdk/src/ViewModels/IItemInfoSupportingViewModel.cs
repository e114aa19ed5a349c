/*
 * Adds item info enablement and writable visibility to a selection provider.
 */
namespace Elnolin.Sdk.ViewModels
{
    public interface IItemInfoSupportingViewModel : ISelectionProvider
    {
        bool IsItemInfoEnabled { get; }

        bool IsItemInfoVisible { get; set; }
    }
}
