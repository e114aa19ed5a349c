/*
 * Top-level library category that supplies sidebar items and exposes its own Items list through
 * IItemsProvider. Its id "Sidebar.Library" matches the key that the library categories name in
 * their ExportSidebarItem attributes.
 */
using System.Collections;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    [ExportSidebarItemsProvider(null, 4000)]
    public class LibrarySidebarCategory : SidebarCategory, IItemsProvider
    {
        public LibrarySidebarCategory() : base("Sidebar.Library", string.Empty, string.Empty, string.Empty)
        {
        }

        public override string AutomationId
        {
            get { return "Sidebar.Library"; }
        }

        /// <summary>
        /// Explicit implementation, so the list is reachable only when the object is used as an
        /// IItemsProvider.
        /// </summary>
        IList IItemsProvider.Items
        {
            get { return Items; }
        }
    }
}
