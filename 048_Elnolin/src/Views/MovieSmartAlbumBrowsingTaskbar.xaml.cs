/*
 * Taskbar control exported under "MainViewMode.MovieSmartAlbumBrowsing" with a non-shared creation
 * policy, so each import receives its own instance, laid out by XAML.
 */
namespace Elnolin.Views
{
   using System.ComponentModel.Composition;
   using System.Windows.Controls;
   using Ellemex.Library.Diagnostics;
   using Elnolin.Sdk.Attributes;

   [ExportTaskbar("MainViewMode.MovieSmartAlbumBrowsing")]
   [PartCreationPolicy(CreationPolicy.NonShared)]
   public partial class MovieSmartAlbumBrowsingTaskbar : UserControl
   {
      static MovieSmartAlbumBrowsingTaskbar()
      {
         Trace.SetMark(typeof(ImageVideoBrowsingTaskbar).FullName + " (.cctor)");
         // Because a static constructor runs once before the first instance, designer support is
         // in place before any constructor calls InitializeComponent.
         Helper.DesignerSupport.Initialize();
      }

      public MovieSmartAlbumBrowsingTaskbar()
      {
         Trace.SetMark(GetType().FullName + " (.ctor)");
         InitializeComponent();
      }
   }
}
