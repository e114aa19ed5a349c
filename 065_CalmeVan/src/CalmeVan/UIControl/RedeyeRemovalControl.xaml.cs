using CalroRix;
using CalmeVan.Resources;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace CalmeVan.UIControl
{
	public partial class RedeyeRemovalControl : UserControl, IDisposable
	{
		/// <summary>
		/// Template for the rubber band; it is passed to each new SelectionRectangleAdorner, which
		/// shows an empty presenter when it is null.
		/// </summary>
		public static readonly DependencyProperty DataTemplateProperty
			= DependencyProperty.Register("DataTemplate", typeof(DataTemplate), typeof(RedeyeRemovalControl),
			new UIPropertyMetadata(null));

		/// <summary>
		/// Element that receives the mouse-down, the cross cursor and the rubber band; the
		/// selection is measured in its coordinates.
		/// </summary>
		public static readonly DependencyProperty AdornedElementProperty
			= DependencyProperty.Register("AdornedElement", typeof(FrameworkElement), typeof(RedeyeRemovalControl),
			new UIPropertyMetadata(null));

		/// <summary>
		/// Outer bound for dragging; a move outside it leaves the rectangle unchanged.
		/// </summary>
		public static readonly DependencyProperty TargetContainerProperty
			= DependencyProperty.Register("TargetContainer", typeof(FrameworkElement), typeof(RedeyeRemovalControl),
			new UIPropertyMetadata(null));

		/// <summary>
		/// Set from the DataContext; the visible branch does its work only while this is non-null.
		/// </summary>
		private PropertyBinding<object> selectedMediaItem;
		private SelectionRectangleAdorner selectionAdorner;

		protected Point InitialMousePosition { get; set; }

		public DataTemplate DataTemplate
		{
			get { return (DataTemplate)GetValue(DataTemplateProperty); }
			set { SetValue(DataTemplateProperty, value); }
		}

		public FrameworkElement AdornedElement
		{
			get { return (FrameworkElement)GetValue(AdornedElementProperty); }
			set { SetValue(AdornedElementProperty, value); }
		}

		public FrameworkElement TargetContainer
		{
			get { return (FrameworkElement)GetValue(TargetContainerProperty); }
			set { SetValue(TargetContainerProperty, value); }
		}

		/// <summary>
		/// Null when the main window is not a MainWindow; the visible branch calls it without
		/// checking.
		/// </summary>
		private ImageModificationControl ImageModificationControl
		{
			get
			{
				var mainWindow = Application.Current.MainWindow as MainWindow;
				if (mainWindow != null)
				{
					return mainWindow.ImageModification;
				}

				return null;
			}
		}

		public RedeyeRemovalControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Visibility drives the whole mode: becoming visible hooks the mouse and runs the
		/// automatic pass, any other value unhooks it.
		/// </summary>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			if (e.Property == VisibilityProperty)
			{
				var mainWindow = Application.Current.MainWindow as MainWindow;

				if (Visibility.Visible.Equals(e.NewValue))
				{
					// If either is missing, nothing is hooked and IsShowRedeyeRemovalControl is
					// not set.
					if (AdornedElement != null && this.selectedMediaItem != null)
					{
						// Listen to mouse events
						AdornedElement.MouseLeftButtonDown += this.AdornedElement_MouseLeftButtonDown;
						AdornedElement.Cursor = Cursors.Cross;

						bool isAutoApply = true;
						if (isAutoApply)
						{
							// The straighten reset and the preview apply come before the automatic
							// pass, so the operation works on the current image.
							ImageModificationControl.ResetStraighten(true);
							ImageModificationControl.ApplyPreview();
							var opertation = new AutoRedeyeRemovalOperation();
							var path = mainWindow.Apply(opertation, ImageEditType.AutoRedeyeRemoval);
							// Each showing adds one history entry, so hiding and showing again
							// records the automatic pass again.
							ImageEditHelper.AddEditOperation(new EditOperation()
							{
								ActionName = Strings.IDS_IMAGEEDIT_REDEYE_AUTO,
								filePath = path,
								sourcePath = mainWindow.SourceImageName,
								editType = ImageEditType.AutoRedeyeRemoval,
							});
						}

						mainWindow.RedEyeText = isAutoApply?
							Strings.IDS_DLGREDEYE_SELECT_OPTION_AUTO : Strings.IDS_DLGREDEYE_SELECT_OPTION;
						mainWindow.IsShowRedeyeRemovalControl = true;
						return;
					}
				}
				else
				{
					// Don't listen to mouse events
					if (AdornedElement != null)
					{
						AdornedElement.MouseLeftButtonDown -= AdornedElement_MouseLeftButtonDown;
						AdornedElement.Cursor = Cursors.Arrow;
					}

					// mainWindow is used here without a null check.
					mainWindow.IsShowRedeyeRemovalControl = false;
				}
			}
			else if (e.Property == FrameworkElement.DataContextProperty)
			{
				if (e.NewValue != null)
				{
					// Bind the currently selected media item so that we can react to its changes
					this.selectedMediaItem = new PropertyBinding<object>(e.NewValue, "SelectedItem");
				}
				else
				{
					ClearBindings();
				}
			}
		}

		/// <summary>
		/// Starts a drag; the window-level handlers added here are always removed together in
		/// StopRectangleDragging.
		/// </summary>
		private void AdornedElement_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Ignore this event if a key modifier is on (allow zooming)
			if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != 0)
			{
				// Leaves the click unhandled so modifier clicks reach the zoom handling.
				return;
			}

			// Start the selection
			this.InitialMousePosition = e.GetPosition(AdornedElement);

			// Start listening to the mouse and the keyboard events
			Application.Current.MainWindow.PreviewMouseMove += this.MainWindow_PreviewMouseMove;
			Application.Current.MainWindow.PreviewKeyDown += this.MainWindow_PreviewKeyDown;
			Application.Current.MainWindow.PreviewMouseLeftButtonUp += this.MainWindow_PreviewMouseLeftButtonUp;
			Application.Current.MainWindow.LostMouseCapture += this.MainWindow_LostMouseCapture;

			// Trap the mouse 
			Mouse.Capture(Application.Current.MainWindow);
			Application.Current.MainWindow.Cursor = Cursors.Cross;

			// Stop the event
			e.Handled = true;
		}

		/// <summary>
		/// Marked handled before the bounds checks, so moves during a drag never reach other
		/// handlers.
		/// </summary>
		private void MainWindow_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			e.Handled = true;

			// Do not allow the selection outside of the target element
			var pos = e.GetPosition(TargetContainer);
			if (pos.X < 0.0 || pos.Y < 0.0 || pos.X > TargetContainer.ActualWidth || pos.Y > TargetContainer.ActualHeight)
			{
				return;
			}

			// Also to not allow the selection outside of the adorned element
			pos = e.GetPosition(AdornedElement);
			// Positions outside are dropped rather than clamped, so the rectangle keeps its last
			// valid size.
			if (pos.X < 0.0 || pos.Y < 0.0 || pos.X > AdornedElement.ActualWidth || pos.Y > AdornedElement.ActualHeight)
			{
				return;
			}

			// Get the current rectangle
			Rect rubberBand = new Rect(InitialMousePosition, pos);
			ShowSelectionAdorner(rubberBand);
		}

		/// <summary>
		/// A click without any move creates no adorner, so it ends the drag without applying
		/// anything.
		/// </summary>
		private void MainWindow_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Nothing was selected (click without dragging)
			if (this.selectionAdorner == null)
			{
				StopRectangleDragging(true);
				e.Handled = true;
				return;
			}

			var mainWindow = Application.Current.MainWindow as MainWindow;

			// Map the Redeye rectangle
			double height = mainWindow.ImageLater.CurrentHeight;
			double width  = mainWindow.ImageLater.CurrentWidth;
			double left   = this.selectionAdorner.Bounds.Left;
			double top    = this.selectionAdorner.Bounds.Top;
			// Converts the selection to fractions of the image size, e.g. a 40x20 box at (100,50)
			// on an 800x400 image gives (0.125, 0.125, 0.05, 0.05). This assumes the adorned
			// element shows the image at its current size.
			var rect = new Rect(left  / width ,
								top   / height,
								this.selectionAdorner.Bounds.Width  / width ,
								this.selectionAdorner.Bounds.Height / height);

			// Apply the redeye rectangle
			var operation = new RedeyeRemovalOperation(rect);
			var imagePath = mainWindow.Apply(operation, ImageEditType.RedeyeRemoval);
			ImageEditHelper.AddEditOperation(new EditOperation()
			{
				ActionName = Strings.IDS_REDEYE,

				// For autosave
				filePath = imagePath,
				sourcePath = mainWindow.SourceImageName,
				editType = ImageEditType.RedeyeRemoval,
			});

			// Stop dragging
			StopRectangleDragging(true);

			// End the event
			e.Handled = true;
		}

		/// <summary>
		/// Any key other than Ctrl or Shift cancels the drag without applying.
		/// </summary>
		private void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// React only on CTRL and SHIFT
			if (Key.LeftShift == e.Key || Key.RightShift == e.Key)
			{
				return;
			}

			if (Key.LeftCtrl == e.Key || Key.RightCtrl == e.Key)
			{
				return;
			}

			// Stop the dragging and release the mouse capture
			StopRectangleDragging(true);

			// End the event
			e.Handled = true;
		}

		/// <summary>
		/// Capture is already gone here; releasing it again would raise this event again.
		/// </summary>
		private void MainWindow_LostMouseCapture(object sender, MouseEventArgs e)
		{
			// Stop the dragging but don't release the mouse capture because this event is used to release the capture
			StopRectangleDragging(false);

			// End the event
			e.Handled = true;
		}

		private void ShowSelectionAdorner(Rect selection)
		{
			// Get an adorner (it's enough to get one because you can re-use the same adorner by
			// setting the Rubber Band Rectangle Property
			if (this.selectionAdorner == null && AdornedElement != null)
			{
				var layer = AdornerLayer.GetAdornerLayer(AdornedElement);
				this.selectionAdorner = new SelectionRectangleAdorner(DataTemplate, AdornedElement, layer);
			}

			// Update the Rubber Band Rectangle
			this.selectionAdorner.Bounds = selection;
		}

		/// <summary>
		/// Safe to call more than once: removing handlers that are not attached and removing a
		/// missing adorner do nothing.
		/// </summary>
		private void StopRectangleDragging(bool releaseCapture)
		{
			// Stop listening to the mouse and the keyboard events
			Application.Current.MainWindow.PreviewMouseMove -= this.MainWindow_PreviewMouseMove;
			Application.Current.MainWindow.PreviewMouseLeftButtonUp -= this.MainWindow_PreviewMouseLeftButtonUp;
			Application.Current.MainWindow.PreviewKeyDown -= this.MainWindow_PreviewKeyDown;
			Application.Current.MainWindow.LostMouseCapture -= this.MainWindow_LostMouseCapture;

			// Remove the rubber band adorner 
			RemoveSelectionAdorner();

			// Release mouse capture if needed
			if (releaseCapture)
			{
				Mouse.Capture(null);
				Application.Current.MainWindow.Cursor = Cursors.Arrow;
			}
		}

		private void RemoveSelectionAdorner()
		{
			if (this.selectionAdorner != null)
			{
				this.selectionAdorner.Detach();
				this.selectionAdorner = null;
			}
		}

		private void ClearBindings()
		{
			if (this.selectedMediaItem != null)
			{
				this.selectedMediaItem.Dispose();
				this.selectedMediaItem = null;
			}
		}

		/// <summary>
		/// Ignores disposing; clears the binding and the DataContext.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			ClearBindings();

			// Remove the binding to prevent wrapping of this object
			DataContext = null;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
