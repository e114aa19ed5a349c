/*
 * View control exported under "MainViewMode.MovieBrowsing" as a non-shared part; each import
 * builds a new instance, and the layout comes from XAML without a data context set here.
 */
namespace Elnolin.Views
{
   using System.Windows.Controls;
   using Ellemex.Library.Diagnostics;
   using Elnolin.Helper;
   using Elnolin.Sdk.Attributes;
   using System.ComponentModel.Composition;

   [ExportView("MainViewMode.MovieBrowsing")]
   [PartCreationPolicy(CreationPolicy.NonShared)]
   public partial class MovieBrowsingView : UserControl
   {
      static MovieBrowsingView()
      {
         Trace.SetMark(typeof(MusicBrowsingView).FullName + " (.cctor)");
         // Executed once per type before any instance is built, so designer support precedes the
         // first XAML load.
         DesignerSupport.Initialize();
      }

      public MovieBrowsingView()
      {
         Trace.SetMark(GetType().FullName + " (.ctor)");
         InitializeComponent();
      }
   }
}
