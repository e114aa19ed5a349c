/*
 * Code-behind for the store taskbar control, exported for the AppStore view model key with a new
 * instance for each import. It only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Elnolin.Plugins.AppStore.ViewModels;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Plugins.AppStore.Views
{
    [ExportTaskbar("AppStore.AppStoreViewModel")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class AppStoreTaskbar : UserControl
    {
        public AppStoreTaskbar()
        {
            InitializeComponent();
        }
    }
}
