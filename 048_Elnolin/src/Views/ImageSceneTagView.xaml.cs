/*
 * Hosts the scene-tag browsing view. After loading its XAML it sets its DataContext to an
 * ImageSceneTagViewModel from the MEF container, the type that both thumbnail views cast their
 * DataContext to.
 */
using Elnolin.Misc.GridView;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.ViewModels;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for ImageSceneTagView.xaml
    /// </summary>
    [ExportView("MainViewMode.ImageSceneTagBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ImageSceneTagView : UserControl
    {
        public ImageSceneTagView()
        {
            this.InitializeComponent();
            this.DataContext = CompositionHelper.Default.Container.GetExportedValue<ImageSceneTagViewModel>();
        }
    }
}
