/*
 * Builds the tag browser layout in code from three lists. The first lists all tags from AllTags.
 * The second lists the picked tags from SelectedTags, each shown with its name and an exclusion
 * check box. The third lists the matching items from CurrentCollectionView. The DataContext must
 * offer these property names. Double-clicking a tag in the first list runs its add command, and in
 * the second list its remove command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Elnolin.Sdk.Helper;
using MiniHub.Resources;

namespace MiniHub.Views
{
    /// <summary>
    /// Base of the tag browser views: the tags to pick, the picked tags (each to be excluded or
    /// not) and the items that carry them, and the saved view setting of the view.
    /// </summary>
    public class ImageVideoTagsView : UserControl
    {
        public ImageVideoTagsView()
        {
            var allTags = new ListBox();
            allTags.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("AllTags"));
            // The double-click acts on SelectedItem, which the first click of the pair has
            // selected. Nothing happens if that is not a TagItemViewModel or its command cannot
            // run.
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
            selectedTags.ItemTemplate = CreateSelectedTagTemplate();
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
            // DockPanel docks children in the order they are added, and the last one fills what is
            // left. Here the picked tags go on top, all tags on the left, and the items fill the
            // rest.
            panel.Children.Add(selectedTags);
            panel.Children.Add(allTags);
            panel.Children.Add(items);
            Content = panel;
        }

        /// <summary>
        /// Only this class and its subclasses can assign the setting; nothing here sets it.
        /// </summary>
        public ViewSetting Setting { get; protected set; }

        /// <summary>
        /// A picked tag: its name and whether the items without it are shown instead (ExcludedCommand).
        /// </summary>
        private static DataTemplate CreateSelectedTagTemplate()
        {
            var name = new FrameworkElementFactory(typeof(TextBlock));
            name.SetBinding(TextBlock.TextProperty, new Binding("DisplayName"));
            var excluded = new FrameworkElementFactory(typeof(CheckBox));
            excluded.SetValue(ContentControl.ContentProperty, Strings.IDS_TAGS_NOT_CONTAINT_ITEMS);
            // The check box shows IsExcluded one way; a click changes the state through
            // ExcludedCommand.
            excluded.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsExcluded") { Mode = BindingMode.OneWay });
            excluded.SetBinding(ButtonBase.CommandProperty, new Binding("ExcludedCommand"));
            var tag = new FrameworkElementFactory(typeof(StackPanel));
            tag.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            tag.AppendChild(name);
            tag.AppendChild(excluded);
            // FrameworkElementFactory describes the tree that the template builds for each picked
            // tag: the name and the check box side by side.
            return new DataTemplate { VisualTree = tag };
        }
    }
}
