/*
 * Code-behind for the movie list that keeps the list's selection and the data context's selection
 * in step. It also runs the main view model's default command on double-click, Return or Alt
 * followed by Return. Handlers on contentView and on an ISelectionProvider data context are
 * attached on Loaded and removed on Unloaded. Selection made in the list is pushed to the
 * IBrowsingViewModel, and selection changes raised by the provider are copied back into the list.
 * The selectionChanging flag stops a provider event raised during that push from reapplying the
 * list's own selection. MovieSearchView, built on MovieBrowsingView, only chooses its settings
 * entry and view model by key.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Collections.Generic;
using Microsoft.Win32;
using MiniHome.Controls;
using MiniHub.Properties;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Providers;
using Elnolin.Settings;
using Ellemex.MediaLibrary;
using Ellemex.Library.Extensions;
using Ellemex.Library.Computer;
using System.ComponentModel.Composition;
using MiniHub.ViewModels;
using Elnolin.Sdk.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.List;
using Elnolin.Sdk.Attributes;
using System;

namespace MiniHub.Views
{
  public partial class MediaItemMovieDetailView : UserControl
  {
    /// <summary>
    /// True only while SelectItems pushes the list's selection to the view model.
    /// </summary>
    private bool selectionChanging = false;

    public MediaItemMovieDetailView()
    {
      this.Loaded += self_Loaded;
      this.Unloaded += self_Unloaded;

      InitializeComponent();
    }

    private void self_Loaded(object sender, RoutedEventArgs e)
    {
      contentView.SelectionChanged += contentView_SelectionChanged;
      contentView.MouseDoubleClick += contentView_MouseDoubleClick;
      contentView.PreviewKeyDown += ContentView_PreviewKeyDown;
      contentView.KeyDown += contentView_KeyDown;

      ISelectionProvider provider = this.DataContext as ISelectionProvider;
      if (provider != null)
      {
        // The list starts from the provider's current selection collection before the provider's
        // event is hooked.
        contentView.SetSelectedItemCollection(provider.SelectedItems);

        provider.SelectionChanged += new EventHandler(SelectionProvider_SelectionChanged);
      }
    }

    /// <summary>
    /// The selection, mouse and key handlers added in Loaded are removed, so each reload adds them
    /// only once.
    /// </summary>
    private void self_Unloaded(object sender, RoutedEventArgs e)
    {
      // Unregister when the selection collection will be exchanged since else memory leaks accour.
      contentView.SelectionChanged -= contentView_SelectionChanged;
      contentView.MouseDoubleClick -= contentView_MouseDoubleClick;
      contentView.PreviewKeyDown -= ContentView_PreviewKeyDown;
      contentView.KeyDown -= contentView_KeyDown;

      ISelectionProvider provider = this.DataContext as ISelectionProvider;
      if (provider != null)
      {
        // A freshly created delegate still removes the one added in Loaded, because delegates
        // compare equal by target and method.
        provider.SelectionChanged -= new EventHandler(SelectionProvider_SelectionChanged);
      }
    }

    private void contentView_SelectionChanged(object sender, EventArgs e)
    {
      // Without this bracket, a provider SelectionChanged raised during the push would call
      // SetSelectedItemCollection on the list while its own selection change is in progress.
      selectionChanging = true;
      SelectItems();
      selectionChanging = false;
    }

    private void SelectionProvider_SelectionChanged(object sender, EventArgs e)
    {
      if (selectionChanging == false)
      {
        ISelectionProvider provider = this.DataContext as ISelectionProvider;
        if (provider != null)
        {
          contentView.SetSelectedItemCollection(provider.SelectedItems);
        }
      }
    }

    /// <summary>
    /// We need that for the video player view since else the selection is empty.
    /// </summary>
    private void SelectItems()
    {
      // Cast requires every selected item to be an IUIMediaItem and throws InvalidCastException
      // otherwise; an empty selection yields an empty list, which is still passed on.
      List<IUIMediaItem> objects = contentView.SelectedItems.Cast<IUIMediaItem>().ToList();
      if (objects == null)
      {
        return;
      }

      IBrowsingViewModel viewmodel = this.DataContext as IBrowsingViewModel;
      if (viewmodel != null)
      {
        // No we need the update since else the command CanExecute will not be refresehd since there is no sync with the binding.
        viewmodel.SetSelectedItems(objects);
      }

    }

    private void contentView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      var frameworkElement = e.OriginalSource as FrameworkElement;

      // A double-click inside a CheckBox only toggles the box and does not also open the item.
      if (frameworkElement.TryFindAncestor<CheckBox>() != null)
      {
        // Else we get double hit
        // Stop event execution
        return;
      }

      // Clicks outside any list item, such as on empty space, run nothing.
      if (frameworkElement.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>() == null)
      {
        return;
      }

      DefaultAction();
    }

    /// <summary>
    /// Same Alt-then-Return tracking as the search view: set by an Alt key, cleared by whatever key
    /// follows.
    /// </summary>
    private bool AltKeyPressed = false;

    /// <summary>
    /// Resolved from MainViewModel during construction, before InitializeComponent runs.
    /// </summary>
    private readonly ICommand defaultCommand = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>().DefaultCommand;

    private void ContentView_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      if (AltKeyPressed == true)
      {
        // Cleared before the key is tested, so Alt, X, Return does nothing, while Alt, Return runs
        // the default action.
        AltKeyPressed = false;
        if (e.SystemKey == Key.Return)
        {
          DefaultAction();
        }
      }
      if ((e.SystemKey == Key.LeftAlt) || (e.SystemKey == Key.RightAlt))
      {
        AltKeyPressed = true;
      }
    }

    /// <summary>
    /// Plain Return; Return with Alt held arrives as a system key and is handled in the preview
    /// handler.
    /// </summary>
    private void contentView_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Return)
      {
        DefaultAction();
      }
    }

    /// <summary>
    /// The command runs only when the data context is an IBrowsingViewModel, although the command
    /// comes from MainViewModel and is called with a null parameter.
    /// </summary>
    private void DefaultAction()
    {
      var mediaItemBrowsingViewModel = this.DataContext as IBrowsingViewModel;

      if (mediaItemBrowsingViewModel != null)
      {
        if (defaultCommand.CanExecute(null))
        {
          defaultCommand.Execute(null);
        }
      }
    }
  }

  #region Movie
  /// <summary>
  /// The export name equals the view-model key used in the constructor.
  /// </summary>
  [ExportView("MainViewMode.MovieSearch")]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class MovieSearchView : MovieBrowsingView
  {
    public MovieSearchView()
    {
      this.Setting = MiniHub.Helper.MiniHubViewSettingsHelper.Instance.Settings["MovieSearchView"];

      this.DataContext = Locator.Instance.ViewModels["MainViewMode.MovieSearch"];
    }
  }
  #endregion
}
