// Stand-in for Prism 4 (Microsoft.Practices.Prism), which no registry serves: only the members the backup program calls.
namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// A view or view model told of navigation to and from it.
    /// </summary>
    public interface INavigationAware
    {
        void OnNavigatedTo(NavigationContext navigationContext);

        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);
    }
}
