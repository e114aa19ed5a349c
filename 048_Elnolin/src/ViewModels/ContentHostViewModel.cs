using Elnolin.Sdk;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// A view that shows the view model of its content view mode inside itself (the photo and video libraries, a
    /// device, the cloud screens): the content is active while the view is, and a new content view mode (chosen by the
    /// header's view mode selectors) is shown at once.
    /// </summary>
    public abstract class ContentHostViewModel : MainViewModelBase
    {
        protected override void OnActivated()
        {
            base.OnActivated();
            ShowContent(this);
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            HideContent(this);
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(ContentViewMode) && IsActive)
            {
                ShowContent(this);
            }
        }

        /// <summary>
        /// Called with the content's view model before it is activated.
        /// </summary>
        protected virtual void OnShowingContent(MainViewModelBase content)
        {
        }

        /// <summary>
        /// Deactivates the content the host showed so far and activates the view model of its content view mode (also
        /// for hosts of another base, such as the music and project screens, which show a shared content view mode).
        /// </summary>
        internal static void ShowContent(MainViewModelBase host)
        {
            var newContent = string.IsNullOrEmpty(host.ContentViewMode) ? null : Locator.Instance.ViewModels[host.ContentViewMode] as MainViewModelBase;
            if (host.ContentViewModel != null && host.ContentViewModel != newContent && host.ContentViewModel.IsActive)
            {
                host.ContentViewModel.Deactivate();
            }

            host.ContentViewModel = newContent;
            if (newContent != null)
            {
                var contentHost = host as ContentHostViewModel;
                if (contentHost != null)
                {
                    contentHost.OnShowingContent(newContent);
                }

                if (!newContent.IsActive)
                {
                    newContent.Activate(host.ContentViewMode);
                }
            }
        }

        /// <summary>
        /// Deactivates the content shown while the host is left.
        /// </summary>
        internal static void HideContent(MainViewModelBase host)
        {
            if (host.ContentViewModel != null && host.ContentViewModel.IsActive)
            {
                host.ContentViewModel.Deactivate();
            }
        }
    }
}
