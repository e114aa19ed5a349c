/*
 * Exposes the TV show items view and a writable searched level string.
 */
namespace Elnolin.Sdk.ViewModels
{
    public interface ITVShowBrowsing
    {
        ITVShowItemsViewModel ItemsView { get; }
        string SearchedLevel { get; set; }
    }
}
