/*
 * TVShowBrowsingView loads the XAML layout without setting a data context. TVShowAllBrowsingView,
 * the class exported under "MainViewMode.TVShowBrowsing" as a non-shared part, inherits that
 * layout and adds the view model from the locator.
 */
namespace Elnolin.Views
{
   using System.Windows.Controls;
   using Ellemex.Library.Diagnostics;
   using Helper;
   using System.ComponentModel.Composition;
   using Sdk;
   using Sdk.Attributes;
   
   public partial class TVShowBrowsingView : UserControl
   {
      static TVShowBrowsingView()
      {
         Trace.SetMark(typeof(MusicBrowsingView).FullName + " (.cctor)");
         DesignerSupport.Initialize();
      }

      public TVShowBrowsingView()
      {
         Trace.SetMark(GetType().FullName + " (.ctor)");
         InitializeComponent();
      }
   }

   [ExportView("MainViewMode.TVShowBrowsing")]
   [PartCreationPolicy(CreationPolicy.NonShared)]
   public class TVShowAllBrowsingView : TVShowBrowsingView
   {
      public TVShowAllBrowsingView()
      {
         // The base constructor has already run InitializeComponent, so the context is set after
         // the XAML loads; WPF re-evaluates the bindings when it changes.
         DataContext = Locator.Instance.ViewModels["MainViewMode.TVShowBrowsing"];
      }
   }
}
