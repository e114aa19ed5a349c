/*
 * Image preview view that links its display area, zoom slider and photo strip to a
 * BackItUpImagePreviewViewModel found in its DataContext. Size changes and Loaded report the
 * display area's size to the view model. The mouse wheel over the display area drives the zoom
 * slider, and a double-click inside that area runs the view model's default action. A binding on
 * the fisheye panel's ScrolledIndex sets the view model's scroll state; it is created when the
 * panel loads and released when the view unloads. Every handler does nothing when DataContext is
 * not that view model type.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MediaHub.DataModel;
using Ellemex.Ordering;
using Ellemex.Library.Controls;
using Elnolin.ViewModels;
using Elnolin.Sdk.Attributes;
using Ellemex.Library.Diagnostics;
using Elnolin.Helper;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex;

namespace Elnolin.Views
{
    /// <summary>
    /// The image preview view with zoom slider, display area and photo strip.
    /// </summary>
    [ExportView("MainViewMode.BackItUpImagePreview")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackItUpImagePreviewView : UserControl
    {
        static BackItUpImagePreviewView()
        {
            Trace.SetMark(typeof(BackItUpImagePreviewView).FullName + " (.cctor)");
            DesignerSupport.Initialize();
        }

        public BackItUpImagePreviewView()
        {
            Trace.SetMark(GetType().FullName + " (.ctor)");
            InitializeComponent();

            // This subscription is made once here, but Self_Unloaded removes it.
            imageDisplayArea.PreviewMouseWheel += imageDisplayArea_PreviewMouseWheel;

            Loaded += Self_Loaded;
            Unloaded += Self_Unloaded;
            // The view's own SizeChanged is used here, not the display area's, so any resize of
            // the whole view resends the rect.
            SizeChanged += imageDisplayArea_SizeChanged;

            // The photo strip starts both collapsed and fully transparent. Nothing in this class
            // reveals it again.
            photoStripe.Visibility = Visibility.Collapsed;
            photoStripe.Opacity = 0;
        }

        /// <summary>
        /// No metadata is given, so the attached value defaults to false.
        /// </summary>
        public static readonly DependencyProperty IsPhotoStripVisibleProperty = DependencyProperty.RegisterAttached(
            "IsPhotoStripVisible",
             typeof(bool),
            typeof(BackItUpImagePreviewView)
        );

        public static bool GetIsPhotoStripVisible(DependencyObject obj)
        {
            if (obj == null) { throw new ArgumentNullException("obj"); }
            return (bool)obj.GetValue(IsPhotoStripVisibleProperty);
        }

        public static void SetIsPhotoStripVisible(DependencyObject obj, bool value)
        {
            if (obj == null) { throw new ArgumentNullException("obj"); }
            obj.SetValue(IsPhotoStripVisibleProperty, value);
        }

        void imageDisplayArea_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateDisplayRect();
        }

        void Self_Loaded(object sender, RoutedEventArgs e)
        {
            // Layout has run by the time Loaded fires, so ActualWidth and ActualHeight hold real
            // sizes here.
            UpdateDisplayRect();
            // The double-click handler is attached on load and detached on unload, so an unloaded
            // view ignores double-clicks.
            MouseDoubleClick += Self_MouseDoubleClick;
        }

        /// <summary>
        /// Sends a rect at the origin with the display area's current size. For example, an area of
        /// 800 by 600 sends Rect(0, 0, 800, 600). Nothing is sent while DataContext holds another
        /// type or null.
        /// </summary>
        void UpdateDisplayRect()
        {
            if (imageDisplayArea != null)
            {
                BackItUpImagePreviewViewModel viewModel = DataContext as BackItUpImagePreviewViewModel;
                if (viewModel != null)
                {
                    viewModel.SetDisplayRect(new Rect(0, 0,
                        imageDisplayArea.ActualWidth, imageDisplayArea.ActualHeight));
                }
            }
        }

        void Self_Unloaded(object sender, RoutedEventArgs args)
        {
            // Once DataContext is cleared, every handler in this class that looks up the view
            // model finds null and does nothing.
            DataContext = null;
            MouseDoubleClick -= Self_MouseDoubleClick;

            if (imageDisplayArea != null)
                imageDisplayArea.PreviewMouseWheel -= imageDisplayArea_PreviewMouseWheel;
            // The binding exists only after the fisheye panel has loaded. It is unsubscribed,
            // disposed and nulled so the panel is no longer observed.
            if (scrolledIndex != null)
            {
                scrolledIndex.ValueChanged -= ScrolledIndex_ValueChanged;
                scrolledIndex.Dispose();
                scrolledIndex = null;
            }
        }

        /// <summary>
        /// Each change of the panel's ScrolledIndex is passed straight to the view model as the new
        /// scroll state.
        /// </summary>
        void ScrolledIndex_ValueChanged(object sender, PropertyChangedEventArgs<int> e)
        {
            BackItUpImagePreviewViewModel viewModel = DataContext as BackItUpImagePreviewViewModel;
            if (viewModel != null)
            {
                viewModel.SetScrollEnabled(e.NewValue);
            }
        }

        /// <summary>
        /// Pushes the panel's current index first, because the binding reports only later changes.
        /// </summary>
        void fisheyePanel_Loaded(object sender, RoutedEventArgs e)
        {
            Elnolin.Panels.FisheyePanel panel = sender as Elnolin.Panels.FisheyePanel;
            if (panel != null)
            {
                BackItUpImagePreviewViewModel viewModel = DataContext as BackItUpImagePreviewViewModel;
                if (viewModel != null)
                {
                    viewModel.SetScrollEnabled(panel.ScrolledIndex);
                }
                scrolledIndex = new PropertyBinding<int>(panel, "ScrolledIndex");
                scrolledIndex.ValueChanged += ScrolledIndex_ValueChanged;
            }
        }

        void Self_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Non-FrameworkElement sources, such as text content elements, are ignored.
            FrameworkElement source = e.OriginalSource as FrameworkElement;

            // if its in the display area
            if (null == source)
                return;

            // A hit counts when the source itself, or any ancestor, is named imageDisplayArea.
            if (!source.Name.Equals("imageDisplayArea") &&
                      source.TryFindAncestor<FrameworkElement>(x => x.Name.Equals("imageDisplayArea")) == null)
                return;

            {
                // send to view model
                BackItUpImagePreviewViewModel viewModel = DataContext as BackItUpImagePreviewViewModel;
                if (viewModel != null)
                {
                    viewModel.DefaultAction();
                }
            }
        }

        /// <summary>
        /// Step is range * Delta / 2400, so a larger Delta gives a larger step, and the sign follows
        /// the wheel direction. With range 10 and Delta 120, each notch moves 0.5.
        /// </summary>
        void imageDisplayArea_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            double range = zoomSlider.Maximum - zoomSlider.Minimum;
            double change = e.Delta;
            double magic = range * change / 2400;
            // The result is clamped to the slider's range. With a range of 0 to 10, a value of 9.8
            // plus 0.5 gives 10.3, which is stored as 10.
            zoomSlider.Value = Math.Min(Math.Max(zoomSlider.Value + magic, zoomSlider.Minimum), zoomSlider.Maximum);
            // Marking the preview event handled keeps the bubbling MouseWheel from reaching other
            // handlers, such as a scroll viewer's.
            e.Handled = true;
        }

        void effectPreviewImage_Loaded(object sender, RoutedEventArgs e)
        {
            BackItUpImagePreviewViewModel viewModel = DataContext as BackItUpImagePreviewViewModel;
            if (viewModel != null)
            {
                // Any sender that is not a FrameworkElement stores null here.
                viewModel.PreviewImageElement = sender as FrameworkElement;
            }
        }

        void effectPreviewImage_Unloaded(object sender, RoutedEventArgs e)
        {
            BackItUpImagePreviewViewModel viewModel = DataContext as BackItUpImagePreviewViewModel;
            if (viewModel != null)
            {
                viewModel.PreviewImageElement = null;
            }
        }

        /// <summary>
        /// Set in fisheyePanel_Loaded and released in Self_Unloaded. It is null before the panel
        /// loads and after unload.
        /// </summary>
        PropertyBinding<int> scrolledIndex;
    }
}
