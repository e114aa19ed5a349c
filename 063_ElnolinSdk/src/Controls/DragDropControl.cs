/*
 * Builds the floating visual shown while media items are dragged, and keeps it in step with the
 * current drop target. CreateContainer filters ItemsSource into MediaItems. It then builds a
 * fixed-size grid with two columns: a stacked-thumbnail canvas with an item count, and a hidden
 * tooltip column. The constructor subscribes to the static DropTargetChanged event. Each call with
 * event data marks the hovered SidebarItem, shows or hides the tooltip depending on whether the
 * target accepts the drop, rewrites SidebarTitle and the count, and rebuilds the tooltip. A call
 * with null data clears leftover highlights and unsubscribes, and the handler does nothing until
 * CreateContainer has built the tooltip grid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Animation;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Controls.Helpers;
using Elnolin.Sdk.ViewModels;
using DragDropHelper = Ellemex.Library.DragDropHelper;
using Ellemex.Library;

namespace Elnolin.Sdk.Controls
{
    /// <summary>
    /// Only CreateContainer builds content; the thumbnail, count and tooltip helpers assume it has
    /// already filled MediaItems and created the grids.
    /// </summary>
    public class DragDropControl : DragDropControlBase
    {
        /// <summary>
        /// Null until CreateContainer builds content for a non-empty item list; the drop-target
        /// handler treats that null as the sign that there is nothing to update.
        /// </summary>
        private Grid tooltipGrid;
        /// <summary>
        /// Number of items drawn as stacked layers: MediaItems.Count capped at MaxVisibleChildren,
        /// so 5 items with the constructor's cap of 2 give 2.
        /// </summary>
        private int visibleItemsCount;
        /// <summary>
        /// Category whose items were hovered on the last drop-target change, kept so their
        /// highlights can be cleared when the drag moves to another category or ends.
        /// </summary>
        private SidebarCategory previousSidebarCategory;
        /// <summary>
        /// Holds the text the tooltip label binds to; the handler writes it as the add-to resource
        /// string followed by the target's own title.
        /// </summary>
        public static readonly DependencyProperty SidebarTitleProperty = DependencyProperty.Register(
            "SidebarTitle", typeof(string), typeof(DragDropControl));

        /// <summary>
        /// Shown instead of the bound title, and without the icon, only when the hovered target is
        /// a library sidebar and this value is non-empty.
        /// </summary>
        public static readonly DependencyProperty CustomToolTipProperty = DependencyProperty.Register(
            "CustomToolTip", typeof(string), typeof(DragDropControl));
        public DragDropControl()
        {
            // Caps the stacked thumbnail layers at two; StackOffset is an inherited base-class
            // setting.
            MaxVisibleChildren = 2;
            StackOffset = new Size(10, 10);
            // Subscribing to a static event keeps this instance reachable from DragDropHelper
            // until the handler removes itself on a null argument; the DragDropHelper alias used
            // there names the same type.
            Ellemex.Library.DragDropHelper.DropTargetChanged += DragDropHelper_DropTargetChanged;
        }

        public string SidebarTitle
        {
            get { return (string)GetValue(SidebarTitleProperty); }
            set { SetValue(SidebarTitleProperty, value); }
        }

        /// <summary>
        /// Replaced with a fresh filtered list on every CreateContainer call; its count plus
        /// HiddenItemsCount is the total shown when no target-specific count applies.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public List<IUIMediaItem> MediaItems { get; set; }

        public string CustomToolTip
        {
            get { return (string)GetValue(CustomToolTipProperty); }
            set { SetValue(CustomToolTipProperty, value); }
        }

        /// <summary>
        /// Two labels carrying the same count text; UpdateItemsCountControl writes both, so they
        /// must exist before it runs.
        /// </summary>
        private TextBlock textBlock1;
        private TextBlock textBlock2;
        /// <summary>
        /// Recomputed on every drop-target change and read by CreateTooltipCustomControl to choose
        /// between the bound title and CustomToolTip.
        /// </summary>
        private bool isLibrarySidebar;



        /// <summary>
        /// Runs for each drop-target change during a drag. With event data it updates highlights,
        /// the tooltip and the count for the hovered target. With null it treats the drag as over,
        /// clears highlights in the last category and unsubscribes.
        /// </summary>
        private void DragDropHelper_DropTargetChanged(object sender, DropTargetEventArgs e)
        {
            if (e != null)
            {
                // Without built content there are no labels or tooltip to update.
                if (this.tooltipGrid == null)
                {
                    return;
                }

                // Reset before inspecting the target, so a target without a title, or one whose
                // ViewMode is not a library mode, falls back to the bound-title layout.
                this.isLibrarySidebar = false;
                // change visibility of label with the nr of items and sidebar text according to the sidebar drop target mode
                var csd = e.DropTarget as SidebarItem;
                if (csd != null)
                {
                    // updating that only current mouise drop target will be highlight
                    if (csd.Parent != null)
                    {
                        // Un-hovers every sibling so that, within one category, only the item
                        // under the pointer stays highlighted.
                        foreach (var item in csd.Parent.Items)
                        {
                            if (!item.Equals(csd))
                            {
                                item.IsChildHovered = false;
                            }
                        }
                    }

                    csd.IsChildHovered = true;
                    // change visibility of label with the nr of items and sidebar text
                    if (!String.IsNullOrEmpty(csd.SidebarTitle))
                    {
                        // Only these three ViewMode strings count as library sidebars; any other
                        // mode keeps the bound-title layout.
                        this.isLibrarySidebar = csd.ViewMode == "MainViewMode.ImageLibrary"
                            || csd.ViewMode == "MainViewMode.VideoLibrary"
                            || csd.ViewMode == "MainViewMode.MusicBrowsing";
                        // A positive CanDrop result means the target accepts the dragged data, so
                        // the tooltip is shown; zero or less hides it, while the count below is
                        // still updated.
                        if (csd.CanDrop(e.DragArgs, 0) > 0)
                        {
                            if (this.tooltipGrid != null &&
                                this.tooltipGrid.Visibility != Visibility.Visible)
                            {
                                this.tooltipGrid.Visibility = Visibility.Visible;
                            }
                            var newMessage = string.Format(
                                CultureInfo.CurrentCulture, "{0} {1}",
                                Elnolin.Sdk.Resources.Strings.IDS_ADD_TO, csd.SidebarTitle);
                            // Compared first so that SidebarTitle, and the label bound to it,
                            // change only when the target's text actually differs.
                            if (this.SidebarTitle != newMessage)
                            {
                                this.SidebarTitle = newMessage;
                            }
                        }
                        else if (this.tooltipGrid != null)
                        {
                            this.tooltipGrid.Visibility = Visibility.Hidden;
                        }

                        // updating number of items 
                        if (e.DragArgs != null)
                        {
                            // A negative result from the target falls back to the full total; for
                            // example, -1 with 3 media items and 4 hidden gives 7.
                            int itemsCount = csd.GetAcceptedItemsCount(e.DragArgs.Data);
                            itemsCount = itemsCount >= 0 ? itemsCount : this.MediaItems.Count + this.HiddenItemsCount;
                            UpdateItemsCountControl(itemsCount);
                        }
                    }
                    else if (this.tooltipGrid != null)
                    {
                        this.tooltipGrid.Visibility = Visibility.Hidden;
                    }

                    // setOtherCategoryItems's highlight to False when drag drop from one category to other / from one item of category to other.
                    if (previousSidebarCategory != null)
                    {
                        // When the pointer moves into another category, or to an item without a
                        // parent, highlights left in the previous category are cleared, because
                        // the sibling loop above only covers the current one.
                        if (!previousSidebarCategory.Equals(csd.Parent))
                        {
                            var itemsToHighlight = from item in previousSidebarCategory.Items where item.IsChildHovered == true select item;
                            foreach (SidebarItem HighlightedItem in itemsToHighlight)
                                HighlightedItem.IsChildHovered = false;
                        }
                    }

                    // May store null when the target has no parent; the null check above then
                    // skips clearing on the next change.
                    previousSidebarCategory = csd.Parent;
                    // Rebuilt on every SidebarItem change so the tooltip layout matches the
                    // isLibrarySidebar value just computed.
                    CreateTooltipCustomControl();
                }
                else
                {
                    // Any target that is not a SidebarItem restores the full total; for example, 8
                    // media items and none hidden show 8.
                    UpdateItemsCountControl(this.MediaItems.Count + this.HiddenItemsCount);
                }
            }
            else
            {
                // clear highlights and unsubscribe from DropTargetChanged event
                if (previousSidebarCategory != null)
                {
                    var itemsToHighlight = from item in previousSidebarCategory.Items where item.IsChildHovered == true select item;
                    foreach (SidebarItem HighlightedItem in itemsToHighlight)
                        HighlightedItem.IsChildHovered = false;
                }
                // The handler unsubscribes when the drag ends, whether or not a category was hovered.
                DragDropHelper.DropTargetChanged -= DragDropHelper_DropTargetChanged;
            }
        }

        /// <summary>
        /// Filter hook for subclasses. By default any ItemsSource entry that is not an IUIMediaItem
        /// is dropped, so a source holding only other types leaves MediaItems empty and no content
        /// is built.
        /// </summary>
        protected virtual IEnumerable<IUIMediaItem> GetItems(IEnumerable<object> items)
        {
            return items.OfType<IUIMediaItem>();
        }

        protected virtual ImageSource GetItemThumbnail(int index)
        {
            // Returns null for an empty list; CreateThumbnailStack only asks for index 0 after
            // CreateContainer has confirmed at least one item.
            return this.MediaItems.Any() ? this.MediaItems[index].AutoSizeThumbnail : null;
        }

        /// <summary>
        /// Builds the visual tree once from ItemsSource. With no media items, Content is left unset
        /// and textBlock1, textBlock2 and tooltipGrid stay null, so DropTargetChanged handling skips
        /// the update.
        /// </summary>
        protected override void CreateContainer()
        {
            // get media items
            this.MediaItems = new List<IUIMediaItem>(GetItems(this.ItemsSource ?? Enumerable.Empty<object>()));

            if (this.MediaItems.Count <= 0)
            {
                return;
            }

            this.visibleItemsCount = this.MediaItems.Count;
            if (this.visibleItemsCount > this.MaxVisibleChildren)
            {
                this.visibleItemsCount = this.MaxVisibleChildren;
            }

            // create root panel
            Grid rootGrid = new Grid();
            // Two auto-sized columns: the thumbnail stack and its count go in column 0, and the
            // tooltip goes in column 1 to the right of the stack.
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });


            Grid imageGrid = new Grid();
            imageGrid.SetValue(Grid.ColumnProperty, 0);
            imageGrid.HorizontalAlignment = HorizontalAlignment.Left;
            imageGrid.VerticalAlignment = VerticalAlignment.Top;

            //tooltip grid initialization
            tooltipGrid = new Grid();
            tooltipGrid.SetValue(Grid.ColumnProperty, 1);
            // Hidden rather than collapsed, so the grid keeps its layout space; the drop-target
            // handler makes it visible when a target accepts the drop.
            tooltipGrid.Visibility = Visibility.Hidden;
            tooltipGrid.HorizontalAlignment = HorizontalAlignment.Left;
            tooltipGrid.VerticalAlignment = VerticalAlignment.Top;

            rootGrid.Children.Add(imageGrid);
            rootGrid.Children.Add(tooltipGrid);

            rootGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
            rootGrid.VerticalAlignment = VerticalAlignment.Stretch;


            // create margin grid
            Grid marginGrid = new Grid();
            marginGrid.Width = 100;
            marginGrid.Height = 100;
            marginGrid.Children.Add(rootGrid);

            // move it around by a render transform

            TranslateTransform transform3 = new TranslateTransform
            {
                X = -35,
                Y = -45
            };

            TransformGroup transformMatrixGroup = new TransformGroup();
            transformMatrixGroup.Children.Add(transform3);

            // A render transform moves the drawn result 35 left and 45 up without changing the
            // space that layout reserves for the 100 by 100 box.
            marginGrid.RenderTransform = transformMatrixGroup;

            // Content is assigned before the helpers run, so they add children to grids that are
            // already in the tree.
            this.Content = marginGrid;

            // create control
            CreateThumbnailStack(imageGrid);
            CreateItemsCountControl(imageGrid);
            // Needs tooltipGrid, assigned above, because the method starts by clearing that grid's
            // children.
            CreateTooltipCustomControl();

        }

        /// <summary>
        /// Draws the stack on one canvas in back-to-front order. Later children paint over earlier
        /// ones, so the optional rear frames go first, then the front frame, then the film box
        /// holding the first item's thumbnail.
        /// </summary>
        private void CreateThumbnailStack(Grid imageGrid)
        {
            // create canvas
            Canvas imageCanvas = new Canvas();
            imageCanvas.Width = 51.096;
            imageCanvas.Height = 48.007;

            // create rectangle behind right top
            if (this.visibleItemsCount > 1)
            {
                var rearRearShape = new System.Windows.Shapes.Path
                {
                    Width = 42,
                    Height = 42,
                    Stretch = Stretch.Fill,
                    Fill = DragDropFonts.GetColorBrush("#9AFFFFFF"),
                    Data = Geometry.Parse("M 6,2.99628L 48,2.99634L 48,44.9963L 47,44.9963L 47,3.99634L 6,3.99628L 6,2.99628 Z ")
                };
                Canvas.SetLeft(rearRearShape, 6.0);
                Canvas.SetTop(rearRearShape, 2.99628);
                imageCanvas.Children.Add(rearRearShape);

                var rearRearStrokeShape = new System.Windows.Shapes.Path()
                {
                    Width = 43.9978,
                    Height = 44.0008,
                    Stretch = Stretch.Fill,
                    StrokeLineJoin = PenLineJoin.Round,
                    Stroke = DragDropFonts.GetColorBrush("#9A8B8B8B"),
                    Data = Geometry.Parse("F1 M 5.59823,4.00671L 5.59823,3.5C 5.59823,2.94769 6.04594,2.5 6.59823,2.5L 47.596,2.50037C 48.1483,2.50037 48.596,2.948 48.596,3.50037L 48.5957,44.5007C 48.5957,45.0529 48.148,45.5007 47.5957,45.5007L 47.0978,45.5008")
                };
                Canvas.SetLeft(rearRearStrokeShape, 5.09823);
                Canvas.SetTop(rearRearStrokeShape, 2.0);
                imageCanvas.Children.Add(rearRearStrokeShape);
            }

            // create rectangle right top
            if (this.visibleItemsCount > 2)
            {
                var rearShape = new System.Windows.Shapes.Path
                {
                    Width = 42,
                    Height = 42,
                    Stretch = Stretch.Fill,
                    Fill = DragDropFonts.GetColorBrush("#9AFFFFFF"),
                    Data = Geometry.Parse("M 8,0.996277L 50,0.996338L 50,42.9963L 49,42.9963L 49,1.99634L 8,1.99628L 8,0.996277 Z ")
                };
                Canvas.SetLeft(rearShape, 8.0);
                Canvas.SetTop(rearShape, 0.996277);
                imageCanvas.Children.Add(rearShape);

                var rearStrokeShape = new System.Windows.Shapes.Path()
                {
                    Width = 43.9978,
                    Height = 44.0008,
                    Stretch = Stretch.Fill,
                    StrokeLineJoin = PenLineJoin.Round,
                    Stroke = DragDropFonts.GetColorBrush("#9A8B8B8B"),
                    Data = Geometry.Parse("F1 M 7.59823,2.00671L 7.59823,1.5C 7.59823,0.947693 8.04594,0.5 8.59823,0.5L 49.596,0.500366C 50.1483,0.500366 50.596,0.947998 50.596,1.50037L 50.5957,42.5007C 50.5957,43.0529 50.148,43.5007 49.5957,43.5007L 49.0978,43.5008")
                };
                Canvas.SetLeft(rearStrokeShape, 7.09823);
                Canvas.SetTop(rearStrokeShape, 0.0);
                imageCanvas.Children.Add(rearStrokeShape);
            }

            // create rectangle front
            var frontShape = new System.Windows.Shapes.Path()
            {
                Width = 43.998,
                Height = 44.0007,
                Stretch = Stretch.Fill,
                StrokeLineJoin = PenLineJoin.Round,
                Stroke = DragDropFonts.GetColorBrush("#9A8B8B8B"),
                Fill = DragDropFonts.GetColorBrush("#9AFFFFFF"),
                Data = Geometry.Parse("F1 M 4.59823,4.5L 45.596,4.50037C 46.1483,4.50037 46.596,4.948 46.596,5.50037L 46.5957,46.5007C 46.5957,47.0529 46.148,47.5007 45.5957,47.5007L 4.59806,47.5003C 4.04578,47.5003 3.59806,47.0526 3.59806,46.5003L 3.59823,5.5C 3.59823,4.94769 4.04594,4.5 4.59823,4.5 Z")
            };

            Canvas.SetLeft(frontShape, 3.09806);
            Canvas.SetTop(frontShape, 4.0);
            imageCanvas.Children.Add(frontShape);
            // create viewbox with gray film
            Viewbox filmViewBox = new Viewbox();
            filmViewBox.Width = 50.0;
            filmViewBox.Height = 38.0001;
            Canvas.SetLeft(filmViewBox, 0.0);
            Canvas.SetTop(filmViewBox, 6.99628);
            imageCanvas.Children.Add(filmViewBox);

            // create filmCanvas
            Canvas filmCanvas = new Canvas();
            filmCanvas.Width = 50.0;
            filmCanvas.Height = 38.0001;
            filmViewBox.Child = filmCanvas;

            var filmShape = new Rectangle
            {
                Width = 38,
                Height = 38,
                Stretch = Stretch.Fill,
                Fill = DragDropFonts.GetColorBrush("#9A8B8B8B"),
            };
            Canvas.SetLeft(filmShape, 6.0);
            Canvas.SetTop(filmShape, 0.0);
            filmCanvas.Children.Add(filmShape);

            // create thumbnail canvas
            Canvas thumbnailCanvas = new Canvas
            {
                Clip = Geometry.Parse("F1 M 6,0L 44,0L 44,38L 6,38L 6,0 Z ")
            };
            // The clip limits the thumbnail to the band from x 6 to x 44, the same area filmShape
            // covers at left 6 with width 38.
            filmCanvas.Children.Add(thumbnailCanvas);

            // create image
            Image image = new Image
            {
                Source = this.GetItemThumbnail(0),
                Stretch = Stretch.Fill,
                Opacity = 0.4,
                Width = 81,
                Height = 61
            };

            // Scales the 81 by 61 image to about 50 by 38 (81 × 0.617284 and 61 × 0.622951), the
            // size of the film canvas, before the clip trims its sides.
            var thumbnailTransform1 = new System.Windows.Media.Matrix(0.617284, 0, 0, 0.622951, 0, 0.0000903209);

            var thumbnailTransformGroup = new TransformGroup();
            thumbnailTransformGroup.Children.Add(new System.Windows.Media.MatrixTransform
            {
                Matrix = thumbnailTransform1
            });

            image.RenderTransform = thumbnailTransformGroup;

            thumbnailCanvas.Children.Add(image);

            imageGrid.Children.Add(imageCanvas);
        }

        /// <summary>
        /// Only the text changes; the canvas margin chosen from the digit count at creation stays
        /// as it was. Callers must run after CreateItemsCountControl, which the handler ensures by
        /// returning while tooltipGrid is null.
        /// </summary>
        private void UpdateItemsCountControl(int displayItemsCount)
        {
            var numOfElements = displayItemsCount.ToString(CultureInfo.CurrentCulture);

            this.textBlock1.Text = numOfElements;
            this.textBlock2.Text = numOfElements;
        }

        private void CreateItemsCountControl(Grid imageGrid)
        {
            // The starting total includes HiddenItemsCount, so 3 listed items with 2 hidden show
            // 5.
            int itemsCount = this.MediaItems.Count + this.HiddenItemsCount;
            var numOfElements = itemsCount.ToString(CultureInfo.CurrentCulture);

            // setting up itemsCount label with first style for not hover
            this.textBlock1 = new TextBlock
            {
                Foreground = DragDropFonts.GetColorBrush("#FF4A4A4A"),
                TextAlignment = TextAlignment.Left,
                FontFamily = DragDropFonts.GetFontFamily("Segoe UI"),
                FontWeight = FontWeights.Bold,
                FontSize = 10.5,
                Text = numOfElements
            };

            // Both labels use the same 1.33333 scale and differ only in the translation part of
            // their matrices.
            var numTransform1 = new System.Windows.Media.Matrix(1.33333, 0, 0, 1.33333, -0.120003, -4.11002);

            var transform1 = new TransformGroup();
            transform1.Children.Add(new System.Windows.Media.MatrixTransform
            {
                Matrix = numTransform1
            });

            // Both labels get the same text and both stay in the canvas. textBlock1, added first,
            // is painted under textBlock2, which has its own foreground, width limit with
            // ellipsis, and offset.
            this.textBlock1.RenderTransform = transform1;


            // setting up itemCount label with second style for hover
            this.textBlock2 = new TextBlock
            {
                Foreground = DragDropFonts.GetColorBrush("#FFFFFFFF"),
                TextAlignment = TextAlignment.Left,
                FontFamily = DragDropFonts.GetFontFamily("Segoe UI"),
                FontWeight = FontWeights.Bold,
                FontSize = 10.5,
                MaxWidth = 45,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Text = numOfElements,
            };

            var numTransform2 = new System.Windows.Media.Matrix(1.33333, 0, 0, 1.33333, -1.12, -5.11002);

            var transform2 = new TransformGroup();
            transform2.Children.Add(new System.Windows.Media.MatrixTransform
            {
                Matrix = numTransform2
            });

            this.textBlock2.RenderTransform = transform2;

            // create margin canvas
            Canvas marginCanvas = new Canvas();
            // setting itemsCount label position         

            if (itemsCount < 10)
            {
                marginCanvas.Margin = new Thickness(20, 20, 0, 0);
            }
            else if (itemsCount < 100)
            {
                marginCanvas.Margin = new Thickness(17, 20, 0, 0);
            }
            else
            {
                marginCanvas.Margin = new Thickness(14, 20, 0, 0);
            }
            
            this.textBlock1.HorizontalAlignment = HorizontalAlignment.Left;
            this.textBlock1.VerticalAlignment = VerticalAlignment.Top;
            this.textBlock2.HorizontalAlignment = HorizontalAlignment.Left;
            this.textBlock2.VerticalAlignment = VerticalAlignment.Top;
            marginCanvas.Children.Add(this.textBlock1);
            marginCanvas.Children.Add(this.textBlock2);

            marginCanvas.HorizontalAlignment = HorizontalAlignment.Left;
            marginCanvas.VerticalAlignment = VerticalAlignment.Top;

            //adding itemsCount control to grid
            imageGrid.Children.Add(marginCanvas);
        }

        /// <summary>
        /// Rebuilds the tooltip content from scratch; the clear at the start keeps repeated calls
        /// from the drop-target handler from stacking copies. It reads isLibrarySidebar and
        /// CustomToolTip at call time.
        /// </summary>
        private void CreateTooltipCustomControl()
        {
            tooltipGrid.Children.Clear();

            //creating a rectangle with sidebartitle text on it
            Canvas sidebarTitleCanvas = new Canvas
            {
                Margin = new Thickness(5, 15, 0, 0),
            };

            // add container to root grid
            this.tooltipGrid.Children.Add(sidebarTitleCanvas);

            // create path
            System.Windows.Shapes.Path path1 = new System.Windows.Shapes.Path
            {
                Stretch = Stretch.Fill,
                StrokeLineJoin = PenLineJoin.Round,
                Stroke = DragDropFonts.GetColorBrush("#FF8B8B8B"),
                Data = Geometry.Parse("F1 M 9.22316,2.49957L 599.275,2.49921C 603.823,2.49921 607,3.51056 607,4.99957L 607,22.9996C 607,24.4886 603.823,25.4996 599.275,25.4996L 9.22316,25.4999C 4.67476,25.4999 1.50023,24.4889 1.50023,22.9999L 1.50023,4.99982C 1.50023,3.5108 4.67476,2.49957 9.22316,2.49957 Z ")
            };

            // The path uses Stretch.Fill, so the width and height bindings set below size it to
            // the label rather than to the geometry's own extent.
            Canvas.SetLeft(path1, 0.840118);
            Canvas.SetTop(path1, 0.519165);

            GradientStop gradientStop1 = new GradientStop
            {
                Offset = 0.0,
                Color = (Color)ColorConverter.ConvertFromString("#CCDDDDDD")
            };

            GradientStop gradientStop2 = new GradientStop
            {
                Offset = 1.0,
                Color = (Color)ColorConverter.ConvertFromString("#E5FFFFFF")
            };

            LinearGradientBrush brush = new LinearGradientBrush
            {
                StartPoint = new Point(0.11441, 0.975068),
                EndPoint = new Point(0.11441, 0.00791575),
            };

            brush.GradientStops.Add(gradientStop1);
            brush.GradientStops.Add(gradientStop2);

            path1.Fill = brush;
            path1.Effect = new System.Windows.Media.Effects.DropShadowEffect
            {
                BlurRadius = 4,
                ShadowDepth = 1.51182,
                Opacity = 0.300003,
                Color = (Color)ColorConverter.ConvertFromString("#FF000000"),
                Direction = 315.0
            };

            // add path to canvas
            sidebarTitleCanvas.Children.Add(path1);

            // Bound-title layout unless the target is a library sidebar and CustomToolTip has
            // text; for example, a library target with an empty CustomToolTip still gets the bound
            // title and the icon.
            if (!this.isLibrarySidebar || String.IsNullOrEmpty(this.CustomToolTip))
            {
                // create label with dynamic text
                var label = new TextBlock
                {

                    Foreground = DragDropFonts.GetColorBrush("#FF4A4A4A"),
                    TextAlignment = TextAlignment.Left,
                    FontFamily = DragDropFonts.GetFontFamily("Segoe UI"),
                    FontWeight = FontWeights.Bold,
                    FontSize = 12,
                    MaxWidth = 520,
                    TextWrapping = TextWrapping.Wrap,
                    Padding = new Thickness(25, 5, 5, 5),
                };

                // Bound to this control's SidebarTitle, so the handler's writes to that property
                // update the visible text without a rebuild.
                label.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("SidebarTitle")
                {
                    Source = this,
                    Mode = System.Windows.Data.BindingMode.TwoWay
                });

                // The background follows the label's measured width and height, so it grows as
                // wrapped text adds lines.
                path1.SetBinding(Path.WidthProperty, new System.Windows.Data.Binding("ActualWidth")
                {
                    Source = label,
                    Converter = new Ellemex.Library.Converters.AddConverter(),
                    ConverterParameter = 0,
                    Mode = System.Windows.Data.BindingMode.OneWay
                });

                path1.SetBinding(Path.HeightProperty, new System.Windows.Data.Binding("ActualHeight")
                {
                    Source = label,
                    Mode = System.Windows.Data.BindingMode.OneWay
                });

                sidebarTitleCanvas.Children.Add(label);

                // create right icon
                var iconimage = new Image
                {
                    Width = 16,
                    Height = 16,
                    Source = Ellemex.MediaLibrary.ImageProvider.CreateImageSource(new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_addTo_16.png"), false),
                    Stretch = Stretch.None,
                    Margin = new Thickness(5, 5, 5, 0)
                };

                // Added after the label, so it paints above it inside the 25-unit left padding the
                // label reserves (a margin of 5 plus a width of 16 ends at 21).
                sidebarTitleCanvas.Children.Add(iconimage);
            }
            else
            {
                // Static text with even 5-unit padding and no icon, so nothing needs the wider
                // left padding used in the other branch.
                var label = new TextBlock
                {

                    Foreground = DragDropFonts.GetColorBrush("#FF4A4A4A"),
                    TextAlignment = TextAlignment.Left,
                    FontFamily = DragDropFonts.GetFontFamily("Segoe UI"),
                    FontWeight = FontWeights.Bold,
                    FontSize = 12,
                    MaxWidth = 520,
                    TextWrapping = TextWrapping.Wrap,
                    Padding = new Thickness(5, 5, 5, 5),
                };

                // Assigned once rather than bound, so a later change to CustomToolTip shows only
                // after the next rebuild.
                label.Text = this.CustomToolTip;

                path1.SetBinding(Path.WidthProperty, new System.Windows.Data.Binding("ActualWidth")
                {
                    Source = label,
                    Converter = new Ellemex.Library.Converters.AddConverter(),
                    ConverterParameter = 0,
                    Mode = System.Windows.Data.BindingMode.OneWay
                });

                path1.SetBinding(Path.HeightProperty, new System.Windows.Data.Binding("ActualHeight")
                {
                    Source = label,
                    Mode = System.Windows.Data.BindingMode.OneWay
                });

                sidebarTitleCanvas.Children.Add(label);
            }
        }
    }
}
