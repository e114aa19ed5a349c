using System;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Data;
using Ellemex.Library.Helper;
using Elnolin.Resources;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Controls;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Views
{
    /// <summary>
    /// The "More" menu of the image and video browsing modes; one subclass serves the image keys, one the video keys.
    /// The image menu resizes the selected photos in a batch and sends them to each AI tool (the main view model's
    /// commands); the video menu holds nothing of its own.
    /// </summary>
    public abstract class ImageVideoBrowsingMore : CompositionItemsContainer
    {
        protected ImageVideoBrowsingMore()
        {
            if (IsVideo)
            {
                return;
            }

            Items.Add(CreateItem(Strings.IDS_BATCH_RESIZE, "MainView.BatchResizeCommand", null));
            foreach (EllemexAITools tool in Enum.GetValues(typeof(EllemexAITools)))
            {
                LocalizableDescriptionAttribute description;
                EnumAttributeHelper.TryGetAttribute(tool, out description);
                Items.Add(CreateItem(description != null ? description.Description : tool.ToString(), "MainView.SendToEllemexAICommand", tool));
            }
        }

        /// <summary>
        /// Whether the menu serves the video modes (false: the image modes).
        /// </summary>
        public abstract bool IsVideo { get; }

        private static MenuItem CreateItem(string header, string command, object parameter)
        {
            var item = new MenuItem { Header = header, CommandParameter = parameter };
            item.SetBinding(MenuItem.CommandProperty, new Binding(command));
            return item;
        }
    }

    /// <summary>
    /// The More menu of the photo library and its folder view (the image browsing view models) also opens the
    /// library's photo folders in the duplicate manager (the SDK's remove-duplicates entry; the command keeps its
    /// licence and installation checks).
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportMenuContainer("MenuButtonImageVideo.More.Image")]
    public class ImageBrowsingMoreDuplicates : CompositionItemsContainer
    {
        public ImageBrowsingMoreDuplicates()
        {
            var item = new RemoveDuplicatesMenuItem();
            item.SetBinding(MenuItem.CommandProperty, new Binding("OpenInDuplicateManagerCommand"));
            Items.Add(item);
        }
    }
}
