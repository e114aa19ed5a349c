/*
 * Album detail list for music, handing its XAML list to the base class through ContentView and
 * resetting the album cover selection when a right click begins on the list.
 */
using System.Windows.Input;
using Ellemex.Library.Diagnostics;
using Elnolin.Helper;
using Elnolin.Sdk.List;
using Elnolin.ViewModels;

namespace Elnolin.Views
{
  /// <summary>
  /// Interaction logic for MediaItemMusicDetailListAlbumView.xaml
  /// </summary>
  public partial class MediaItemMusicDetailListAlbumView: MediaItemMusicViewBase2
  {
    static MediaItemMusicDetailListAlbumView()
    {
      Trace.SetMark(typeof(MediaItemMusicDetailListAlbumView).FullName + " (.cctor)");
      DesignerSupport.Initialize();
    }

    public MediaItemMusicDetailListAlbumView()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Gives the base class access to the list declared in XAML.
    /// </summary>
    protected override ListBox ContentView
    {
      get
      {
        return this.contentView;
      }
    }

    /// <summary>
    /// The preview event tunnels, so the album cover is reset with (false, null) before the list
    /// handles the right click; a DataContext that is not an IMusicViewModel is ignored.
    /// </summary>
    private void contentView_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
      var vm = this.DataContext as IMusicViewModel;
      if (vm != null)
      {
        vm.SetAlbumCoverSelected(false, null);
      }
    }
  }
}
