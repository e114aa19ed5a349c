using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;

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
            var containers = CompositionHelper.Default.Container
                .GetExports<CompositionItemsContainer, IMultipleExportViewModeMetadata>(ExportMenuContainerAttribute.ContractName)
                .Where(lazy => lazy.Metadata.ViewMode != null && lazy.Metadata.ViewMode.Contains(ContextMenuName));
            foreach (var container in containers)
            {
                foreach (var item in container.Value.Items.ToList())
                {
                    container.Value.Items.Remove(item);
                    Items.Add(item);
                }
            }
        }
    }
}
