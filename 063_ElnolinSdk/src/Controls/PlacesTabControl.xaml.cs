/*
 * Hosts the shared OSMBrowser singleton inside a WindowsFormsHost on a places tab and connects it
 * to the image or video places view model. On Loaded the control subscribes to MapLoaded, rebuilds
 * the host if Unloaded disposed it, attaches the browser and asks it to load the map page;
 * Unloaded undoes these steps. SetBrowser gives the browser to the view model for the current
 * content type. ChangedConnection shows either the map or a no-internet panel, depending on the
 * OSM server connection.
 */
#region Using Directives

using System;
using System.Windows.Controls;
using System.Windows.Forms.Integration;


using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using System.IO.Compression;
using System.Xml.Linq;

#endregion

namespace Elnolin.Sdk.Controls
{
	/// <summary>
	/// PlacesTabControl.xaml 的交互逻辑
	/// </summary>
	public partial class PlacesTabControl : UserControl
	{
        private IMainViewModel mainViewModel = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();
        public PlacesTabControl()
		{            
			this.InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(this.self_Loaded);
            this.Unloaded += new System.Windows.RoutedEventHandler(this.self_Unloaded);
            this.IsVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.self_IsVisibleChanged);
        }

        #region Event handlers
        private void self_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {            
            OSMBrowser.Instance.MapLoaded +=new EventHandler(this.OSMBrowser_MapLoaded);
            // On a repeat load the grid no longer holds the host, and copying row, column, spans
            // and margin from the disposed host puts the new one in the same layout slot.
            if (!this.grid.Children.Contains(this.host))
            {
                // The previous host was removed and disposed in Unloaded, so a new one takes its place.
                WindowsFormsHost oldHost = this.host;
                this.host = new WindowsFormsHost();
                Grid.SetRow(this.host, Grid.GetRow(oldHost));
                Grid.SetColumn(this.host, Grid.GetColumn(oldHost));
                Grid.SetRowSpan(this.host, Grid.GetRowSpan(oldHost));
                Grid.SetColumnSpan(this.host, Grid.GetColumnSpan(oldHost));
                this.host.Margin = oldHost.Margin;
                this.grid.Children.Add(this.host);
            }
            this.host.Child = OSMBrowser.Instance;
            this.ChangedConnection();
            if (this.IsVisible)
            {
                // LoadMap returns whether the map had already been loaded before this call, so
                // SetBrowser runs here only on later loads; on the first load the view model is
                // wired up from OSMBrowser_MapLoaded once MapLoaded fires.
                if (OSMBrowser.Instance.LoadMap(new Uri("pack://application:,,,/MediaHub.Core;Component/Resources/OSMContent.html")))
                {
                    this.SetBrowser();
                }
            }
        }

        private void self_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {           
            OSMBrowser.Instance.MapLoaded -= new EventHandler(this.OSMBrowser_MapLoaded);
            this.grid.Children.Remove(this.host);
            // The child is cleared before Dispose so the shared browser is detached from the host
            // being discarded and can be given to the next host.
            this.host.Child = null;
            this.host.Dispose();

        }

        private void self_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Reacts only when the tab becomes visible after it has loaded, since self_Loaded
            // covers the visible-at-load case; each call also makes LoadMap test the server again.
            if ((bool)e.NewValue && this.IsLoaded)
            {
                if (OSMBrowser.Instance.LoadMap(new Uri("pack://application:,,,/MediaHub.Core;Component/Resources/OSMContent.html")))
                {
                    this.SetBrowser();
                }
            }
        }

        private void OSMBrowser_MapLoaded(object sender, EventArgs e)
        {
            // BeginInvoke queues the work on this control's dispatcher, so it runs on the UI
            // thread after the code that raised MapLoaded has returned.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.ChangedConnection();
                this.SetBrowser();
            }));
        }
        #endregion

        private void SetBrowser()
        {
            // Holds the view model for the other content type, whose Browser is cleared so that
            // only one view model holds the shared browser; for video content, the image places
            // view model loses it and the video one receives it.
            IPlacesTabViewModel circledPlacesTabViewModel = null;
            IPlacesTabViewModel newDataContext = null;
            MainViewModelBase viewModel = this.mainViewModel.CurrentContentViewModel;
            if (viewModel != null)
            {
                if (viewModel.CurrentContentType == ContentTypeIdentifier.Image)
                {
                    circledPlacesTabViewModel = Locator.Instance.ViewModels[Id.MainViewMode.VideoPlacesBrowsing] as IPlacesTabViewModel;
                    newDataContext = Locator.Instance.ViewModels[Id.MainViewMode.ImagePlacesBrowsing] as IPlacesTabViewModel;
                }
                else if (viewModel.CurrentContentType == ContentTypeIdentifier.Video)
                {
                    circledPlacesTabViewModel = Locator.Instance.ViewModels[Id.MainViewMode.ImagePlacesBrowsing] as IPlacesTabViewModel;
                    newDataContext = Locator.Instance.ViewModels[Id.MainViewMode.VideoPlacesBrowsing] as IPlacesTabViewModel;
                }
            }

            if (circledPlacesTabViewModel != null)
            {
                circledPlacesTabViewModel.Browser = null;
            }

            if (newDataContext != null)
            {
                this.DataContext = newDataContext;
                newDataContext.Browser = OSMServices.Instance.IsServerConnected ? OSMBrowser.Instance : null;
            }
            else
            {
                this.DataContext = null;
            }
        }

        private void ChangedConnection()
        {
            if (OSMServices.Instance.IsServerConnected)
            {
                this.noInternet.Visibility = System.Windows.Visibility.Collapsed;
                this.host.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.noInternet.Visibility = System.Windows.Visibility.Visible;
                this.host.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
    }
}
