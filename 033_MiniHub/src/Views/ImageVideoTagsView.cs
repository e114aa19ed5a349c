using System.Windows.Controls;
using System.Windows.Data;
using Elnolin.Sdk.Helper;

namespace MiniHub.Views
{
    /// <summary>
    /// Base of the tag browser views: the tags to pick, the picked tags and the items that carry
    /// them, and the saved view setting of the view.
    /// </summary>
    public class ImageVideoTagsView : UserControl
    {
        public ImageVideoTagsView()
        {
            var allTags = new ListBox();
            allTags.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("AllTags"));
            allTags.MouseDoubleClick += (sender, e) =>
            {
                var tag = allTags.SelectedItem as MiniHub.ViewModels.TagItemViewModel;
                if (tag != null && tag.AddTagToSelectedCommand.CanExecute(null))
                {
                    tag.AddTagToSelectedCommand.Execute(null);
                }
            };

            var selectedTags = new ListBox();
            selectedTags.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("SelectedTags"));
            selectedTags.MouseDoubleClick += (sender, e) =>
            {
                var tag = selectedTags.SelectedItem as MiniHub.ViewModels.TagItemViewModel;
                if (tag != null && tag.RemoveTagFromSelectedCommand.CanExecute(null))
                {
                    tag.RemoveTagFromSelectedCommand.Execute(null);
                }
            };

            var items = new ListBox();
            items.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("CurrentCollectionView"));

            var panel = new DockPanel();
            DockPanel.SetDock(selectedTags, Dock.Top);
            DockPanel.SetDock(allTags, Dock.Left);
            panel.Children.Add(selectedTags);
            panel.Children.Add(allTags);
            panel.Children.Add(items);
            Content = panel;
        }

        public ViewSetting Setting { get; protected set; }
    }
}
