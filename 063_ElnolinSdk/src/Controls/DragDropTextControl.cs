/*
 * Builds a text-style drag visual: the first dragged item's name and the total count, drawn over a
 * stack of one to three bordered boxes. CreateContainer keeps only IDragSourceTag entries from
 * ItemsSource and stops with no content if none remain. Otherwise it caps the layer count at
 * MaxVisibleChildren and hands a root grid to CreateItemsCountControl, which picks the layering
 * from that count.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Elnolin.Sdk.Interfaces;


namespace Elnolin.Sdk.Controls
{
    public class DragDropTextControl : DragDropControlBase
    {
        private int visibleItemsCount;
        /// <summary>
        /// Filtered copy of ItemsSource, rebuilt by each CreateContainer call; its first entry
        /// supplies the preview name.
        /// </summary>
        private List<IDragSourceTag> itemInfos;

        public DragDropTextControl()
        {
            // With this cap visibleItemsCount is 1 or 2, so the three-box branch runs only if
            // MaxVisibleChildren is raised to 3 or more.
            MaxVisibleChildren = 2;
            StackOffset = new Size(2, 2);
        }

        /// <summary>
        /// Subclass hook; entries that are not IDragSourceTag are dropped, and a source holding
        /// none leaves the control without content.
        /// </summary>
        protected virtual IEnumerable<IDragSourceTag> GetItemInfos(IEnumerable<object> items)
        {
            return items.OfType<IDragSourceTag>();
        }

        protected override void CreateContainer()
        {
            // get media items
            this.itemInfos = new List<IDragSourceTag>(GetItemInfos(this.ItemsSource ?? Enumerable.Empty<object>()));

            if (this.itemInfos.Count <= 0)
            {
                return;
            }

            this.visibleItemsCount = this.itemInfos.Count;
            if (this.visibleItemsCount > this.MaxVisibleChildren)
            {
                this.visibleItemsCount = this.MaxVisibleChildren;
            }

            // create root panel
            Grid rootGrid = new Grid();

            // create margin grid
            Grid marginGrid = new Grid();
            marginGrid.Width = 135;
            marginGrid.Height = 35;
            // Negative left and top margins shift the 135 by 35 box 85 left and 20 up from where
            // layout would place it.
            marginGrid.Margin = new Thickness(-85, -20, 0, 0);
            marginGrid.Children.Add(rootGrid);

            this.Content = marginGrid;

            // create control
            CreateItemsCountControl(rootGrid);

        }

        /// <summary>
        /// Draws the boxes in marginGrid and the name and count in the two-column marginGrid2. Both
        /// sit in the same rootGrid cell, so the text, added later, paints over the boxes.
        /// </summary>
        private void CreateItemsCountControl(Grid rootGrid)
        {
            //creating background rectangle items
            Border border1 = new Border
            {
                CornerRadius = new CornerRadius(2),
                BorderThickness = new Thickness(1),
                BorderBrush = DragDropFonts.GetColorBrush("#9A8B8B8B"),
                Background = DragDropFonts.GetColorBrush("#CCFFFFFF"),
                Margin = new Thickness(0, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Top,
                Height = 25,
            };

            Border border2 = new Border
            {
                CornerRadius = new CornerRadius(2),
                BorderThickness = new Thickness(1),
                BorderBrush = DragDropFonts.GetColorBrush("#9A8B8B8B"),
                Background = DragDropFonts.GetColorBrush("#CCFFFFFF"),
                Margin = new Thickness(2, 2, -2, -2),
                VerticalAlignment = VerticalAlignment.Top,
                Height = 25,
            };

            Border border3 = new Border
            {
                CornerRadius = new CornerRadius(2),
                BorderThickness = new Thickness(1),
                BorderBrush = DragDropFonts.GetColorBrush("#9A8B8B8B"),
                Background = DragDropFonts.GetColorBrush("#CCFFFFFF"),
                Margin = new Thickness(4, 4, -4, -4),
                VerticalAlignment = VerticalAlignment.Top,
                Height = 25
            };

            //text item preview
            var textItem = new TextBlock
            {
                Foreground = DragDropFonts.GetColorBrush("#FF4A4A4A"),
                TextAlignment = TextAlignment.Left,
                FontFamily = DragDropFonts.GetFontFamily("Segoe UI"),
                FontSize = 12,
                Text = itemInfos[0].ItemName,
                VerticalAlignment = VerticalAlignment.Top,
                Width = 100
            };


            //adding items count drag control
            var itemsCount = this.itemInfos.Count + this.HiddenItemsCount;
            // The count includes HiddenItemsCount, so 2 listed tags with 5 hidden show 7.
            var numOfElements = itemsCount.ToString(CultureInfo.CurrentCulture);

            var numElements = new TextBlock
            {
                Foreground = DragDropFonts.GetColorBrush("#FF4A4A4A"),
                TextAlignment = TextAlignment.Left,
                FontFamily = DragDropFonts.GetFontFamily("Segoe UI"),
                FontWeight = FontWeights.Bold,
                FontSize = 14,
                Text = numOfElements,
                Width = 30,
                Margin = new Thickness(5, 0, 5, 0),
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Right
            };

            //creating a rectangle with dragItem(s) and number of items

            Grid marginGrid = new Grid();
            Grid marginGrid2 = new Grid();
            marginGrid2.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            marginGrid2.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });

            textItem.SetValue(Grid.ColumnProperty, 0);
            numElements.SetValue(Grid.ColumnProperty, 1);

            // One layer draws one filled box. Two layers turn border1 into a transparent outline
            // with only top and left edges, behind a filled border2 offset by 2. Three turn
            // border1 and border2 into such outlines behind border3 offset by 4. The text margins
            // grow with each added layer. For a count of 4 or more no branch runs, and both grids
            // stay empty.
            if (visibleItemsCount < 2)
            {
                marginGrid.Children.Add(border1);

                textItem.Margin = new Thickness(8, 4, 0, 0);
                marginGrid2.Children.Add(textItem);

                numElements.Margin = new Thickness(5, 3, 5, 0);
                marginGrid2.Children.Add(numElements);
            }
            else if (visibleItemsCount < 3)
            {
                border1.BorderThickness = new Thickness(1, 1, 0, 0);
                border1.Background = DragDropFonts.GetColorBrush("#00FFFFFF");

                marginGrid.Children.Add(border1);
                marginGrid.Children.Add(border2);

                textItem.Margin = new Thickness(10, 5, 0, 0);
                marginGrid2.Children.Add(textItem);

                numElements.Margin = new Thickness(5, 4, 5, 0);
                marginGrid2.Children.Add(numElements);
            }

            else if (visibleItemsCount < 4)
            {
                border1.BorderThickness = new Thickness(1, 1, 0, 0);
                border2.BorderThickness = new Thickness(1, 1, 0, 0);

                border1.Background = DragDropFonts.GetColorBrush("#00FFFFFF");
                border2.Background = DragDropFonts.GetColorBrush("#00FFFFFF");

                marginGrid.Children.Add(border1);
                marginGrid.Children.Add(border2);
                marginGrid.Children.Add(border3);

                textItem.Margin = new Thickness(12, 7, 0, 0);
                marginGrid2.Children.Add(textItem);

                numElements.Margin = new Thickness(5, 6, 5, 0);
                marginGrid2.Children.Add(numElements);
            }

            rootGrid.Children.Add(marginGrid);
            rootGrid.Children.Add(marginGrid2);
        }
    }
}
