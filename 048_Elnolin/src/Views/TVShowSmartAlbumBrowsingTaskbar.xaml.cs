/*
 * Taskbar control exported under "MainViewMode.TVShowSmartAlbumBrowsing" with a non-shared
 * creation policy, so each import receives a new instance, laid out by its XAML.
 */
namespace Elnolin.Views
{
   using System.ComponentModel.Composition;
   using System.Windows.Controls;
   using Ellemex.Library.Diagnostics;
   using Elnolin.Sdk.Attributes;

   [ExportTaskbar("MainViewMode.TVShowSmartAlbumBrowsing")]
   [PartCreationPolicy(CreationPolicy.NonShared)]
   public partial class TVShowSmartAlbumBrowsingTaskbar : UserControl
   {
      static TVShowSmartAlbumBrowsingTaskbar()
      {
         Trace.SetMark(typeof(ImageVideoBrowsingTaskbar).FullName + " (.cctor)");
         // Because a static constructor runs once before the first instance, designer support is
         // in place before any XAML is loaded.
         Helper.DesignerSupport.Initialize();
      }

      public TVShowSmartAlbumBrowsingTaskbar()
      {
         Trace.SetMark(GetType().FullName + " (.ctor)");
         InitializeComponent();
      }
   }
}
