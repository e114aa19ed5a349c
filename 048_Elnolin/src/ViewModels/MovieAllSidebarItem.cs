/*
 * Movie sidebar entry that opens the movie browsing view when clicked. It mirrors its browsing
 * view model's ItemsCount through a binding and builds an automation id from its position under
 * its parent. Its attribute key matches the one MovieLibrarySidebarCategory passes to its base
 * constructor.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Elnolin.Resources;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;
using Elnolin.Views;
using ViewMode = Elnolin.legacydef.MainViewModeIds;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Represents a Movie library entry.
    /// </summary>
    [ExportSidebarItem("SidebarCategory.Movie", 4320)]
    public class MovieAllSidebarItem : AllSidebarItem
    {
        /// <summary>
        /// Fetched from the composition container when the instance is created, before the
        /// constructor body runs, so the binding below has a source.
        /// </summary>
        private MovieBrowsingViewModel viewModel = Sdk.CompositionHelper.Default.Container.GetExportedValue<MovieBrowsingViewModel>();

        #region AutomationId

        public const string AutomationIdString = "Sidebar.MovieAll";

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of <see cref="MovieAllSidebarItem"/>.
        /// </summary>
        public MovieAllSidebarItem()
            : base(new ViewModelProxy("MainViewMode.MovieBrowsing"))
        {
            SidebarTitle = Strings.IDS_ALL_MOVIES;
            ContextMenu = new ImageVideoAllSidebarItemContextMenu("SidebarContextMenuId.MovieCreateNew");

            // The count follows the view model's ItemsCount; until the binding supplies a value,
            // the registered default of 0 applies.
            BindingOperations.SetBinding(this, ItemsCountProperty, new Binding("ItemsCount") { Source = viewModel });
        }

        #endregion

        #region AutomationId

        public override string AutomationId
        {
            get
            {
                // Requires Parent to be set. The zero-based position is appended to the constant,
                // so the third item under its parent gets "Sidebar.MovieAll.2".
                var person = Parent.Items.IndexOf(this);
                return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", AutomationIdString, person);
            }
        }
        #endregion

        #region Dependency Properties

        /// <summary>
        /// Registered without metadata, so it defaults to 0.
        /// </summary>
        public static readonly DependencyProperty ItemsCountProperty =
             DependencyProperty.Register(
                 "ItemsCount",
                 typeof(int),
                 typeof(MovieAllSidebarItem));

        public int ItemsCount
        {
            get { return (int)GetValue(ItemsCountProperty); }
            set { SetValue(ItemsCountProperty, value); }
        }

        #endregion
        
        #region SidebarItem Members

        public override void OnClick()
        {
            // Switches only when another view is active, so clicking while movies are already
            // shown does not reselect the view.
            if (MainView.ViewMode != "MainViewMode.MovieBrowsing")
            {
                MainView.TrySelectView("MainViewMode.MovieBrowsing");
            }
        }

        #endregion
    }
}
