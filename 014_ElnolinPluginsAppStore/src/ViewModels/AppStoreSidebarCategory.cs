/*
 * Defines a sidebar entry that, when clicked, runs the base click handling and then asks the
 * composition container for the store view model so it can open the main store page.
 */
using System.Windows;

using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Plugins.AppStore.Resources;
using Elnolin.Sdk.Helper;

namespace Elnolin.Plugins.AppStore.ViewModels
{
    [ExportSidebarItem(null, 1000)]
    public class AppStoreSidebarCategory : SidebarCategory
    {
        public new const string CategoryId = "Sidebar.EllemexStore";
        private const string AutomationIdString = "Sidebar.EllemexStore";
        public AppStoreSidebarCategory()
            : base(AppStoreSidebarCategory.AutomationIdString, Strings.IDS_PLUGIN_APP_STORE_SIDEBAR_TITLE, @"pack://application:,,,/AppStore;Component/Resources/Icons/icon_buy_now_16.png",
                "AppStore.AppStoreViewModel")
        {
            HasSeparator = false;
            // These flags are set after the base constructor runs, so they win over anything the
            // base assigns. The entry shows as a root with no children and no separator.
            IsChildlessRoot = true;
        }

        public override string AutomationId { get { return AutomationIdString; } }

        public override void OnClick()
        {
            base.OnClick();

            // The store is looked up on every click instead of being kept in a field. If no
            // IAppStore export exists, the click does only the base handling.
            IAppStore appStoreViewModel = CompositionHelper.Default.Container.GetExportedValueOrDefault<IAppStore>();
            if (appStoreViewModel != null)
            {
                appStoreViewModel.NavigateTo(Ellemex.License.WebLinkId.EllemexStore, -1, string.Empty, StoreLinkType.None);
            }
        }
    }
}
