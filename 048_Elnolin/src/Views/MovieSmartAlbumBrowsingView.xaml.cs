/*
 * View control exported under "MainViewMode.MovieSmartAlbumBrowsing" as a non-shared part, so each
 * import gets a new instance; only XAML layout is loaded and no data context is set here.
 */
namespace Elnolin.Views
{
   using System.ComponentModel.Composition;
   using System.Windows.Controls;
   using Ellemex.Library.Diagnostics;
   using Elnolin.Sdk.Attributes;

   [ExportView("MainViewMode.MovieSmartAlbumBrowsing")]
   [PartCreationPolicy(CreationPolicy.NonShared)]
   public partial class MovieSmartAlbumBrowsingView : UserControl
   {
      static MovieSmartAlbumBrowsingView()
      {
         Trace.SetMark(typeof(MusicBrowsingView).FullName + " (.cctor)");
         // Runs once per type, ahead of the first constructor, so designer setup precedes loading
         // the XAML.
         Helper.DesignerSupport.Initialize();
      }

      public MovieSmartAlbumBrowsingView()
      {
         Trace.SetMark(GetType().FullName + " (.ctor)");
         InitializeComponent();
      }
   }
}
