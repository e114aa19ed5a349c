/*
 * Code-behind for a music thumbnail list on BackItUpMusicViewBase that passes left-button presses
 * and releases anywhere in the view to the base class's StartLinkCapture and StopLinkCapture. The
 * two preview handlers are attached in Loaded and detached in Unloaded, so they are active only
 * between those two events.
 */
using System.Windows;
using System.Windows.Input;
using Ellemex.Library.Diagnostics;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for BackItUpMusicListThumbnailView
    /// </summary>
    public partial class BackItUpMusicListThumbnailView : BackItUpMusicViewBase
    {
        static BackItUpMusicListThumbnailView() {
            Trace.SetMark(typeof(MediaItemMusicThumbnailView).FullName + " (.cctor)");
            Helper.DesignerSupport.Initialize();
        }

        public BackItUpMusicListThumbnailView() {
            InitializeComponent();
            Unloaded += new RoutedEventHandler(Self_Unloaded);
            Loaded += new RoutedEventHandler(Self_Loaded);
        }

        private void Self_Loaded(object sender, RoutedEventArgs e) {
            // Preview events tunnel, so this view sees the press before the child element that was
            // clicked.
            this.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(MediaItemMusicThumbnailView_PreviewMouseLeftButtonDown);
            this.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(MediaItemMusicThumbnailView_PreviewMouseLeftButtonUp);
        }

        private void Self_Unloaded(object sender, RoutedEventArgs e) {
            // Removing with a fresh delegate instance works because delegates compare equal by
            // target and method, so a view that is unloaded and loaded again does not keep a
            // second subscription.
            this.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(MediaItemMusicThumbnailView_PreviewMouseLeftButtonDown);
            this.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(MediaItemMusicThumbnailView_PreviewMouseLeftButtonUp);
        }

        private void MediaItemMusicThumbnailView_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            StopLinkCapture(sender, e);
        }

        private void MediaItemMusicThumbnailView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            StartLinkCapture(sender, e);
        }

        protected override Sdk.List.ListBox ContentView
        {
            get
            {
                return contentView;
            }
        }
    }
}
