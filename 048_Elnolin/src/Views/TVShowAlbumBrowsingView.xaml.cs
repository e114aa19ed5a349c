/*
 * View control exported under "MainViewMode.TVShowAlbumBrowsing" as a non-shared part; each new
 * instance takes its view model from the locator under that same key.
 */
namespace Elnolin.Views
{
   using System.ComponentModel.Composition;
   using System.Windows.Controls;
   using Ellemex.Library.Diagnostics;
   using Elnolin.Sdk;
   using Elnolin.Sdk.Attributes;

   [ExportView("MainViewMode.TVShowAlbumBrowsing")]
   [PartCreationPolicy(CreationPolicy.NonShared)]
   public partial class TVShowAlbumBrowsingView : UserControl
   {
      static TVShowAlbumBrowsingView()
      {
         Trace.SetMark(typeof(MusicBrowsingView).FullName + " (.cctor)");
         Helper.DesignerSupport.Initialize();
      }

      public TVShowAlbumBrowsingView()
      {
         Trace.SetMark(GetType().FullName + " (.ctor)");
         // Set before InitializeComponent, so bindings created while the XAML loads resolve
         // against this view model straight away.
         DataContext = Locator.Instance.ViewModels["MainViewMode.TVShowAlbumBrowsing"];
         InitializeComponent();
      }
   }
}
