/*
 * Base class for sidebar entries that always report themselves as main entries. Subclasses either
 * pass a view-model proxy, which comes with a fixed built-in icon, or supply their own icon, view
 * mode and item context.
 */
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    public abstract class AllSidebarItem : SidebarItem
    {
        protected AllSidebarItem(ViewModelProxy proxy)
            : base("pack://application:,,,/MediaHub.Core;Component/Resources/Icons/icon_kwik_16.png", proxy)
        {
        }

        protected AllSidebarItem(string icon, string viewMode, object itemContext)
            : base(icon, viewMode, itemContext)
        {
        }

        public override bool IsMainEntry
        {
            get { return true; }
        }
    }
}
