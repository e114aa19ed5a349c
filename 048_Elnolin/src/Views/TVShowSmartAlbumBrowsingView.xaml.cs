/*
 * View control exported under "MainViewMode.TVShowSmartAlbumBrowsing" as a non-shared part; each
 * instance takes the locator's view model registered under that same key.
 */
namespace Elnolin.Views
{
   using System.ComponentModel.Composition;
   using System.Windows.Controls;
   using Ellemex.Library.Diagnostics;
   using Elnolin.Sdk;
   using Elnolin.Sdk.Attributes;

   [ExportView("MainViewMode.TVShowSmartAlbumBrowsing")]
   [PartCreationPolicy(CreationPolicy.NonShared)]
   public partial class TVShowSmartAlbumBrowsingView : UserControl
   {
      static TVShowSmartAlbumBrowsingView()
      {
         Trace.SetMark(typeof(MusicBrowsingView).FullName + " (.cctor)");
         Helper.DesignerSupport.Initialize();
      }

      public TVShowSmartAlbumBrowsingView()
      {
         Trace.SetMark(GetType().FullName + " (.ctor)");
         // Assigned before InitializeComponent, so bindings built during the XAML load find this
         // view model at once; a missing key fails here, in the constructor.
         DataContext = Locator.Instance.ViewModels["MainViewMode.TVShowSmartAlbumBrowsing"];
         InitializeComponent();
      }
   }
}
