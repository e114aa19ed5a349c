/*
 * Taskbar control exported under "MainViewMode.TVShowBrowsing"; the non-shared policy gives each
 * import its own instance, and InitializeComponent loads the XAML layout.
 */
namespace Elnolin.Views
{
   using System.ComponentModel.Composition;
   using System.Windows.Controls;
   using Ellemex.Library.Diagnostics;
   using Elnolin.Sdk.Attributes;

   [ExportTaskbar("MainViewMode.TVShowBrowsing")]
   [PartCreationPolicy(CreationPolicy.NonShared)]
   public partial class TVShowBrowsingTaskbar : UserControl
   {
      static TVShowBrowsingTaskbar()
      {
         Trace.SetMark(typeof(ImageVideoBrowsingTaskbar).FullName + " (.cctor)");
         // A static constructor runs once before any instance, so designer setup precedes the
         // first XAML load.
         Helper.DesignerSupport.Initialize();
      }

      public TVShowBrowsingTaskbar()
      {
         Trace.SetMark(GetType().FullName + " (.ctor)");
         InitializeComponent();
      }
   }
}
