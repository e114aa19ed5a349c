/*
 * Taskbar control exported under the key "MainViewMode.MovieAlbumBrowsing" with a non-shared
 * creation policy, so each import gets a new instance; its layout comes from XAML.
 */
namespace Elnolin.Views
{
   using System.ComponentModel.Composition;
   using System.Windows.Controls;
   using Ellemex.Library.Diagnostics;
   using Elnolin.Sdk.Attributes;

   [ExportTaskbar("MainViewMode.MovieAlbumBrowsing")]
   [PartCreationPolicy(CreationPolicy.NonShared)]
   public partial class MovieAlbumBrowsingTaskbar : UserControl
   {
      static MovieAlbumBrowsingTaskbar()
      {
         Trace.SetMark(typeof(ImageVideoBrowsingTaskbar).FullName + " (.cctor)");
         // Runs once per type before the first instance exists, so designer support is set up
         // before any constructor loads XAML.
         Helper.DesignerSupport.Initialize();
      }

      public MovieAlbumBrowsingTaskbar()
      {
         Trace.SetMark(GetType().FullName + " (.ctor)");
         InitializeComponent();
      }
   }
}
