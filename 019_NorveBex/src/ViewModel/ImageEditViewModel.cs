/*
 * Backs an image-editing dialog: the chosen edit mode drives the ink canvas, left clicks place
 * items from an item provider, and rendering captures the edited view as a bitmap. The public
 * constructor chains to the private one, which builds the commands first; their lambdas read View
 * and the provider only when they run, after both are assigned. RenderCommand snapshots the view
 * into Rendered, then closes the window with a true dialog result. A small language item type with
 * change notification sits alongside it.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using NorveBex.Util;
using NorveBex.View;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Ink;

namespace NorveBex.ViewModel
{
	public class ImageEditViewModel : ViewModelBase
	{
		#region USB Copy Line 409

		private ImageSource _imageSource;
		private readonly ICanvasItemProvider _itemProvider;

		/// <summary>
		/// Builds the commands and picks the first edit mode; it runs before the public
		/// constructor's body assigns View and the provider.
		/// </summary>
		private ImageEditViewModel()
		{
			OnLeftButtonClick = new RelayCommand<MouseButtonEventArgs>(b =>
			{
				// The provider decides from the current mode whether a click yields an item; a
				// null result leaves the canvas unchanged.
				CanvasItem item = this._itemProvider.CreateItem(this.View.Canvas, _editMode.Value);

				if (item != null)
				{
					// The position is taken relative to the canvas, so the item's top-left corner
					// lands at the pointer, e.g. a click at (120, 45) sets Left 120 and Top 45.
					Point p = b.GetPosition(this.View.Canvas);
					Canvas.SetLeft(item, p.X);
					Canvas.SetTop(item, p.Y);
					this.View.Canvas.Children.Add(item);
				}
			}, true);

			RenderCommand = new RelayCommand<Window>(w =>
			{
				// Render runs before DialogResult is set, so Rendered already holds the bitmap
				// when the caller sees the dialog succeed.
				Render();
				w.DialogResult = true;
				w.Close();
			});

			UndoCommand = new RelayCommand<object>(_ =>
			{
				StrokeCollection strokes = View.InkCanvas.Strokes;
				// Each execution removes only the most recent stroke.
				strokes.Remove(strokes.LastOrDefault());
			}, View?.Canvas.Children.Count > 0);

			// Lets the view ask UndoCommand to re-query whether it can run.
			UpdateUndoCommand = new RelayCommand(() => UndoCommand?.RaiseCanExecuteChanged(), false);

			// Goes through the setter rather than the field so CanvasEditingMode is derived too;
			// the first entry is Drawing, which gives Ink.
			this.EditMode = this.EditModes[0];
		}

		public RelayCommand UpdateUndoCommand { get; private set; }

		public RelayCommand<Window> RenderCommand { get; private set; }

		public RelayCommand<object> UndoCommand { get; private set; }

		#endregion USB Copy Line 409

		#region V2020 CL1.11

		/// <summary>
		/// Each argument is checked for null and rejected with ArgumentNullException.
		/// </summary>
		public ImageEditViewModel(ImageSource imageSource, IImageEditView view, ICanvasItemProvider itemProvider) : this()
		{
			this.ImageSource = imageSource ?? throw new ArgumentNullException(nameof(imageSource));
			this.View = view ?? throw new ArgumentNullException(nameof(view));
			this._itemProvider = itemProvider ?? throw new ArgumentNullException(nameof(itemProvider));
		}

		public IImageEditView View { get; private set; }

		/// <summary>
		/// Each mode is paired with a localized label; the order sets the default, since the
		/// constructor selects index 0.
		/// </summary>
		public ObservableCollection<ObservableEnum<EditMode>> EditModes { get; private set; } = new ObservableCollection<ObservableEnum<EditMode>>(){
			new ObservableEnum<EditMode>(NorveBex.ViewModel.EditMode.Drawing, MUIUtil.LoadString("IDS_DRAWING")),
			new ObservableEnum<EditMode>(NorveBex.ViewModel.EditMode.InsertText, MUIUtil.LoadString("IDS_TEXTINPUT")),
			new ObservableEnum<EditMode>(NorveBex.ViewModel.EditMode.InsertSelection, MUIUtil.LoadString("IDS_SELECTION"))
		};


		private ObservableEnum<EditMode> _editMode;
		public ObservableEnum<EditMode> EditMode
		{
			get => _editMode;
			set
			{
				this.Set(ref _editMode, value);
				// Only Drawing lets the ink canvas take strokes; text and selection modes switch
				// its editing mode to None.
				this.CanvasEditingMode = _editMode.Value == NorveBex.ViewModel.EditMode.Drawing ? InkCanvasEditingMode.Ink : InkCanvasEditingMode.None;
			}
		}

		private InkCanvasEditingMode _canvasEditingMode = InkCanvasEditingMode.Ink;
		public InkCanvasEditingMode CanvasEditingMode
		{
			get => _canvasEditingMode;
			set => Set(ref _canvasEditingMode, value);
		}

		/// <summary>
		/// Gets the OnLeftButtonClick.
		/// </summary>
		/// <value>
		/// The OnLeftButtonClick.
		/// </value>
		public RelayCommand<MouseButtonEventArgs> OnLeftButtonClick { get; private set; }

		public ImageSource ImageSource
		{
			get => _imageSource;
			private set => Set(ref _imageSource, value);
		}

		private BitmapSource _rendered;

		public BitmapSource Rendered
		{
			get { return _rendered; }
			set { _rendered = value; }
		}

		private void Render()
		{
			UIElement visual = View.RenderRoot;
			// Uses the element's current render size with its origin at (0, 0).
			Rect bounds = new Rect(visual.RenderSize);
			DrawingVisual drawingVisual = new DrawingVisual();

			using (DrawingContext drawingContext = drawingVisual.RenderOpen())
			{
				// Painting the element through a VisualBrush into a separate DrawingVisual
				// captures it at the origin, wherever it sits in its parent.
				drawingContext.DrawRectangle(new VisualBrush(visual), null, bounds);
			};

			// Fractional sizes are truncated, e.g. 640.6 × 480.2 gives a 640 × 480 bitmap; at 96
			// dpi one device-independent unit maps to one pixel.
			RenderTargetBitmap bitmap = new RenderTargetBitmap((int)bounds.Width, (int)bounds.Height, 96, 96, PixelFormats.Default);
			bitmap.Render(drawingVisual);

			Rendered = bitmap;
		}

		#endregion V2020 CL1.11
	}

	/// <summary>
	/// Holds a language object and whether it is the current one.
	/// </summary>
	public sealed class LanguageViewModel : System.ComponentModel.INotifyPropertyChanged
	{
		public object Language { get; set; }

		private bool isCurrent;
		public bool IsCurrent
		{
			get
			{
				return isCurrent;
			}
			set
			{
				// Listeners are notified only when the value actually changes.
				if (value != isCurrent)
				{
					isCurrent = value;
					ReportPropertyChanged("IsCurrent");
				}
			}
		}
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		private void ReportPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
	}
}
