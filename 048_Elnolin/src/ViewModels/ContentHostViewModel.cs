using Elnolin.Sdk;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// A view that shows the view model of its content view mode inside itself (the photo and video libraries, a
    /// device): the content is active while the view is, and a new content view mode (chosen by the header's view mode
    /// selectors) is shown at once.
    /// </summary>
    public abstract class ContentHostViewModel : MainViewModelBase
    {
        protected override void OnActivated()
        {
            base.OnActivated();
            ShowContent();
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            if (ContentViewModel != null)
            {
                ContentViewModel.Deactivate();
            }
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(ContentViewMode) && IsActive)
            {
                ShowContent();
            }
        }

        /// <summary>
        /// Called with the content's view model before it is activated.
        /// </summary>
        protected virtual void OnShowingContent(MainViewModelBase content)
        {
        }

        /// <summary>
        /// Deactivates the content shown so far and activates the view model of the content view mode.
        /// </summary>
        private void ShowContent()
        {
            var newContent = string.IsNullOrEmpty(ContentViewMode) ? null : Locator.Instance.ViewModels[ContentViewMode] as MainViewModelBase;
            if (ContentViewModel != null && ContentViewModel != newContent)
            {
                ContentViewModel.Deactivate();
            }

            ContentViewModel = newContent;
            if (newContent != null)
            {
                OnShowingContent(newContent);
                if (!newContent.IsActive)
                {
                    newContent.Activate(ContentViewMode);
                }
            }
        }
    }
}
