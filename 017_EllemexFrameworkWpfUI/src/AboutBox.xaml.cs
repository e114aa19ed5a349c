using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.Framework.Toolkit;
using Ellemex.Framework.UXLibrary.Helper;
using Ellemex.Framework.UXLibrary.Helper.Bbcode;
using Ellemex.Framework.UXLibrary;


namespace Ellemex.Framework.Wpf.UI
{
  public partial class AboutBox : ToolWindow
  {
    /// <summary>
    /// Kept so the finalizer unsubscribes from the same application instance the constructor
    /// subscribed to.
    /// </summary>
    private EllemexApplication application;
    private Storyboard applicationDefinitionStoryboard;
    /// <summary>
    /// True after Begin, so the next UpdateAnimation pauses and rewinds the storyboard before it
    /// changes the animations.
    /// </summary>
    private bool storyboardRuns;

    public AboutBox ()
    {
       application = EllemexApplication.Current;
       if (application != null) {
         // Since we can't detach the handler, we must take care that the AboutBox WPF control
         // won't have a root element other than its window so that when the application object  
         // holds a handler in the worst case that means that the garbage collector will not collect
         // the element itself and its subtree.
         application.UICultureChanged += UICultureChanged;
       }
       InitializeComponent();

       applicationDefinitionStoryboard =
         (Storyboard) ApplicationDefinitionTextbox.FindResource("ApplicationDefinitionStoryboard");

      try
      {
        if (application != null)
        {
          var strg = ((System.Windows.Application)application).FindResource("Ellemex.Global.Copyright").ToString();
          strg = strg.Replace('\n', ' ');

          var addrs = ((System.Windows.Application)application).FindResource("Ellemex.Global.CompanyAddress").ToString();
          txtCopyrightAndAddress.Text = strg + " " + addrs;
        }
      }
      catch (Exception exception)
      {

      }
    }

    ~AboutBox ()
    {
      if (application != null) {
          application.UICultureChanged -= UICultureChanged;
      }
    }
    private void UICultureChanged (object sender, UICultureChangedEventArgs e)
    {
      UpdateAnimation();
    }

    private void CloseButton_Click (object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void borderTitle_MouseLeftButtonDown (object sender, MouseButtonEventArgs e)
    {
      // Lets the borderless window be dragged by its title border; this is called while the left
      // button is down, which DragMove needs.
      DragMove();
    }

    private void Hyperlink_Click (object sender, RoutedEventArgs e)
    {
      // A failure to start the browser process is logged as a warning and does not escape the
      // click handler.
      ThrowAway.Invoke (() => {
        try {
          Process.Start ("http://www.ellemex.example");
        } catch (System.ComponentModel.Win32Exception ex) {
          Logger.Warn ("Launching Ellemex website failed", ex);
        }
      });
    }

    private void ApplicationDefinitionTextbox_Loaded (object sender, RoutedEventArgs e)
    {
      UpdateAnimation();
    }

    private void UpdateAnimation()
    {
      // Pausing and seeking to zero puts the text back at its start position before new timings
      // are applied.
      if (storyboardRuns) {
        applicationDefinitionStoryboard.Pause (this);
        applicationDefinitionStoryboard.Seek (this, TimeSpan.FromSeconds (0.0), TimeSeekOrigin.BeginTime);
        storyboardRuns = false;
      }

      double heightCanvas = ApplicationDefinitionTextbox.ActualHeight;
      double heightClip = ApplicationDefinitionCanvas.ActualHeight;

      ApplicationDefinitionContainer.Visibility = string.IsNullOrEmpty (ApplicationDefinitionTextbox.Text) ? Visibility.Hidden : Visibility.Visible;

      // A clip height of 0 means the canvas is not laid out yet, and text that fits needs no
      // scrolling; in both cases the storyboard stays stopped.
      if (heightClip <= 0.0 || heightCanvas <= heightClip) {
        return;
      }

      var scroll1 = (System.Windows.Media.Animation.DoubleAnimation)applicationDefinitionStoryboard.Children[0];
      var scroll2 = (System.Windows.Media.Animation.DoubleAnimation)applicationDefinitionStoryboard.Children[1];
      double lineCount = ApplicationDefinitionTextbox.LineCount;
      double duration1 = lineCount * 1.2; // experimental average for reading a line
      scroll1.BeginTime = TimeSpan.FromSeconds (4.0);
      scroll1.Duration = TimeSpan.FromSeconds (duration1);
      scroll1.From = 0.0;
      scroll1.To = -heightCanvas;

      // Example: text 300 high, canvas 100 and 10 lines give duration1 = 12 s (0 to -300, starting
      // at 4 s) and duration2 = 100/300*12 = 4 s (100 to 0, starting at 16 s). Both move 25 units
      // per second, so the text scrolls out at the top and comes back in from the bottom at the
      // same speed.
      double duration2 = heightClip / heightCanvas * duration1;
      scroll2.BeginTime = TimeSpan.FromSeconds (4.0 + duration1);
      scroll2.Duration = TimeSpan.FromSeconds (duration2);
      scroll2.From = heightClip;
      scroll2.To = 0.0;

      // Passing true makes the storyboard controllable, which the Pause and Seek calls on the next
      // run need.
      applicationDefinitionStoryboard.Begin (this, true);
      storyboardRuns = true;
    }
  }

}
