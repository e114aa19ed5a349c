/*
 * Dialog that lists the changes in a new version of an application. The constructor splits the
 * update text into lines for DetailInfos, sets the owner to the main window and binds to itself.
 * Update now closes it with a true dialog result, Skip with false. When IsMustUpdate is set,
 * CanShowCloseButton becomes false and the preview key handler swallows Alt+F4 and Escape, so
 * those keys cannot dismiss it.
 */
namespace Elnolin.Views
{
   using System.Collections.Generic;
   using System.Windows;
   using System.Windows.Input;
   using Ellemex.Framework.UXLibrary.Commands;
   using Ellemex.Framework.UXLibrary.Controls;
   using Ellemex.Library.Diagnostics;
   using Elnolin.Resources;
   using Elnolin.Sdk.Controls;
   using Elnolin.Sdk.Helper;

   public partial class NewVersionDetailInfoDialog : ToolWindow
   {
      private string mVersion = "";
      private string mAppTitle = "";
      private List<string> mDetailInfos = new List<string>();

      public NewVersionDetailInfoDialog(string appName, string version, string updateInfo, bool isMustUpdate = false)
      {
         InitializeComponent();
         this.Owner = Application.Current.MainWindow;
         this.Version = version;
         this.AppTitle = appName;
         this.IsMustUpdate = isMustUpdate;
         this.DataContext = this;

         // Splitting on both CR and LF and removing empty entries turns "a\r\n\r\nb" into just "a"
         // and "b", so Windows line ends and blank lines yield no empty items; a null updateInfo
         // throws here.
         this.DetailInfos.AddRange(updateInfo.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries));
      }

      public List<string> DetailInfos
      {
         get
         {
            return this.mDetailInfos;
         }
         set
         {
            this.mDetailInfos = value;
         }
      }

      public string AppTitle
      {
         get
         {
            return this.mAppTitle;
         }
         set
         {
            this.mAppTitle = value;
         }
      }

      public string Version
      {
         get
         {
            return this.mVersion;
         }
         set
         {
            this.mVersion = value;
         }
      }

      public string CombinedVersion
      {
         // Computed on each read, e.g. version "2.1" gives the localized availability text
         // followed by " - 2.1".
         get { return Strings.IDS_UPDATE_NEW_VERSION_IS_AVAILABLE + " - " + this.mVersion; }
      }

      public bool IsMustUpdate
      {
         get;
         private set;
      }

      public bool CanShowCloseButton
      {
         // Inverse of IsMustUpdate, which stays fixed after construction because its setter is
         // private.
         get { return this.IsMustUpdate == false; }
      }

      /// <summary>
      /// Shared by both buttons so the result is set before the window closes, letting the code
      /// that showed the dialog read true or false.
      /// </summary>
      private void CloseDialog(bool result)
      {
         this.DialogResult = result;
         this.Close();
      }

      private void btnUpdateNow_Click(object sender, RoutedEventArgs e)
      {
         this.CloseDialog(true);
      }

      private void btnSkip_Click(object sender, RoutedEventArgs e)
      {
         this.CloseDialog(false);
      }

      private void self_PreviewKeyDown(object sender, KeyEventArgs e)
      {
         if (this.IsMustUpdate == true)
         {
            // Alt+F4 arrives as a system key, so SystemKey is checked with Alt as the only
            // modifier; marking the event handled in the preview phase keeps these keys from
            // closing the window.
            if ((e.SystemKey == Key.F4 && Keyboard.Modifiers == ModifierKeys.Alt) || e.Key == Key.Escape)
            {
               e.Handled = true;
            }
         }

      }

      private void self_PreviewKeyUp(object sender, KeyEventArgs e)
      {

      }
   }
}
