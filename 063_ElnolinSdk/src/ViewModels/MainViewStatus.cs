namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// A main view as it was left: the view mode (contract name) and its view model.
    /// </summary>
    public class MainViewStatus
    {
        public MainViewStatus(string viewMode, MainViewModelBase viewModel)
        {
            ViewMode = viewMode;
            ViewModel = viewModel;
        }

        public string ViewMode { get; private set; }

        public MainViewModelBase ViewModel { get; private set; }
    }
}
