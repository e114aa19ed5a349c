/*
 * View control exported under "MainViewMode.MovieAlbumBrowsing" as a non-shared part, so each
 * import gets a new instance; it has no data context of its own.
 */
namespace Elnolin.Views
{
   using System.ComponentModel.Composition;
   using System.Windows.Controls;
   using Ellemex.Library.Diagnostics;
   using Elnolin.Sdk.Attributes;

   [ExportView("MainViewMode.MovieAlbumBrowsing")]
   [PartCreationPolicy(CreationPolicy.NonShared)]
   public partial class MovieAlbumBrowsingView : UserControl
   {
      static MovieAlbumBrowsingView()
      {
         Trace.SetMark(typeof(MovieAlbumBrowsingView).FullName + " (.cctor)");
         // Runs once per type before the first constructor, so designer support is ready before
         // InitializeComponent loads the XAML.
         Helper.DesignerSupport.Initialize();
      }

      public MovieAlbumBrowsingView()
      {
         Trace.SetMark(GetType().FullName + " (.ctor)");
         InitializeComponent();
      }
   }
}
