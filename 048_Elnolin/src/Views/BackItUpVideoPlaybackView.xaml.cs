/*
 * Hosts video playback for the BackItUpVideoPlayback view mode and connects a rendering surface
 * container and keyboard and mouse input to the BackItUpVideoPlaybackViewModel found in
 * DataContext. Loaded wires up an error binding that switches mouse cursor fading, container size
 * reporting, full-screen tracking, main window key handling and double-click detection, and
 * Unloaded detaches each of these again. Unloaded disposes the error binding created in Loaded, so
 * it expects Loaded to have run first. Page Up and Page Down step back and forward, Enter plays or
 * pauses, a double-click runs the default action and any non-left button opens the context menu.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.Library.Diagnostics;
using Elnolin.Helper;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;

namespace Elnolin.Views
{
	/// <summary>
	/// Interaction logic for BackItUpVideoPlaybackView.xaml
	/// </summary>
	[ExportView("MainViewMode.BackItUpVideoPlayback")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class BackItUpVideoPlaybackView : UserControl
	{
		static BackItUpVideoPlaybackView()
		{
			Trace.SetMark(typeof(BackItUpVideoPlaybackView).FullName + " (.cctor)");
			DesignerSupport.Initialize();
		}


		#region private fields

		/// <summary>
		/// Follows the data context's LastError property from Loaded until Unloaded, and is null
		/// outside that span.
		/// </summary>
		Ellemex.Library.PropertyBinding<ErrorViewModel> lastErrorBinding;

		#endregion

		public BackItUpVideoPlaybackView()
		{
			Trace.SetMark(GetType().FullName + " (.ctor)");
			InitializeComponent();
			Loaded += self_Loaded;
			Unloaded += self_Unloaded;
		}


		static void lastErrorBinding_ValueChanged(object sender, Ellemex.Library.PropertyChangedEventArgs<ErrorViewModel> e)
		{
			// Cursor fading stays on only while LastError is null, so the cursor does not fade
			// while an error view model is present.
			MouseCursorFader.IsEnabled = e.NewValue == null;
		}

		public BackItUpVideoPlaybackViewModel ViewModel
		{
			get
			{
				return DataContext as BackItUpVideoPlaybackViewModel;
			}
		}
		#region Event handler

		void self_Loaded(object sender, RoutedEventArgs e)
		{
			MouseCursorFader.AddOwner(this);

			lastErrorBinding = new Ellemex.Library.PropertyBinding<ErrorViewModel>(DataContext, "LastError");
			lastErrorBinding.ValueChanged += lastErrorBinding_ValueChanged;

			// Called once directly so the view model has the current container size before any
			// SizeChanged event fires. The handler ignores its arguments, so passing null is
			// harmless.
			renderingSurfaceContainer_SizeChanged(null, null);
			renderingSurfaceContainer.SizeChanged += new System.Windows.SizeChangedEventHandler(renderingSurfaceContainer_SizeChanged);

			ViewModel.PropertyChanged += ViewModel_PropertyChanged;
			// Passes the container at load time as well, not only when IsFullScreen changes later.
			UpdateRenderungSurfaceContainer();

			if (ContextMenu != null)
			{
				ContextMenu.DataContext = ViewModel;
			}

			// Keys are handled on the main window instead of this control, so they work even when
			// the view has no focus. Unloaded removes the handler so the window no longer refers
			// to this view.
			Application.Current.MainWindow.KeyDown += MainWindow_KeyDown;
			renderingSurfaceContainer.PreviewMouseLeftButtonDown += renderingSurfaceContainer_PreviewMouseLeftButtonDown;
		}

		void renderingSurfaceContainer_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			ViewModel.RenderingSurfaceContainerWidth = renderingSurfaceContainer.ActualWidth;
			ViewModel.RenderingSurfaceContainerHeight = renderingSurfaceContainer.ActualHeight;
		}

		private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsFullScreen")
			{
				UpdateRenderungSurfaceContainer();
			}
		}

		void self_Unloaded(object sender, RoutedEventArgs args)
		{
			if (ViewModel != null)
			{
				ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
			}

			renderingSurfaceContainer.PreviewMouseLeftButtonDown -= renderingSurfaceContainer_PreviewMouseLeftButtonDown;
			renderingSurfaceContainer.SizeChanged -= new System.Windows.SizeChangedEventHandler(renderingSurfaceContainer_SizeChanged);

			if (Application.Current.MainWindow != null)
			{
				Application.Current.MainWindow.KeyDown -= MainWindow_KeyDown;
			}

			lastErrorBinding.ValueChanged -= lastErrorBinding_ValueChanged;
			lastErrorBinding.Dispose();
			lastErrorBinding = null;

			renderingSurfaceContainer.Children.Clear();
		}

		void renderingSurfaceContainer_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// The shared helper decides whether this press completes a double click. Only then is
			// the event marked handled and the default action run, so single presses still reach
			// the container.
			if (mouseHelper.IsDoubleClick())
			{
				e.Handled = true;

				if (ViewModel != null)
				{
					ViewModel.DefaultAction();
				}
			}
		}

		protected override void OnMouseDown(MouseButtonEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}

			base.OnMouseDown(e);

			// Any button other than left, such as right or middle, opens the context menu at the
			// mouse pointer.
			if (e.ChangedButton != MouseButton.Left)
			{
				ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
				ContextMenu.IsOpen = true;
			}
		}

		#endregion

		#region Keyboard

		void MainWindow_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Prior:
					if (ViewModel != null)
					{
						ViewModel.Controller.Previous();
					}
					break;

				case Key.Next:
					if (ViewModel != null)
					{
						ViewModel.Controller.Next();
					}
					break;

				// Play takes priority. Pause runs only when play cannot execute, and if neither
				// can execute, Enter does nothing.
				case Key.Enter:
					if (ViewModel.Controller.PlayCommand.CanExecute(null))
					{
						ViewModel.Controller.PlayCommand.Execute(null);
					}
					else if (ViewModel.Controller.PauseCommand.CanExecute(null))
					{
						ViewModel.Controller.PauseCommand.Execute(null);
					}
					break;
			}
		}
		#endregion

		private void UpdateRenderungSurfaceContainer()
		{
			// The container is handed over only outside full screen. When IsFullScreen turns false
			// again, the PropertyChanged handler calls this method and the container is set once
			// more.
			if (!ViewModel.IsFullScreen)
			{
				ViewModel.SetRenderingSurfaceContainer(renderingSurfaceContainer);
			}
		}

		/// <summary>
		/// Keeps click timing between presses, so one instance has to live as long as the view.
		/// </summary>
		private readonly MouseDoubleClickHelper mouseHelper = new MouseDoubleClickHelper();
	}
}
