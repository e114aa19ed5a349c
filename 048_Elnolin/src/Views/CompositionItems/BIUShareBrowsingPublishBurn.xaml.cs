/*
 * Code-behind for a XAML menu container exported under the "MenuButtonSent.PublishBurn" key;
 * NonShared makes each import get a fresh instance.
 */
using System.ComponentModel.Composition;

using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;

namespace Elnolin.Views.CompositionItems
{
    /// <summary>
    /// Interaction logic for BIUShareBrowsingPublishBurn.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportMenuContainer("MenuButtonSent.PublishBurn")]
    public partial class BIUShareBrowsingPublishBurn : CompositionItemsContainer
    {
        public BIUShareBrowsingPublishBurn()
        {
            // Builds the element tree declared in the XAML markup.
            InitializeComponent();
        }
    }
}
