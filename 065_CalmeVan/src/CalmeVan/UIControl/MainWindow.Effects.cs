/*
 * Handles mouse interaction with the clip-art and text items drawn over the preview: selecting,
 * dragging the crop frame, resizing from the edge grids or the corner handle, rotating, copying
 * and opening context menus. Each button-down handler sets _startPoint and _isMoving and captures
 * the mouse, and the matching move handler reads them. A move handler advances _startPoint only by
 * a delta it actually applied, so a rejected delta keeps growing until a later event is accepted.
 * Button-down handlers snapshot the properties they are about to change through StartAction, and
 * button-up handlers release capture and call EndAction. The crop frame groups its EndAction
 * results into one AttachmentOperation for the edit history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using CalmeVan.ViewModels;

namespace CalmeVan.UIControl
{
	public partial class ClipArtPreviewControl : UserControl, System.Windows.Markup.IComponentConnector
	{
		/// <summary>
		/// Names of the ellipses searched for under the crop frame's parent so they can be
		/// recolored on hover.
		/// </summary>
		private static readonly string[] CornerNames = { "TopLeftCorner", "TopRightCorner", "BottomLeftCorner", "BottomRightCorner" };
		/// <summary>
		/// Smallest width or height an edge drag may leave. With width 25 and a left-edge offset of
		/// 6, the result would be 19, so the drag step is ignored.
		/// </summary>
		private const double MinimumEdgeSize = 20d;
		/// <summary>
		/// Converts the radian result of Atan2 to degrees, so pi/2 becomes 90.
		/// </summary>
		private const double DegreesPerRadian = 180d / Math.PI;

		public Point MenuPoint { get; set; }
		/// <summary>
		/// Set by the button-down handlers and cleared on button-up. Move handlers do nothing while
		/// it is false.
		/// </summary>
		private bool _isMoving = false;
		private Point _startPoint;
        /// <summary>
        /// True from a crop-frame button-down until the first drag movement. Button-up uses it to
        /// tell a plain click from a drag.
        /// </summary>
        private bool isClick;

		public ClipArtPreviewControl()
		{
			InitializeComponent();
			MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
			// Handlers that cast DataContext to AttachmentViewModel depend on this assignment.
			DataContext = mainWindow.AttachmentViewModel;
		}

		private static MainWindow CurrentMainWindow
		{
			get { return Application.Current.MainWindow as MainWindow; }
		}

		private static UndoProperty CreateUndoProperty(string propertyName, object value)
		{
			return new UndoProperty(UndoType.PropertyChanged, propertyName, value, "", -1);
		}

		/// <summary>
		/// Lazy query, so each enumeration or Count() reflects the selection at that moment.
		/// </summary>
		private static IEnumerable<AttachmentPreviewItem> SelectedItems(AttachmentViewModel viewModel)
		{
			return viewModel.AttachmentPreviewItems.Where(item => item.IsSelected);
		}

		/// <summary>
		/// Drags the item under the pointer first. Only if its Move accepts the delta are the other
		/// selected items moved, passing true. Example: start (100,100) and pointer (105,98) give
		/// delta (5,-2), and the start then becomes (105,98).
		/// </summary>
		private void ItemCropFrame_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.LeftButton != MouseButtonState.Pressed || !_isMoving)
			{
				return;
			}
			// Any drag movement turns the press into a drag, so button-up records undo instead of
			// narrowing the selection.
			isClick = false;
			if (!(sender is Grid))
			{
				return;
			}
			AttachmentPreviewItem movedItem = (sender as FrameworkElement).DataContext as AttachmentPreviewItem;
			AttachmentViewModel viewModel = DataContext as AttachmentViewModel;
			if (viewModel == null)
			{
				return;
			}
			Point position = e.GetPosition(root);
			double deltaX = position.X - _startPoint.X;
			double deltaY = position.Y - _startPoint.Y;
			IEnumerable<AttachmentPreviewItem> selectedItems = SelectedItems(viewModel);
			if (!movedItem.Move(deltaX, deltaY, false))
			{
				return;
			}
			foreach (AttachmentPreviewItem item in selectedItems)
			{
				if (item != movedItem)
				{
					item.Move(deltaX, deltaY, true);
				}
			}
			// The start point advances only while something is selected.
			if (selectedItems.Count() > 0)
			{
				_startPoint.X += deltaX;
				_startPoint.Y += deltaY;
				CurrentMainWindow.AttachmentViewModel.IsEdited = true;
			}
		}

		/// <summary>
		/// Searches the sender's parent, not the sender, for the corner ellipses. createFill runs
		/// once per corner found.
		/// </summary>
		private void SetCornerFill(object sender, Func<Brush> createFill)
		{
			FrameworkElement parent = (sender as FrameworkElement).Parent as FrameworkElement;
			if (parent == null)
			{
				return;
			}
			foreach (string cornerName in CornerNames)
			{
				Ellipse corner = FindChildByName(parent, cornerName) as Ellipse;
				if (corner != null)
				{
					corner.Fill = createFill();
				}
			}
		}

		private void ItemCropFrame_MouseEnter(object sender, MouseEventArgs e)
		{
			SetCornerFill(sender, () => new SolidColorBrush(Color.FromRgb(0, 186, 255)));
		}

		private void ItemCropFrame_MouseLeave(object sender, MouseEventArgs e)
		{
			SetCornerFill(sender, () => Brushes.White);
		}

		/// <summary>
		/// If the clicked item is not yet selected, clears the other selections unless Ctrl is
		/// held, selects the item and closes any open text editing. It then starts a drag for the
		/// whole selection.
		/// </summary>
		private void ItemCropFrame_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			AttachmentViewModel viewModel = DataContext as AttachmentViewModel;
			if (viewModel != null)
			{
				AttachmentPreviewItem clickedItem = (sender as FrameworkElement).DataContext as AttachmentPreviewItem;
				if (clickedItem != null && !clickedItem.IsSelected)
				{
					if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
					{
						// ToList materializes the selection before IsSelected is cleared on each
						// item.
						foreach (AttachmentPreviewItem selected in SelectedItems(viewModel).ToList())
						{
							selected.IsSelected = false;
						}
					}
					clickedItem.IsSelected = true;
					CurrentMainWindow.AttachmentViewModel.IsEdited = true;
					if (clickedItem.IsTextEdit)
					{
						TextPreviewItem textItem = clickedItem as TextPreviewItem;
						if (textItem.CurrentStatus == EditStatus.Open)
						{
							textItem.CurrentStatus = EditStatus.Close;
						}
					}
				}
			}
			// Capturing keeps move events arriving when the pointer leaves the frame during a
			// drag.
			_startPoint = e.GetPosition(root);
			_isMoving = true;
			isClick = true;
			(sender as FrameworkElement).CaptureMouse();
			// Snapshots offsets and ratios of every selected item, so moving a multi-selection can
			// be undone as one step.
			foreach (AttachmentPreviewItem item in SelectedItems(viewModel))
			{
				List<UndoProperty> undoProperties = new List<UndoProperty>
				{
					CreateUndoProperty("LeftImageOffset", item.LeftImageOffset),
					CreateUndoProperty("TopImageOffset", item.TopImageOffset),
					CreateUndoProperty("LeftRatio", item.LeftRatio),
					CreateUndoProperty("TopRatio", item.TopRatio),
					CreateUndoProperty("WidthRatio", item.WidthRatio),
					CreateUndoProperty("HeightRatio", item.HeightRatio)
				};
				item.StartAction(undoProperties);
			}
		}

		private void ItemCropFrame_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			(sender as FrameworkElement).ReleaseMouseCapture();
			_isMoving = false;
			// A plain click without Ctrl narrows the selection to the clicked item and records
			// nothing. A drag or a Ctrl-click collects the selected items whose EndAction(false)
			// returns true into one operation.
			if (isClick && !Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
			{
				AttachmentPreviewItem clickedItem = (sender as FrameworkElement).DataContext as AttachmentPreviewItem;
				UnSelectOthers(clickedItem);
			}
			else
			{
				AttachmentOperation operation = new AttachmentOperation();
				foreach (AttachmentPreviewItem item in SelectedItems(DataContext as AttachmentViewModel))
				{
					if (item.EndAction(false))
					{
						operation.Items.Add(item);
					}
				}
				// Only a non-empty operation is added to the history.
				if (operation.Items.Count > 0)
				{
					ImageEditHelper.AddEditOperation(operation);
				}
			}
			isClick = false;
		}

		private void ItemCropFrame_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			MainWindow mainWindow = CurrentMainWindow;
			// MenuPoint is measured against the adorn canvas of the main window's image layer.
			MenuPoint = e.GetPosition(mainWindow.ImageLater.adornCanvas);
			FrameworkElement element = sender as FrameworkElement;
			if (element != null && element.ContextMenu != null)
			{
				element.ContextMenu.IsOpen = !element.ContextMenu.IsOpen;
			}
			AttachmentPreviewItem clickedItem = (sender as FrameworkElement).DataContext as AttachmentPreviewItem;
			UnSelectOthers(clickedItem);
		}

		/// <summary>
		/// Starts a handle drag. Marking the event handled keeps normally registered bubbling
		/// handlers from also running.
		/// </summary>
		private void Element_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			_startPoint = e.GetPosition(root);
			_isMoving = true;
			FrameworkElement handle = sender as FrameworkElement;
			handle.CaptureMouse();
			e.Handled = true;
			AttachmentPreviewItem item = (sender as FrameworkElement).DataContext as AttachmentPreviewItem;
			UnSelectOthers(item);
			if (item.IsTextEdit)
			{
				TextPreviewItem textItem = item as TextPreviewItem;
				if (textItem.CurrentStatus == EditStatus.Open)
				{
					textItem.CurrentStatus = EditStatus.Close;
				}
			}
			// The corner handle resizes, so it snapshots size and ratios, plus FontSize for text
			// items because scaling text changes its font size.
			if (handle.Name == "RightBottomHandle")
			{
				List<UndoProperty> undoProperties = new List<UndoProperty>
				{
					CreateUndoProperty("DisplayWidth", item.DisplayWidth),
					CreateUndoProperty("DisplayHeight", item.DisplayHeight),
					CreateUndoProperty("LeftRatio", item.LeftRatio),
					CreateUndoProperty("TopRatio", item.TopRatio),
					CreateUndoProperty("WidthRatio", item.WidthRatio),
					CreateUndoProperty("HeightRatio", item.HeightRatio)
				};
				TextPreviewItem textItem = item as TextPreviewItem;
				if (textItem != null)
				{
					undoProperties.Add(CreateUndoProperty("FontSize", textItem.FontSize));
				}
				item.StartAction(undoProperties);
				return;
			}
			// The rotation handle changes only RotationValue. Handles with any other name start no
			// undo action.
			if (handle.Name == "CenterBottomHandle")
			{
				List<UndoProperty> undoProperties = new List<UndoProperty>
				{
					CreateUndoProperty("RotationValue", item.RotationValue)
				};
				item.StartAction(undoProperties);
			}
		}

		private void Element_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			(sender as FrameworkElement).ReleaseMouseCapture();
			_isMoving = false;
			((sender as FrameworkElement).DataContext as AttachmentPreviewItem).EndAction(true);
			new AttachmentOperation();
		}

		/// <summary>
		/// Horizontal movement drives scaling. For rotations strictly between 45 and 225 the sign
		/// flips, so at 180 a rightward move of 10 gives scaleX -10.
		/// </summary>
		private void Scale_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.LeftButton != MouseButtonState.Pressed || !_isMoving)
			{
				return;
			}
			AttachmentPreviewItem item = (sender as FrameworkElement).DataContext as AttachmentPreviewItem;
			if (item != null)
			{
				Point position = e.GetPosition(root);
				double deltaX = position.X - _startPoint.X;
				double deltaY = position.Y - _startPoint.Y;
				double rotation = item.RotationValue;
				double scaleX = deltaX;
				if (45d < rotation && rotation < 225d)
				{
					scaleX = -scaleX;
				}
				if (item is ClipArtPreviewItem)
				{
					// The center is taken before scaling so a rotated item can be moved back
					// around it. With left 50 and width 100, centerX is 100; after growing to 120,
					// the left edge becomes 40.
					double centerX = item.LeftImageOffset + item.DisplayWidth / 2d;
					double centerY = item.TopImageOffset + item.DisplayHeight / 2d;
					if (item.Scale(scaleX, deltaY, true))
					{
						_startPoint.X += deltaX;
						_startPoint.Y += deltaY;
					}
					if (rotation != 0d)
					{
						item.Update(centerX - item.DisplayWidth / 2d, centerY - item.DisplayHeight / 2d, item.DisplayWidth, item.DisplayHeight);
					}
				}
				else
				{
					// Keeps the text's aspect ratio. Width 100 and height 40 with scaleX 20 give
					// 120 by 48.
					double newHeight = item.DisplayHeight * (item.DisplayWidth + scaleX) / item.DisplayWidth;
					double newWidth = item.DisplayWidth + scaleX;
					MainWindow mainWindow = CurrentMainWindow;
					TextPreviewItem textItem = item as TextPreviewItem;
					mainWindow.TextPropertyViewModel.IsScale = true;
					// Converts the new size to image pixels and removes shadow on both sides and
					// the outline. Example: PixWidth 1000, CurrentWidth 500, shadow 3 and outline
					// 2 give 240-6-2=232. OriginalWidth 200 then gives a factor of 1.16.
					double textWidth = mainWindow.ImageLater.PixWidth * newWidth / mainWindow.ImageLater.CurrentWidth;
					int shadowX = (int)textItem.ShadowX;
					textWidth = textWidth - Math.Abs(shadowX) * 2 - textItem.OutlineThickness;
					double pixelHeight = mainWindow.ImageLater.PixHeight * newHeight / mainWindow.ImageLater.CurrentHeight;
					int shadowY = (int)textItem.ShadowY;
					double textHeight = pixelHeight - Math.Abs(shadowY) * 2 - textItem.OutlineThickness;
					double widthFactor = textWidth / textItem.OriginalWidth;
					double heightFactor = textHeight / textItem.OriginalHeight;
					// The smaller factor keeps the text inside both bounds. A factor of 1.125 at
					// size 20 gives 22.5, which truncates to 22.
					int newFontSize = (int)((widthFactor < heightFactor ? widthFactor : heightFactor) * textItem.FontSize);
					// The font changes only at size 8 or more and only when the size differs.
					// Otherwise the start point stays put so small drags accumulate.
					if (newFontSize >= 8 && newFontSize != Convert.ToInt32(mainWindow.TextPropertyViewModel.SelectedFontSize))
					{
						mainWindow.TextPropertyViewModel.SelectedFontSize = newFontSize.ToString();
						mainWindow.TextPropertyViewModel.IsScale = false;
						_startPoint.X += deltaX;
						_startPoint.Y += deltaY;
						mainWindow.AttachmentViewModel.IsEdited = true;
					}
				}
			}
			e.Handled = true;
		}

		/// <summary>
		/// Uses the absolute angle from the item's center to the pointer, not a delta. With the
		/// pointer straight below the center, Atan2 gives -90, plus 90 makes 0. With the pointer to
		/// the right, 180 plus 90 makes 270.
		/// </summary>
		private void Rotate_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.LeftButton != MouseButtonState.Pressed || !_isMoving)
			{
				return;
			}
			AttachmentPreviewItem item = (sender as FrameworkElement).DataContext as AttachmentPreviewItem;
			if (item == null)
			{
				return;
			}
			Point position = e.GetPosition(root);
			double centerX = item.LeftImageOffset + item.DisplayWidth / 2d;
			double centerY = item.TopImageOffset + item.DisplayHeight / 2d;
			double angle = Math.Atan2(centerY - position.Y, centerX - position.X) * DegreesPerRadian;
			angle += 90d;
			// Clip art rotates itself. Text rotation goes through the text property view model.
			if (item is ClipArtPreviewItem)
			{
				item.SetRoation(angle);
				return;
			}
			CurrentMainWindow.TextPropertyViewModel.Rotation = angle;
		}

		private void MoreButton_Click(object sender, RoutedEventArgs e)
		{
			FrameworkElement button = sender as FrameworkElement;
			if (button != null && button.ContextMenu != null)
			{
				MainWindow mainWindow = CurrentMainWindow;
				MenuPoint = Mouse.GetPosition(mainWindow.ImageLater.adornCanvas);
				// Gives the menu the item as its DataContext before it opens.
				button.ContextMenu.DataContext = button.DataContext;
				button.ContextMenu.IsOpen = !button.ContextMenu.IsOpen;
				UnSelectOthers(button.DataContext as AttachmentPreviewItem);
			}
		}

		/// <summary>
		/// Copies the item. Text copies are painted, then the copy is centered on the image layer:
		/// a CurrentWidth of 800 and a copy width of 200 give a left of 300.
		/// </summary>
		private void AddButton_Click(object sender, RoutedEventArgs e)
		{
			AttachmentViewModel viewModel = DataContext as AttachmentViewModel;
			if (viewModel == null)
			{
				return;
			}
			AttachmentPreviewItem sourceItem = (sender as FrameworkElement).DataContext as AttachmentPreviewItem;
			if (sourceItem == null)
			{
				return;
			}
			MainWindow mainWindow = CurrentMainWindow;
			AttachmentPreviewItem copy;
			if (sourceItem is ClipArtPreviewItem)
			{
				copy = new ClipArtPreviewItem(sourceItem as ClipArtPreviewItem, true);
			}
			else
			{
				copy = new TextPreviewItem(sourceItem as TextPreviewItem, true);
				viewModel.PaintText(copy as TextPreviewItem, false);
			}
			double left = (mainWindow.ImageLater.CurrentWidth - copy.DisplayWidth) / 2d;
			double top = (mainWindow.ImageLater.CurrentHeight - copy.DisplayHeight) / 2d;
			copy.Update(left, top, copy.DisplayWidth, copy.DisplayHeight);
			viewModel.AttachmentPreviewItems.Add(copy);
			copy.IsSelected = true;
			UnSelectOthers(copy);
		}

		/// <summary>
		/// Deselects every item except currentItem without selecting it. A null argument deselects
		/// all.
		/// </summary>
		public void UnSelectOthers(AttachmentPreviewItem currentItem)
		{
			AttachmentViewModel viewModel = DataContext as AttachmentViewModel;
			if (viewModel == null)
			{
				return;
			}
			foreach (AttachmentPreviewItem item in viewModel.AttachmentPreviewItems)
			{
				if (item != currentItem)
				{
					item.IsSelected = false;
				}
			}
		}

		/// <summary>
		/// Depth-first search that returns the first descendant with the given Name. A child that
		/// is not a FrameworkElement ends the search at that level with null.
		/// </summary>
		public FrameworkElement FindChildByName(FrameworkElement obj, string name)
		{
			if (obj == null)
			{
				return null;
			}
			int childCount = VisualTreeHelper.GetChildrenCount(obj);
			for (int index = 0; index < childCount; index++)
			{
				FrameworkElement child = VisualTreeHelper.GetChild(obj, index) as FrameworkElement;
				if (child == null)
				{
					return null;
				}
				if (child.Name == name)
				{
					return child;
				}
				FrameworkElement found = FindChildByName(child, name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// An edge drag changes position and size, so offsets, size and ratios are all snapshotted.
		/// </summary>
		private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			_startPoint = e.GetPosition(root);
			_isMoving = true;
			(sender as FrameworkElement).CaptureMouse();
			e.Handled = true;
			AttachmentPreviewItem item = (sender as FrameworkElement).DataContext as AttachmentPreviewItem;
			UnSelectOthers(item);
			List<UndoProperty> undoProperties = new List<UndoProperty>
			{
				CreateUndoProperty("LeftImageOffset", item.LeftImageOffset),
				CreateUndoProperty("TopImageOffset", item.TopImageOffset),
				CreateUndoProperty("DisplayWidth", item.DisplayWidth),
				CreateUndoProperty("DisplayHeight", item.DisplayHeight),
				CreateUndoProperty("LeftRatio", item.LeftRatio),
				CreateUndoProperty("TopRatio", item.TopRatio),
				CreateUndoProperty("WidthRatio", item.WidthRatio),
				CreateUndoProperty("HeightRatio", item.HeightRatio)
			};
			item.StartAction(undoProperties);
		}

		private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			(sender as FrameworkElement).ReleaseMouseCapture();
			_isMoving = false;
			((sender as FrameworkElement).DataContext as AttachmentPreviewItem).EndAction(true);
		}

		/// <summary>
		/// Resizes clip art only. Rotations strictly between 90 and 270 invert both offsets so the
		/// drag follows the flipped edges.
		/// </summary>
		private void Grid_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.LeftButton != MouseButtonState.Pressed || !_isMoving)
			{
				return;
			}
			Grid edge = sender as Grid;
			ClipArtPreviewItem item = (sender as FrameworkElement).DataContext as ClipArtPreviewItem;
			if (item != null)
			{
				Point position = e.GetPosition(root);
				double deltaX = position.X - _startPoint.X;
				double deltaY = position.Y - _startPoint.Y;
				double rotation = item.RotationValue;
				double offsetX = deltaX;
				double offsetY = deltaY;
				if (90d < rotation && rotation < 270d)
				{
					offsetX = -deltaX;
					offsetY = -deltaY;
				}
				double centerX = item.LeftImageOffset + item.DisplayWidth / 2d;
				double centerY = item.TopImageOffset + item.DisplayHeight / 2d;
				bool resized = false;
				// Left and top edges move by the offset and shrink by the same amount, so the
				// opposite edge stays fixed. Width 100 with offsetX 30 leaves 70, which is above
				// the minimum.
				if (edge.Name == "leftGrid")
				{
					if (item.DisplayWidth - offsetX > MinimumEdgeSize)
					{
						item.Move(offsetX, 0d, false);
						item.Scale(-offsetX, 0d, false);
						resized = true;
					}
				}
				else if (edge.Name == "topGrid")
				{
					if (item.DisplayHeight - offsetY > MinimumEdgeSize)
					{
						item.Move(0d, offsetY, false);
						item.Scale(0d, -offsetY, false);
						resized = true;
					}
				}
				else if (edge.Name == "rightGrid")
				{
					if (item.DisplayWidth + offsetX > MinimumEdgeSize)
					{
						item.Scale(offsetX, 0d, false);
						resized = true;
					}
				}
				else if (edge.Name == "bottonGrid" && item.DisplayHeight + offsetY > MinimumEdgeSize)
				{
					item.Scale(0d, offsetY, false);
					resized = true;
				}
				if (resized)
				{
					// A rotated item is re-centered on its old center after resizing.
					if (item.RotationValue != 0d)
					{
						item.Update(centerX - item.DisplayWidth / 2d, centerY - item.DisplayHeight / 2d, item.DisplayWidth, item.DisplayHeight);
					}
					// Advances only after a resize, so rejected deltas accumulate.
					_startPoint.X += deltaX;
					_startPoint.Y += deltaY;
					CurrentMainWindow.AttachmentViewModel.IsEdited = true;
				}
			}
			e.Handled = true;
		}

		/// <summary>
		/// Only narrows the selection and starts no drag.
		/// </summary>
		private void TopRightHandle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			AttachmentPreviewItem item = (sender as FrameworkElement).DataContext as AttachmentPreviewItem;
			UnSelectOthers(item);
		}

		private void textGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
		}

		/// <summary>
		/// A double click on text selects it and opens it for editing.
		/// </summary>
		private void ItemsGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			TextPreviewItem textItem = (sender as FrameworkElement).DataContext as TextPreviewItem;
			if (textItem == null)
			{
				return;
			}
			if (!textItem.IsSelected)
			{
				textItem.IsSelected = true;
			}
			textItem.SetEditStatus(EditStatus.Open);
		}
	}
}
