/*
 * Taskbar control exported under "MainViewMode.TVShowAlbumBrowsing" with a non-shared creation
 * policy, so each import gets a new instance whose layout comes from XAML.
 */
namespace Elnolin.Views
{
   using System.ComponentModel.Composition;
   using System.Windows.Controls;
   using Ellemex.Library.Diagnostics;
   using Elnolin.Sdk.Attributes;

   [ExportTaskbar("MainViewMode.TVShowAlbumBrowsing")]
   [PartCreationPolicy(CreationPolicy.NonShared)]
   public partial class TVShowAlbumBrowsingTaskbar : UserControl
   {
      static TVShowAlbumBrowsingTaskbar()
      {
         Trace.SetMark(typeof(ImageVideoBrowsingTaskbar).FullName + " (.cctor)");
         // Runs once per type before the first instance, so designer support is ready before
         // InitializeComponent.
         Helper.DesignerSupport.Initialize();
      }

      public TVShowAlbumBrowsingTaskbar()
      {
         Trace.SetMark(GetType().FullName + " (.ctor)");
         InitializeComponent();
      }
   }
}
