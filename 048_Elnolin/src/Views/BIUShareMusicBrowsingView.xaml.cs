/*
 * Code-behind for the view exported as "MainViewMode.BIUShareMusicBrowsing", a new instance for
 * each import, which takes its data context from the view-model registry under the same key.
 */
using Elnolin.Sdk.Attributes;
using System.ComponentModel.Composition;

namespace Elnolin.Views
{
    [ExportView("MainViewMode.BIUShareMusicBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BIUShareMusicBrowsingView
    {
        public BIUShareMusicBrowsingView()
        {
            InitializeComponent();
            // The view and its view model are paired only by this string, which must stay equal to
            // the export key.
            DataContext = Elnolin.Sdk.Locator.Instance.ViewModels["MainViewMode.BIUShareMusicBrowsing"];

            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
        }

        void self_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        void self_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }
    }
}
