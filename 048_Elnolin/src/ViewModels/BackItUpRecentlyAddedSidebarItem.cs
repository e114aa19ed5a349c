/*
 * Shows a sidebar entry whose ItemsCount follows the item count of a
 * BackItUpRecentlyAddedViewModel taken from the composition container. The constructor binds that
 * count, so the value updates without the sidebar item asking for it. It also sets the entry's
 * icon, view mode key and title.
 */
using Elnolin.Sdk.ViewModels;
using System.Windows;
using System.Windows.Data;

namespace Elnolin.ViewModels
{
    public class BackItUpRecentlyAddedSidebarItem : SidebarItem
    {
        public const string AutomationIdString = "Sidebar.BackItUpRecentlyAddedSidebarItem";

        /// <summary>
        /// Registered without metadata, so ItemsCount reads 0 until the binding supplies a value.
        /// </summary>
        public static readonly DependencyProperty ItemsCountProperty = DependencyProperty.Register("ItemsCount", typeof(long), typeof(BackItUpRecentlyAddedSidebarItem));

        /// <summary>
        /// Field initializers run before the constructor body, so viewModel is already set when the
        /// binding below uses it as its Source.
        /// </summary>
        private BackItUpRecentlyAddedViewModel viewModel = Elnolin.Sdk.CompositionHelper.Default.Container.GetExportedValue<BackItUpRecentlyAddedViewModel>();

        public BackItUpRecentlyAddedSidebarItem()
            : base("pack://application:,,,/MediaHub.Core;Component/Resources/Icons/BackItUp_16.png", new Sdk.ViewModels.ViewModelProxy("MainViewMode.BackItUpRecentlyAddedBrowsing", true))
        {
            // The path goes through ContentViewModel, so a change to either that property or its
            // CollectionViewItemCount can refresh ItemsCount, if those properties raise change
            // notifications.
            BindingOperations.SetBinding(this, ItemsCountProperty, new Binding("ContentViewModel.CollectionViewItemCount") { Source = viewModel });
            IsChildlessRoot = false;
            SidebarTitle = Resources.Strings.IDS_SMART_ALBUM_RECENTLY_ADDED_TITLE;
        }

        public override string AutomationId
        {
            get
            {
                return AutomationIdString;
            }
        }

        public long ItemsCount
        {
            get
            {
                return (long)GetValue(ItemsCountProperty);
            }

            set
            {
                SetValue(ItemsCountProperty, value);
            }
        }
    }
}
