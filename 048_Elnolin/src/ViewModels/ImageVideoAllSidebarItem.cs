using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Elnolin.Sdk.ViewModels;
using Elnolin.Views;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The "All" entry of the image or video library in the sidebar: a click shows the library's view mode; the entry
    /// shows the number of items of the library's browsing view model.
    /// </summary>
    public abstract class ImageVideoAllSidebarItem : AllSidebarItem
    {
        /// <summary>
        /// Registered without metadata, so the default is 0 until the binding supplies a value.
        /// </summary>
        public static readonly DependencyProperty ItemsCountProperty =
             DependencyProperty.Register(
                 "ItemsCount",
                 typeof(int),
                 typeof(ImageVideoAllSidebarItem));

        /// <summary>
        /// Creates the entry.
        /// </summary>
        /// <param name="title">The sidebar title.</param>
        /// <param name="viewMode">The view mode a click shows.</param>
        /// <param name="browsingViewModel">The browsing view model whose ItemsCount the entry shows.</param>
        /// <param name="contextMenuId">The id of the entry's context menu items.</param>
        protected ImageVideoAllSidebarItem(string title, string viewMode, object browsingViewModel, string contextMenuId)
            : base(new ViewModelProxy(viewMode))
        {
            SidebarTitle = title;
            ContextMenu = new ImageVideoAllSidebarItemContextMenu(contextMenuId);

            // One-way link of the count to the browsing view model.
            BindingOperations.SetBinding(this, ItemsCountProperty, new Binding("ItemsCount") { Source = browsingViewModel });
        }

        public int ItemsCount
        {
            get { return (int)GetValue(ItemsCountProperty); }
            set { SetValue(ItemsCountProperty, value); }
        }

        /// <summary>
        /// The view mode followed by the entry's position in its category.
        /// </summary>
        public override string AutomationId
        {
            get
            {
                var index = Parent == null ? -1 : Parent.Items.IndexOf(this);
                return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", ViewMode, index);
            }
        }

        /// <summary>
        /// Shows the entry's view mode unless it is already shown.
        /// </summary>
        public override void OnClick()
        {
            if (MainView.ViewMode != ViewMode)
            {
                MainView.TrySelectView(ViewMode);
            }
        }
    }
}
