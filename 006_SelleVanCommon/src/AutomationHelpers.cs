/*
 * Supplies UI Automation peers for several controls. AutomationItemsControl reports itself as a
 * List whose items are ListItem peers. Each item's automation id falls back to the AutomationId of
 * the view model it wraps when the item has none of its own. The Grid, Border and ContentControl
 * subclasses each return a FrameworkElementAutomationPeer for themselves.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace SelleVan.Common
{
    public class AutomationItemsControl : ItemsControl
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new AssetsControlAutomationPeer(this);
        }

    }
    public class AssetsControlAutomationPeer : ItemsControlAutomationPeer
    {
        public AssetsControlAutomationPeer(AutomationItemsControl control) : base(control)
        {
        }

        protected override string GetClassNameCore()
        {
            // Fixed class name reported to automation clients, the same for every instance.
            return "AutomationItemsControl";
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.List;
        }

        protected override ItemAutomationPeer CreateItemAutomationPeer(object item)
        {
            // Called by the base peer for each item, so every item gets the id fallback below.
            return new AssetsControlItemAutomationPeer(item, this);
        }
    }

    public class AssetsControlItemAutomationPeer : ItemAutomationPeer
    {
        public AssetsControlItemAutomationPeer(object owner, AssetsControlAutomationPeer assetsControlAutomationPeer) : base(owner, assetsControlAutomationPeer)
        {
        }

        protected override string GetAutomationIdCore()
        {
            // An id from the base peer wins; the view models are asked only when it is null or
            // empty.
            string name = base.GetAutomationIdCore();
            if (string.IsNullOrEmpty(name))
            {
                var itemViewModel = Item as ViewModeBase;
                if (itemViewModel != null)
                {
                    name = itemViewModel.AutomationId;
                }

                // Checked after ViewModeBase, so an item of both types takes its id from
                // ViewModelBase.
                var itemViewModelBase = Item as ViewModelBase;
                if (itemViewModelBase != null)
                {
                    name = itemViewModelBase.AutomationId;
                }
            }

            // A missing id becomes an empty string, so the result is never null.
            return name ?? string.Empty;
        }

        protected override string GetClassNameCore()
        {
            return "AutomationItemsControlItem";
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.ListItem;
        }
    }

    public class AutomationGrid : Grid
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new FrameworkElementAutomationPeer(this);
        }

    }

    public class AutomationBorder : Border
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new FrameworkElementAutomationPeer(this);
        }

    }

    public class AutomationContentControl : ContentControl
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new FrameworkElementAutomationPeer(this);
        }

    }

}
