/*
 * Code-behind for the image and video search result lists, where each of three gestures runs the
 * main view model's default command if that command can execute. The gestures are a left
 * double-click on a list item without Ctrl or Shift, Return, and Alt followed by Return. The base
 * class ImageVideoViewBase switches between the slider and the scroll bar that this class exposes
 * through two overrides. The derived search views only choose their settings entry and view model
 * by key.
 */
using Ellemex.MediaLibrary;
using Ellemex.Library.Controls;
using ViewSlider = Ellemex.Library.Controls.AccelerationSlider;
using System.ComponentModel;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Input;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using Microsoft.Win32;
using MiniHome.Controls;
using MiniHub.Properties;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Providers;
using Elnolin.Settings;
using Ellemex.MediaCapsule.Player.Sources;
using Ellemex.Library.Extensions;
using Ellemex.Library.Computer;
using System.IO.Packaging;
using Ellemex.Library.ImageUtils;
using Ellemex.Library.ProcessUtils;
using System.ComponentModel.Composition;
using MiniHub.ViewModels;
using System.Windows.Controls.Primitives;
using Elnolin.Sdk.Controls;
using System.Windows.Threading;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Ellemex.Library.Processor;
using MiniHome.Threading;
using Ellemex.Library.Threading;
using Ellemex.Library.ThreadPools;
using System.Windows.Media.Animation;
using MiniHome.Extensions;
using Ellemex.MediaHub.Sdk;
using Ellemex.Library.Threading.Async;

namespace MiniHub.Views
{
  public partial class ImageVideoSearchView : ImageVideoViewBase
  {
    /// <summary>
    /// Resolved from the composition container's MainViewModel as each instance is constructed,
    /// before InitializeComponent runs.
    /// </summary>
    private readonly ICommand defaultCommand = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>().DefaultCommand;

    /// <summary>
    /// Set by the derived constructors from the settings helper; this class leaves it null.
    /// </summary>
    public Elnolin.Sdk.Helper.ViewSetting Setting { get; protected set; }

    public ImageVideoSearchView()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Hands the XAML slider to ImageVideoViewBase, which shows it in StandardScroll mode.
    /// </summary>
    protected override FrameworkElement DynamicSlider
    {
      get
      {
        return this.dynamicSlider;
      }
    }

    /// <summary>
    /// Hands the XAML scroll bar to ImageVideoViewBase, which shows it in ModernScroll mode.
    /// </summary>
    protected override FrameworkElement DirectScrollBar
    {
      get
      {
        return this.directScrollBar;
      }
    }

    private void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      if ((Keyboard.Modifiers.HasFlag(ModifierKeys.Control) == false) &&
          (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) == false) &&
          (e.ChangedButton == MouseButton.Left))
      {
        // A low level handler will call this event handler multiple times if the listboxitem gets 
        // scrolled. The Handled stops this.
        e.Handled = true;

        // For thumb-container and listbox template and filtering the listboxitem receives also the
        // event. This is more easy than parent checking in the XAML.
        DependencyObject htr = e.OriginalSource as DependencyObject;
        if (htr != null)
        {

          // The predicate accepts the first ancestor found, so the command runs for any click that
          // starts inside a grouping list item below GroupingListBox; double-clicks elsewhere in
          // the list do nothing.
          if (htr.TryFindAncestor<Elnolin.Sdk.GroupingList.ListItem>(this.GroupingListBox, (x) =>
          {
            return true;
          }) != null)
          {
            if (defaultCommand.CanExecute(null))
            {
              defaultCommand.Execute(null);
            }
          }
        }
      }
    }

    /// <summary>
    /// Plain Return lands here; with Alt held, WPF reports Key.System and puts Return in SystemKey,
    /// which the preview handler deals with.
    /// </summary>
    private void GroupingListBox_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Return)
      {
        if (defaultCommand.CanExecute(null))
        {
          defaultCommand.Execute(null);
        }
      }
    }

    /// <summary>
    /// Set when an Alt key goes down and consumed by the next preview key event, so only the key
    /// pressed straight after Alt is checked.
    /// </summary>
    private bool AltKeyPressed = false;

    private void GroupingListBox_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      if (AltKeyPressed == true)
      {
        AltKeyPressed = false;
        // The flag is cleared before the key is tested, so Alt, X, Return does not run the
        // command, while Alt, Return does.
        if (e.SystemKey == Key.Return)
        {
          if (defaultCommand.CanExecute(null))
          {
            defaultCommand.Execute(null);
          }
        }
      }
      // This test comes after the reset, so an Alt press directly after another Alt press still
      // sets the flag.
      if ((e.SystemKey == Key.LeftAlt) || (e.SystemKey == Key.RightAlt))
      {
        AltKeyPressed = true;
      }
    }

  }

  #region Image Video
  /// <summary>
  /// Export name and view-model key are the same string, as in the video variant below.
  /// </summary>
  [ExportView("MainViewMode.ImageSearch")]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class ImageSearchView : ImageVideoSearchView
  {
    public ImageSearchView()
    {
      this.Setting = MiniHub.Helper.MiniHubViewSettingsHelper.Instance.Settings["ImageSearchView"];

      this.DataContext = Locator.Instance.ViewModels["MainViewMode.ImageSearch"];
    }
  }

  [ExportView("MainViewMode.VideoSearch")]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class VideoSearchView : ImageVideoSearchView
  {
    public VideoSearchView()
    {
      this.Setting = MiniHub.Helper.MiniHubViewSettingsHelper.Instance.Settings["VideoSearchView"];

      this.DataContext = Locator.Instance.ViewModels["MainViewMode.VideoSearch"];
    }
  }
  #endregion
}
