/*
 * Taskbar for scene-tag browsing, which records trace marks when the type and each instance are
 * constructed. It takes its DataContext from the Locator's view model for the same mode before
 * loading its XAML.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Elnolin.Helper;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Ellemex.Library.Diagnostics;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for ImageSceneTagTaskbar.xaml
    /// </summary>
    [ExportTaskbar("MainViewMode.ImageSceneTagBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ImageSceneTagTaskbar : UserControl
    {
        /// <summary>
        /// A static constructor runs once, before the first instance is created.
        /// </summary>
        static ImageSceneTagTaskbar()
        {
            Trace.SetMark(typeof(ImageVideoPlacesTaskbar).FullName + " (.cctor)");
            DesignerSupport.Initialize();
        }

        public ImageSceneTagTaskbar()
        {
            Trace.SetMark(this.GetType().FullName + " (.ctor)");
            // Assigned before InitializeComponent so the XAML bindings resolve against this view
            // model as soon as they are created.
            this.DataContext = Locator.Instance.ViewModels["MainViewMode.ImageSceneTagBrowsing"];
            InitializeComponent();
        }
    }
}
