/*
 * Shows a blocking error window with a message, an optional list of detail items and a switch that
 * shows or hides those details. The four static Show overloads fill in missing arguments (null
 * details, both flags false) and all end in the five-argument overload, which builds the dialog,
 * gives it the active window as owner and waits in ShowDialog. The dialog is its own DataContext,
 * so bindings read its Text, flags and Details directly.
 */
using System.Collections.Generic;
using System.Windows;

using System.Windows.Controls;

using Ellemex.Library.Extensions;
using Ellemex.Framework.UXLibrary.Controls;

namespace Elnolin.Sdk.Dialogs
{
  public partial class GeneralErrorDialog
  {
    public static readonly DependencyProperty TextProperty =
      DependencyProperty.Register("Text", typeof(string), typeof(GeneralErrorDialog));

    public string Text {
      get { return (string)GetValue(TextProperty); }
      set { SetValue(TextProperty, value); }
    }

    public static readonly DependencyProperty AreDetailsVisibleProperty =
      DependencyProperty.Register("AreDetailsVisible", typeof(bool), typeof(GeneralErrorDialog));

    public bool AreDetailsVisible {
      get { return (bool)GetValue(AreDetailsVisibleProperty); }
      set { SetValue(AreDetailsVisibleProperty, value); }
    }

    public static readonly DependencyProperty AreDetailsAvailableProperty =
      DependencyProperty.Register("AreDetailsAvailable", typeof(bool), typeof(GeneralErrorDialog));

    public bool AreDetailsAvailable {
      get { return (bool)GetValue(AreDetailsAvailableProperty); }
      set { SetValue(AreDetailsAvailableProperty, value); }
    }

    /// <summary>
    /// A plain property rather than a dependency property; Show assigns it before the window opens.
    /// </summary>
    public IEnumerable<ErrorItem> Details { get; set; }

    public Button DefaultButton
    {
      get { return okButton; }
    }

    public GeneralErrorDialog()
    {
      InitializeComponent();
      // Without this, bindings to Text, AreDetailsVisible and Details would have no source.
      DataContext = this;
    }

    void Button_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void ExpandButton_Click(object sender, RoutedEventArgs e)
    {
      // Each click flips the flag, so two clicks restore the starting state.
      AreDetailsVisible = !AreDetailsVisible;
    }

    private void ToolWindow_Loaded(object sender, RoutedEventArgs e)
    {
      // Makes Enter trigger the OK button once the window has loaded.
      DefaultButton.IsDefault = true;
    }

    public static void Show(string title, string content)
    {
      Show(null, title, content, false, false);
    }

    public static void Show(IEnumerable<ErrorItem> details, string title, string content)
    {
      Show(details, title, content, false, false);
    }

    public static void Show(IEnumerable<ErrorItem> details, string title, string content, bool areDetailsAvailable)
    {
      Show(details, title, content, areDetailsAvailable, false);
    }

    public static void Show(IEnumerable<ErrorItem> details, string title, string content, bool areDetailsAvailable, bool areDetailsVisible)
    {
      var dlg = new GeneralErrorDialog
      {
        Owner = Application.Current.FindActiveWindow(),
        Text = content,
        AreDetailsVisible = areDetailsVisible,
        AreDetailsAvailable = areDetailsAvailable,
        Details = details,
        Title = title
      };

      // Blocks the caller until Button_Click calls Close.
      dlg.ShowDialog();
    }
  }
}
