/*
 * A UserControl that reads its DataContext as an IMediaInfoViewModel. On Loaded it creates a
 * PropertyBinding that watches the view model's IsItemChanging and subscribes to the mouse-down
 * previews of each open window. On Unloaded it disposes that binding, detaches the window handlers
 * and calls SetCallback(null) on the view model. SetTextBoxFocus either keeps retrying to focus a
 * text box or briefly disables it to drop its focus.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.Library.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Controls
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "IDisposable is called during Unloaded event.")]
    public partial class MediaInfoPanel2 : UserControl
    {
        public MediaInfoPanel2()
        {
            InitializeComponent();
             
			this.Loaded += Self_Loaded;
            this.Unloaded += Self_Unloaded;
        }

		private void Self_Unloaded(object sender, RoutedEventArgs e)
		{
            // The binding is rebuilt on each Loaded, so it is disposed and cleared here to pair
            // with that.
            if (isItemChangingBinding != null)
            {
                isItemChangingBinding.Dispose();
                isItemChangingBinding = null;
            }

			foreach (Window window in System.Windows.Application.Current.Windows)
			{
				window.PreviewMouseLeftButtonDown -= this.Window_PreviewMouseLeftButtonDown;
				window.PreviewMouseRightButtonDown -= this.window_PreviewMouseRightButtonDown;
			}

            // ViewModel is null when DataContext is null, because the cast lets null through.
            if (ViewModel != null)
            {
                ViewModel.SetCallback(null);
            }
		}

        private void Self_Loaded(object sender, RoutedEventArgs e)
        {
            // A DataContext that is not null and not an IMediaInfoViewModel makes the ViewModel
            // cast throw here.
            isItemChangingBinding = new PropertyBinding<bool>(ViewModel, "IsItemChanging");
            isItemChangingBinding.ValueChanged += isItemChangingBinder_ValueChanged;

            foreach (Window window in System.Windows.Application.Current.Windows)
            {
                window.PreviewMouseLeftButtonDown += this.Window_PreviewMouseLeftButtonDown;
                window.PreviewMouseRightButtonDown += this.window_PreviewMouseRightButtonDown;
            }
        }

        private void window_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Window_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IMediaInfoViewModel viewModel = ViewModel;
		}

        private PropertyBinding<bool> isItemChangingBinding;

        private void isItemChangingBinder_ValueChanged(object sender, PropertyChangedEventArgs<bool> e)
        {
        }
		
		private IMediaInfoViewModel ViewModel
        {
            get { return (IMediaInfoViewModel)base.DataContext; }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // Rejects null before handing the size info to the base implementation.
            if (sizeInfo == null)
            {
                throw new ArgumentNullException(nameof(sizeInfo));
            }

            base.OnRenderSizeChanged(sizeInfo);
        }
		
	    /// <summary>
	    /// In edit mode, a pool thread waits 100 ms and then queues Focus on the UI thread. If
	    /// Focus returns false, the method calls itself again, so it keeps retrying about every 100
	    /// ms until focus succeeds.
	    /// </summary>
	    private void SetTextBoxFocus(bool isEdit, TextBox textBox)
        {
            if (isEdit)
            {
                SimpleTaskThreadPool.QueueUserWorkItem(() =>
                {
                    Thread.Sleep(100);
                    Dispatcher.BeginInvoke(new Action(() =>
			     	{
				        if (!textBox.Focus())
				        {
					      SetTextBoxFocus(isEdit, textBox);
				        }
			     	}));
                });
            }
            else
            {
				// Get last edited value focus out.
                textBox.IsEnabled = false;
                // Re-enabling is queued on the Dispatcher instead of done inline, so the disable,
                // and with it the loss of keyboard focus, is processed first.
                Dispatcher.BeginInvoke(new Action(() => { textBox.IsEnabled = true; }));
            }
        }
    }
}
