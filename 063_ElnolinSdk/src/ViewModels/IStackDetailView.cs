/*
 * A stack detail view that can navigate back to its overview.
 */
namespace Elnolin.Sdk.ViewModels
{
    public interface IStackDetailView
    {
        void GoToOverview();
    }
}
