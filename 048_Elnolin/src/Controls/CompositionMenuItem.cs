using System.Windows;
using System.Windows.Controls;
using Elnolin.Sdk.Helper;

namespace Elnolin.Controls
{
    /// <summary>
    /// A menu item whose sub-items are those of the menu containers exported for ContextMenuName
    /// (ExportMenuContainer, e.g. "SidebarContextMenuId.ImageCreateNew"), read when it is first shown.
    /// </summary>
    public class CompositionMenuItem : MenuItem
    {
        public static readonly DependencyProperty ContextMenuNameProperty = DependencyProperty.Register(
            "ContextMenuName", typeof(string), typeof(CompositionMenuItem), new PropertyMetadata(null));

        private bool isFilled;

        public CompositionMenuItem()
        {
            Loaded += (sender, e) => Fill();
        }

        public string ContextMenuName
        {
            get { return (string)GetValue(ContextMenuNameProperty); }
            set { SetValue(ContextMenuNameProperty, value); }
        }

        private void Fill()
        {
            if (isFilled || string.IsNullOrEmpty(ContextMenuName))
            {
                return;
            }

            isFilled = true;
            foreach (var item in ContextMenuHelper.GetContainerItems(ContextMenuName))
            {
                Items.Add(item);
            }
        }
    }
}
