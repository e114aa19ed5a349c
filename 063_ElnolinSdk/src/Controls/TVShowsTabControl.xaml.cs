/*
 * Shows the posters of the current selection in one of two panels of a WPF user control. On load
 * it subscribes to PropertyChanged of its DataContext when that is a ViewModelBase, and it
 * unsubscribes on unload. A selection change from a TV-show browsing view model binds posters2 to
 * the posters of the single selected show, season or episode that matches the current view mode. A
 * selection change from an item-info view model binds posters1 to the posters of a single selected
 * movie. A panel collapses when no single item qualifies.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Elnolin.Sdk.ViewModels;
using System.ComponentModel;

namespace Elnolin.Sdk.Controls
{
  /// <summary>
  /// Interaction logic for TVShowsTabControl.xaml
  /// </summary>
  public partial class TVShowsTabControl : UserControl
  {
    /// <summary>
    /// Resolved from the composition container when the field initializer runs, before the
    /// constructor body.
    /// </summary>
    private IMainViewModel mainViewModel = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();
 
    public TVShowsTabControl()
    {
      InitializeComponent();
      this.Loaded += self_Loaded;
      this.Unloaded += self_Unloaded;
      this.IsVisibleChanged += self_IsVisibleChanged;
    }

    private void self_Loaded(object sender, RoutedEventArgs e)
    {
      if (this.DataContext is ViewModelBase)
      {
        (this.DataContext as ViewModelBase).PropertyChanged += MainViewModelBase_PropertyChanged;
      }
    }

    private void self_Unloaded(object sender, RoutedEventArgs e)
    {
      if (this.DataContext is ViewModelBase)
      {
        (this.DataContext as ViewModelBase).PropertyChanged -= MainViewModelBase_PropertyChanged;
      }
    }

    private void MainViewModelBase_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Starts false, so any path that finds no single item with metadata or a movie collapses the
      // panel.
      bool visibility = false;
      // The browsing interface is tested first, so a sender that implements both interfaces never
      // reaches the movie branch.
      ITVShowBrowsingViewModel browsingViewModel = sender as ITVShowBrowsingViewModel;
      if (browsingViewModel != null)
      {
        if (e.PropertyName.Equals("SelectedEpisodes", System.StringComparison.OrdinalIgnoreCase) ||
            e.PropertyName.Equals("SelectedSeasons", System.StringComparison.OrdinalIgnoreCase) ||
            e.PropertyName.Equals("SelectedTVShows", System.StringComparison.OrdinalIgnoreCase))
        {
          ITVShowItemViewModel selectedTVShow = null;
          // Only a selection count of exactly one in the active view mode is used; for example,
          // two selected seasons in season view leave selectedTVShow null, and posters2 collapses.
          if (browsingViewModel.MediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.TVShowView" && browsingViewModel.SelectedTVShows.Count == 1)
          {
            selectedTVShow = browsingViewModel.SelectedTVShows.First();
          }
          else if (browsingViewModel.MediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.SeasonView" && browsingViewModel.SelectedSeasons.Count == 1)
          {
            selectedTVShow = browsingViewModel.SelectedSeasons.First();
          }
          else if (browsingViewModel.MediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.EpisodeView" && browsingViewModel.SelectedEpisodes.Count == 1)
          {
            selectedTVShow = browsingViewModel.SelectedEpisodes.First();
          }

          if (selectedTVShow != null)
          {
            var tvShowMetadata = selectedTVShow.Metadata;
            if (tvShowMetadata != null)
            {
              posters2.ItemsSource = tvShowMetadata.Posters;
              visibility = true;
            }
          }

          // This runs only for the three selection properties, so other property changes leave
          // posters2 as it is.
          posters2.Visibility = visibility ? Visibility.Visible : Visibility.Collapsed;
        }
      }
      else
      {
        IItemInfoSupportingViewModel itemInfoSupportingViewModel = sender as IItemInfoSupportingViewModel;
        if (itemInfoSupportingViewModel != null
          && e.PropertyName.Equals("SelectedItems", System.StringComparison.OrdinalIgnoreCase))
        {
          // Only movie items are counted, so one movie selected alongside non-movie items still
          // shows its posters.
          if (itemInfoSupportingViewModel.SelectedItems.OfType<MovieItemViewModel>().Count() == 1)
          {
            MovieItemViewModel movieItemViewModel = itemInfoSupportingViewModel.SelectedItems.OfType<MovieItemViewModel>().FirstOrDefault();
            if (movieItemViewModel != null)
            {
              posters1.ItemsSource = movieItemViewModel.Posters;
              visibility = true;
            }
          }

          posters1.Visibility = visibility ? Visibility.Visible : Visibility.Collapsed;
        }
      }
    }

    private void self_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
    {

    }
  }
}
