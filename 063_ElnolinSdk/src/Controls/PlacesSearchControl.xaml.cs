/*
 * Binds a places search box to the places view model that matches the current content type and
 * passes search text to it. The constructor subscribes to the main view model's ViewModeChanged,
 * and each change reruns SetDataContext, which picks the image or video places-browsing view model
 * from the locator. Both the text-confirmed handler and the search button send the text to
 * SearchPOIWithName on that view model, while the cancel button only clears the box.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Elnolin.Sdk.Model;
using Elnolin.Sdk.ViewModels;

#endregion

namespace Elnolin.Sdk.Controls
{
	/// <summary>
	/// PlacesSearchControl.xaml 的互動邏輯
	/// </summary>
	public partial class PlacesSearchControl : UserControl
	{

        private IMainViewModel mainViewModel = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();
		public PlacesSearchControl()
		{
			this.InitializeComponent();
            this.mainViewModel.ViewModeChanged += new EventHandler(this.MainViewModel_ViewModeChanged);
            this.SetDataContext();
		}

        private void MainViewModel_ViewModeChanged(object sender, EventArgs e)
        {
            this.SetDataContext();
        }

        /// <summary>
        /// With no current content view model, or a content type other than Image or Video, the
        /// DataContext becomes null, and every search then does nothing.
        /// </summary>
        private void SetDataContext()
        {
            MainViewModelBase viewModel = this.mainViewModel.CurrentContentViewModel;
            if (viewModel == null)
            {
                this.DataContext = null;
                return;
            }

            if (viewModel.CurrentContentType == ContentTypeIdentifier.Image)
            {
                this.DataContext = Locator.Instance.ViewModels[Id.MainViewMode.ImagePlacesBrowsing];
            }
            else if (viewModel.CurrentContentType == ContentTypeIdentifier.Video)
            {
                this.DataContext = Locator.Instance.ViewModels[Id.MainViewMode.VideoPlacesBrowsing];
            }
            else
            {
                this.DataContext = null;
            }
        }

		private IPlacesTabViewModel ViewModel
		{
			get
			{
				// Null whenever the DataContext is not an IPlacesTabViewModel, so each handler
				// checks it before searching.
				return this.DataContext as IPlacesTabViewModel;
			}
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		private void editBox_TextConfirmed(object sender, TextConfirmedEventArgs e)
		{
			if (this.ViewModel != null)
			{
				ViewModel.SearchPOIWithName(e.NewValue);
			}
		}

		private void cancelButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			this.editBox.DefaultText = string.Empty;
			this.editBox.Text = string.Empty;
		}

		private void searchButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			string text = this.editBox.Text;
			if (this.ViewModel != null && !string.IsNullOrEmpty(text))
			{
				ViewModel.SearchPOIWithName(text);
			}
		}

	}
}
