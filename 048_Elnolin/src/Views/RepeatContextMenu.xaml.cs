/*
 * Context menu whose items come from its XAML; the static constructor sets up designer support
 * once for the type, before any instance loads that XAML.
 */
namespace Elnolin.Views
{
   using System.Windows.Controls;
   using Ellemex.Library.Diagnostics;

   public partial class RepeatContextMenu : ContextMenu
   {
      static RepeatContextMenu()
      {
         Trace.SetMark(typeof(VolumeContextMenu).FullName + " (.cctor)");
         Helper.DesignerSupport.Initialize();
      }

      public RepeatContextMenu()
      {
         Trace.SetMark(GetType().FullName + " (.ctor)");
         InitializeComponent();
      }
   }
}
