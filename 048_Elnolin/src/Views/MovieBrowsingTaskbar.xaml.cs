/*
 * Taskbar control exported under "MainViewMode.MovieBrowsing"; the non-shared policy makes the
 * container build a new instance for each import, and InitializeComponent loads its XAML layout.
 */
namespace Elnolin.Views
{
   using System.ComponentModel.Composition;
   using System.Windows.Controls;
   using Ellemex.Library.Diagnostics;
   using Elnolin.Sdk.Attributes;

   [ExportTaskbar("MainViewMode.MovieBrowsing")]
   [PartCreationPolicy(CreationPolicy.NonShared)]
   public partial class MovieBrowsingTaskbar : UserControl
   {
      static MovieBrowsingTaskbar()
      {
         Trace.SetMark(typeof(ImageVideoBrowsingTaskbar).FullName + " (.cctor)");
         // A static constructor runs once, before the first instance, so designer setup happens
         // before any XAML is loaded.
         Helper.DesignerSupport.Initialize();
      }

      public MovieBrowsingTaskbar()
      {
         Trace.SetMark(GetType().FullName + " (.ctor)");
         InitializeComponent();
      }
   }
}
