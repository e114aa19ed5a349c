/*
 * Tool window that shows an application's name and binds to itself; its repair button calls a
 * launch helper, then closes the dialog with a true result.
 */
namespace Elnolin.Views
{
   using System.Windows;
   using Ellemex.Framework.UXLibrary.Commands;
   using Ellemex.Framework.UXLibrary.Controls;
   using Elnolin.Helper;
   using Elnolin.Sdk.Helper;

   public partial class NeedRepairDialog : ToolWindow
   {
      public NeedRepairDialog(string appName)
      {
         InitializeComponent();
         // AppTitle is assigned before DataContext is set, so the bindings see the name when they
         // first resolve.
         this.AppTitle = appName;
         this.DataContext = this;
      }

      public string AppTitle { get; set; }

      private void btnRepairNow_Click(object sender, RoutedEventArgs e)
      {
         SolutionExplorerHelper.LaunchEllemexStart();
         this.DialogResult = true;
         this.Close();
      }
   }
}
