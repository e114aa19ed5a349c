/*
 * Menu container for the project create-new menu; its content comes from the paired XAML markup,
 * and each import gets a new instance.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;

namespace Elnolin.Views {
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportMenuContainer("MenuButtonImageVideo.Projects.CreateNew")]
    public partial class ProjectBrowsingCreateNew : CompositionItemsContainer {
        public ProjectBrowsingCreateNew() {
            InitializeComponent();
        }
    }
}
