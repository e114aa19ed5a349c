/*
 * Declares a tree item view model with no parent and adds nothing beyond its base class.
 */
using System.Runtime.CompilerServices;
using SelleVan.AssetsManager;
using SelleVan.Common;

namespace MotionTracker.EditingUI
{
    public class TrackerCategoryViewModel : TreeViewItemViewModel
    {
        public TrackerCategoryViewModel()
            : base((TreeViewItemViewModel)null)
        {
        }
    }
}
