/*
 * Code-behind for an album detail list on BackItUpMusicViewBase: ContentView gives the base class
 * the list box declared in XAML, and a right-button press in that list clears the album-cover
 * selection in the view model.
 */
using System.Windows.Input;
using Elnolin.ViewModels;
using Ellemex.Library.Diagnostics;

namespace Elnolin.Views
{
    public partial class BackItUpMusicDetailListAlbumView : BackItUpMusicViewBase
    {
        static BackItUpMusicDetailListAlbumView() {
            Trace.SetMark(typeof(MediaItemMusicDetailListAlbumView).FullName + " (.cctor)");
            Helper.DesignerSupport.Initialize();
        }

        public BackItUpMusicDetailListAlbumView() {
            InitializeComponent();
        }

        protected override Sdk.List.ListBox ContentView
        {
            get
            {
                return contentView;
            }
        }

        private void contentView_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e) {
            var vm = DataContext as IMusicViewModel;
            // Does nothing when DataContext is null or is not an IMusicViewModel.
            if (vm != null) {
                vm.SetAlbumCoverSelected(false, null);
            }
        }
    }
}
