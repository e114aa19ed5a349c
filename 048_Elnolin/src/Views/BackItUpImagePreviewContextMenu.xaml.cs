/*
 * Context menu exported for the image preview mode; the non-shared policy gives each import its
 * own instance, built from its markup.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using Ellemex;

namespace Elnolin.Views
{
    [ExportContextMenu("MainViewMode.BackItUpImagePreview")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackItUpImagePreviewContextMenu : ContextMenu
    {
        public BackItUpImagePreviewContextMenu()
        {
            InitializeComponent();
        }
    }
}
