/*
 * Shows a set of disc lookup results as selectable entries and reports which one the user picked.
 * The constructor turns each `NDisc` into a `CDMetadataViewModel` wrapped in a `DynamicGridItem`,
 * decoding a COM-stream cover into an image. Once the window has loaded, it builds two grid rows
 * of controls per disc in input order. Each element it creates carries that disc's item as
 * `DataContext`. Click and hover handlers change `IsSelected` and `IsMouseOver` on the shared
 * items, and Accept turns the selection into a 1-based `Result`.
 */
using System.Linq;

namespace Elnolin.Dialogs
{
	/// <summary>
	/// Interaction logic for MultipleCDInformationDialog.xaml
	/// </summary>
	public partial class MultipleCDInformationDialog : Ellemex.Framework.UXLibrary.Controls.ToolWindow
	{
		/// <summary>
		/// Filled once by the constructor in the order the discs are enumerated; that order fixes
		/// both the grid rows and the number later written to `Result`.
		/// </summary>
		private readonly System.Collections.Generic.IList<DynamicGridItem<ViewModels.CDMetadataViewModel>> dataContexts =
			new System.Collections.Generic.List<DynamicGridItem<ViewModels.CDMetadataViewModel>>();

		/// <summary>
		/// Throws on a null sequence. The items are built here, but the controls that show them are
		/// only created in `self_Loaded`.
		/// </summary>
		public MultipleCDInformationDialog(System.Collections.Generic.IEnumerable<GracenoteLib.NDisc> discs)
		{
			if (discs == null)
				throw new System.ArgumentNullException("discs");

			Loaded += (self_Loaded);

			foreach (GracenoteLib.NDisc disc in discs)
			{
				System.Windows.Media.ImageSource imageSource = null;

				// The cover is used only when it is a COM `IStream`. Otherwise `imageSource` stays
				// null and `self_Loaded` shows the default thumbnail instead.
				if (disc.Cover is System.Runtime.InteropServices.ComTypes.IStream data)
				{
					using (var stream = new Ellemex.MediaLibrary.ComStreamAdapter(data))
					{
						imageSource = Ellemex.MediaLibrary.ImageProvider.CreateImageSource(stream);
					}
				}

				// Only the first genre is kept. A null or empty genre list gives an empty string,
				// which the grid later shows as the unknown-genre text.
				dataContexts.Add(new DynamicGridItem<ViewModels.CDMetadataViewModel>(new ViewModels.CDMetadataViewModel()
				{
					AlbumName = disc.Album,
					Artist = disc.Artist,
					Genre = disc.Genre != null && disc.Genre.Count > 0u ? disc.Genre[0u] : string.Empty,
					ProductionYear = disc.Year,
					CDCover = imageSource
				}));
			}

			InitializeComponent();
		}

		private void self_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			// `uint.MaxValue` marks "no disc chosen" and survives Cancel or closing the window.
			// Before this handler runs, `Result` is still 0.
			Result = uint.MaxValue;

			// Accept stays disabled until a click leaves some item selected.
			AcceptButton.IsEnabled = false;

			// `row` grows by 2 per disc, so disc i fills rows 2i and 2i+1. For example, the third
			// disc uses rows 4 and 5.
			int row = 0;

			foreach (DynamicGridItem<ViewModels.CDMetadataViewModel> dataContext in dataContexts)
			{
				ViewModels.CDMetadataViewModel source = dataContext.Source;

				// Each disc gets two rows of 36.5, 73 in all, which the label margins of 11.5 at
				// the top and bottom pad out.
				containerGrid.RowDefinitions.Add(new System.Windows.Controls.RowDefinition()
				{
					Height = new System.Windows.GridLength(36.5)
				});

				containerGrid.RowDefinitions.Add(new System.Windows.Controls.RowDefinition()
				{
					Height = new System.Windows.GridLength(36.5)
				});

				// These styled borders span the disc's two rows across ten columns. Their styles
				// come from the window's resources, keyed by name.
				containerGrid.Children.Add(NewBorder(row, dataContext, "CDHoverBorderStyle"));
				containerGrid.Children.Add(NewBorder(row, dataContext, "CDSelectionBorderStyle"));
				containerGrid.Children.Add(NewImage(row, dataContext, source.CDCover ?? new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Ellemex.MediaLibrary;component/Resources/Images/DefaultMusicThumbnail.png"))));
				// Labels sit in the even columns 2, 4, 6 and 8. The first row holds album and
				// genre, the second holds album artist and year.
				containerGrid.Children.Add(NewTextBlock(row, 2, dataContext, new System.Windows.Thickness(0.0, 11.5, 0.0, 0.0), System.Windows.FontWeights.Bold, Elnolin.Resources.Strings.IDS_ALBUM_COLUMN));
				containerGrid.Children.Add(NewTextBlock(row, 4, dataContext, new System.Windows.Thickness(0.0, 11.5, 0.0, 0.0), System.Windows.FontWeights.Normal, string.IsNullOrEmpty(source.AlbumName) ? Sdk.Resources.Strings.IDS_UNKNOWN_ALBUM : source.AlbumName));
				containerGrid.Children.Add(NewTextBlock(row, 6, dataContext, new System.Windows.Thickness(0.0, 11.5, 0.0, 0.0), System.Windows.FontWeights.Bold, Elnolin.Resources.Strings.IDS_GENRE_COLUMN));
				containerGrid.Children.Add(NewTextBlock(row, 8, dataContext, new System.Windows.Thickness(0.0, 11.5, 0.0, 0.0), System.Windows.FontWeights.Normal, string.IsNullOrEmpty(source.Genre) ? Sdk.Resources.Strings.IDS_UNKNOWN_GENRE : source.Genre));
				containerGrid.Children.Add(NewTextBlock(row + 1, 2, dataContext, new System.Windows.Thickness(0.0, 0.0, 0.0, 11.5), System.Windows.FontWeights.Bold, Elnolin.Resources.Strings.IDS_ALBUM_ARTIST_COLUMN));
				containerGrid.Children.Add(NewTextBlock(row + 1, 4, dataContext, new System.Windows.Thickness(0.0, 0.0, 0.0, 11.5), System.Windows.FontWeights.Normal, string.IsNullOrEmpty(source.Artist) ? Sdk.Resources.Strings.IDS_UNKNOWN_ARTIST : source.Artist));
				containerGrid.Children.Add(NewTextBlock(row + 1, 6, dataContext, new System.Windows.Thickness(0.0, 0.0, 0.0, 11.5), System.Windows.FontWeights.Bold, Elnolin.Resources.Strings.IDS_YEAR_COLUMN));
				// A year of zero or below shows as unknown. Other years are formatted with the
				// current culture.
				containerGrid.Children.Add(NewTextBlock(row + 1, 8, dataContext, new System.Windows.Thickness(0.0, 0.0, 0.0, 11.5), System.Windows.FontWeights.Normal, source.ProductionYear <= 0 ? Sdk.Resources.Strings.IDS_UNKNOWN_YEAR : source.ProductionYear.ToString(System.Globalization.CultureInfo.CurrentCulture)));

				// This unstyled border is added last, so it lies on top of the disc's other
				// children. Its transparent (non-null) background lets it receive mouse input over
				// its whole area.
				System.Windows.Controls.Border border = NewBorder(row, dataContext);

				border.Background = System.Windows.Media.Brushes.Transparent;
				border.IsMouseDirectlyOverChanged += (this.Border_IsMouseDirectlyOverChanged);
				border.MouseLeftButtonDown += (this.Border_MouseLeftButtonDown);

				containerGrid.Children.Add(border);

				row += 2;
			}

			// Queued on the dispatcher so that it runs after the current work. By then the window
			// has had the chance to size itself to the new rows, and from then on it keeps its
			// size.
			Dispatcher.BeginInvoke(new System.Action(() =>
			{
				SizeToContent = System.Windows.SizeToContent.Manual;
			}));
		}

		/// <summary>
		/// A plain click selects the clicked disc, while a Ctrl+click toggles it. Either way every
		/// other disc is deselected, so at most one stays selected. For example, a Ctrl+click on
		/// the selected disc leaves none selected and disables Accept.
		/// </summary>
		private void Border_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			var dataContext = (DynamicGridItem<ViewModels.CDMetadataViewModel>)((System.Windows.Controls.Border)sender).DataContext;

			foreach (DynamicGridItem<ViewModels.CDMetadataViewModel> item in dataContexts)
			{
				if (item == dataContext)
				{
					if ((System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) == 0)
						item.IsSelected = true;
					else item.IsSelected = !item.IsSelected;
				}
				else item.IsSelected = false;
			}

			AcceptButton.IsEnabled = dataContexts.Any(gridItem => gridItem.IsSelected);
		}

		/// <summary>
		/// On enter, only the item under the mouse gets `IsMouseOver` true. On leave (`NewValue`
		/// false), all items get false.
		/// </summary>
		private void Border_IsMouseDirectlyOverChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			var dataContext = (DynamicGridItem<ViewModels.CDMetadataViewModel>)((System.Windows.Controls.Border)sender).DataContext;

			foreach (DynamicGridItem<ViewModels.CDMetadataViewModel> item in dataContexts)
				item.IsMouseOver = (bool)e.NewValue && item == dataContext;
		}

		/// <summary>
		/// Spans both rows of the disc and all ten columns starting at column 0. When `style` is
		/// null the border is left unstyled, as the top hit-test border is.
		/// </summary>
		private System.Windows.Controls.Border NewBorder(int row, object dataContext, string style = null)
		{
			var border = new System.Windows.Controls.Border()
			{
				DataContext = dataContext
			};

			border.SetValue(System.Windows.Controls.Grid.RowProperty, row);
			border.SetValue(System.Windows.Controls.Grid.ColumnProperty, 0);
			border.SetValue(System.Windows.Controls.Grid.RowSpanProperty, 2);
			border.SetValue(System.Windows.Controls.Grid.ColumnSpanProperty, 10);

			if (style != null)
				border.Style = (System.Windows.Style)Resources[style];

			return border;
		}

		/// <summary>
		/// Builds a 50x50 frame with a 1-pixel border in grey (170, 170, 170) and a white
		/// background. The image inside is stretched with a 1-pixel margin. Only the image gets the
		/// `DataContext`, and the frame spans both rows in column 0.
		/// </summary>
		private static System.Windows.Controls.Border NewImage(int row, object dataContext, System.Windows.Media.ImageSource source)
		{
			var image = new System.Windows.Controls.Image()
			{
				DataContext = dataContext
			};

			image.SetValue(System.Windows.Controls.Image.MarginProperty, new System.Windows.Thickness(1.0));
			image.SetValue(System.Windows.Controls.Image.StretchProperty, System.Windows.Media.Stretch.Fill);
			image.SetValue(System.Windows.Controls.Image.SourceProperty, source);

			var border = new System.Windows.Controls.Border();

			border.SetValue(System.Windows.Controls.Grid.RowProperty, row);
			border.SetValue(System.Windows.Controls.Grid.ColumnProperty, 0);
			border.SetValue(System.Windows.Controls.Grid.RowSpanProperty, 2);
			border.SetValue(System.Windows.Controls.Border.WidthProperty, 50.0);
			border.SetValue(System.Windows.Controls.Border.HeightProperty, 50.0);
			border.SetValue(System.Windows.Controls.Border.BorderBrushProperty, new System.Windows.Media.SolidColorBrush()
			{
				Color = new System.Windows.Media.Color()
				{
					A = 255,
					R = 170,
					G = 170,
					B = 170
				}
			});
			border.SetValue(System.Windows.Controls.Border.BorderThicknessProperty, new System.Windows.Thickness(1.0));
			border.SetValue(System.Windows.Controls.Border.BackgroundProperty, new System.Windows.Media.SolidColorBrush()
			{
				Color = new System.Windows.Media.Color()
				{
					A = 255,
					R = 255,
					G = 255,
					B = 255
				}
			});
			border.Child = image;

			return border;
		}

		/// <summary>
		/// Places one vertically centred text block in a single grid cell, with the given margin
		/// and weight.
		/// </summary>
		private static System.Windows.Controls.TextBlock NewTextBlock(int row, int column, object dataContext, System.Windows.Thickness margin, System.Windows.FontWeight fontWeight, string text)
		{
			var textbox = new System.Windows.Controls.TextBlock()
			{
				DataContext = dataContext
			};

			textbox.SetValue(System.Windows.Controls.Grid.RowProperty, row);
			textbox.SetValue(System.Windows.Controls.Grid.ColumnProperty, column);
			textbox.SetValue(System.Windows.Controls.Grid.VerticalAlignmentProperty, System.Windows.VerticalAlignment.Center);
			textbox.SetValue(System.Windows.Controls.Grid.MarginProperty, margin);
			textbox.SetValue(System.Windows.Controls.TextBlock.FontWeightProperty, fontWeight);
			textbox.SetValue(System.Windows.Controls.TextBlock.TextProperty, text);

			return textbox;
		}

		/// <summary>
		/// The 1-based position of the chosen disc in input order, or `uint.MaxValue` when none was
		/// chosen.
		/// </summary>
		public uint Result { get; private set; }

		/// <summary>
		/// Counts from 1 up to the first selected item; a selected third item gives 3. The window
		/// closes whether or not an item is selected.
		/// </summary>
		private void AcceptButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			uint current = 1u;

			foreach (DynamicGridItem<ViewModels.CDMetadataViewModel> dataContext in dataContexts)
			{
				if (dataContext.IsSelected)
				{
					Result = current;
					break;
				}

				++current;
			}

			Close();
		}

		/// <summary>
		/// Closes without touching `Result`.
		/// </summary>
		private void CancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			Close();
		}
	}

	/// <summary>
	/// Wraps a source object with hover and selection state held in dependency properties, so
	/// bindings and style triggers can observe changes to them.
	/// </summary>
	public class DynamicGridItem<T> : System.Windows.DependencyObject
	{
		public static readonly System.Windows.DependencyProperty IsMouseOverProperty =
			System.Windows.DependencyProperty.Register("IsMouseOver", typeof(bool), typeof(DynamicGridItem<T>));

		public static readonly System.Windows.DependencyProperty IsSelectedProperty =
			System.Windows.DependencyProperty.Register("IsSelected", typeof(bool), typeof(DynamicGridItem<T>));

		/// <summary>
		/// Set once by the constructor; `Source` exposes it read-only.
		/// </summary>
		private readonly T source;

		public DynamicGridItem(T source)
		{
			this.source = source;
		}

		public bool IsMouseOver
		{
			get
			{
				return (bool)GetValue(IsMouseOverProperty);
			}

			set
			{
				SetValue(IsMouseOverProperty, value);
			}
		}

		public bool IsSelected
		{
			get
			{
				return (bool)GetValue(IsSelectedProperty);
			}

			set
			{
				SetValue(IsSelectedProperty, value);
			}
		}

		public T Source
		{
			get
			{
				return source;
			}
		}
	}
}
