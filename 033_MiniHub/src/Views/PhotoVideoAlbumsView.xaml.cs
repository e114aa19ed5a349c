/*
 * Provides a shared album list whose selection is passed to a PhotoVideoAlbumsViewModel. A left
 * double-click or the Return key asks that model to open the detail view. The four subclasses
 * differ only in the view mode they are exported for and in the view model they fetch from the
 * locator into DataContext, with a new instance created for each request.
 */
namespace MiniHub.Views
{
	using MiniHub.ViewModels;
	using Ellemex.Library.Extensions;
	using System.Windows.Input;
  using System.ComponentModel.Composition;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using Elnolin.Sdk.Attributes;

  /// <summary>
  /// Interaction logic for PhotoVideoAlbumsView.xaml
  /// </summary>
  public partial class PhotoVideoAlbumsView : UserControl
  {
		//-------------------------------------------------------------------------------
		public PhotoVideoAlbumsView()
		{
			InitializeComponent();
		}

    /// <summary>
    /// Hard cast: a DataContext of any other type throws InvalidCastException, and a null
    /// DataContext yields null.
    /// </summary>
    private PhotoVideoAlbumsViewModel ViewModel
    {
      get { return (PhotoVideoAlbumsViewModel)DataContext; }
    }
    
    //-------------------------------------------------------------------------------
    private void listBox_MouseDoubleClick( object sender, MouseButtonEventArgs e )
    {
      // A double-click opens the detail view only if it is a left click that lands inside a
      // ListBoxItem, the control is loaded, and at least one album is selected; double-clicks on
      // empty list space are ignored.
      if( e.ChangedButton != MouseButton.Left )
        return;

      FrameworkElement element = e.OriginalSource as FrameworkElement;
      if( element == null )
        return;

      ListBoxItem item = element.TryFindAncestor<ListBoxItem>();
      if( item == null )
        return;

      if( !IsLoaded )
        return;

      System.Collections.IList items = listBox.SelectedItems;
      if( items.Count == 0 )
        return;
      
      SwitchToDetailedView();
    }

    //-------------------------------------------------------------------------------
		private void listBox_SelectionChanged( object sender, SelectionChangedEventArgs e ) 
		{
      // Selection changes before load are skipped. Each selected item is cast to IAlbum, so an
      // item of another type throws InvalidCastException. The model receives a snapshot array: two
      // selected albums give a two-element array.
      if( !IsLoaded )
        return;

      System.Collections.IList items = listBox.SelectedItems;
      ViewModel.SetSelectedItems( items.Cast<IAlbum>().ToArray() );
		}

    //-------------------------------------------------------------------------------
    private void listBox_KeyDown( object sender, KeyEventArgs e )
    {
      // Pressing Return with nothing selected does nothing, which matches the double-click path.
      if( e.Key == Key.Return && listBox.SelectedItems.Count > 0 )
      {
        SwitchToDetailedView();
      }
    }

		//-------------------------------------------------------------------------------
		private void SwitchToDetailedView()
		{
      ViewModel.SwitchToDetailView();
		}
	}

  //-------------------------------------------------------------------------------
  [ExportViewAttribute( "MiniHubSpecificViewMode.ImageAlbums" )] [PartCreationPolicy( CreationPolicy.NonShared )]
  public class PhotoAlbumsView : PhotoVideoAlbumsView
  {
    public PhotoAlbumsView()
    {
      // Each subclass sets DataContext after the base constructor's InitializeComponent, looking
      // up the view model by the same key it is exported under.
      DataContext = Elnolin.Sdk.Locator.Instance.ViewModels[ "MiniHubSpecificViewMode.ImageAlbums" ];
    }
  }
  
  //-------------------------------------------------------------------------------
  [ExportViewAttribute( "MiniHubSpecificViewMode.VideoAlbums" )] [PartCreationPolicy( CreationPolicy.NonShared )]
  public class VideoAlbumsView : PhotoVideoAlbumsView
  {
    public VideoAlbumsView()
    {
      DataContext = Elnolin.Sdk.Locator.Instance.ViewModels[ "MiniHubSpecificViewMode.VideoAlbums" ];
    }
  }
  
  //-------------------------------------------------------------------------------
  [ExportViewAttribute( "MiniHubSpecificViewMode.MovieAlbums" )] [PartCreationPolicy( CreationPolicy.NonShared )]
  public class MovieAlbumsView : PhotoVideoAlbumsView
  {
    public MovieAlbumsView()
    {
      DataContext = Elnolin.Sdk.Locator.Instance.ViewModels[ "MiniHubSpecificViewMode.MovieAlbums" ];
    }
  }

  //-------------------------------------------------------------------------------
  [ExportViewAttribute( "MiniHubSpecificViewMode.TVShowAlbums" )] [PartCreationPolicy( CreationPolicy.NonShared )]
  public class TVShowAlbumsView : PhotoVideoAlbumsView
  {
    public TVShowAlbumsView()
    {
      DataContext = Elnolin.Sdk.Locator.Instance.ViewModels[ "MiniHubSpecificViewMode.TVShowAlbums" ];
    }
  }
}
