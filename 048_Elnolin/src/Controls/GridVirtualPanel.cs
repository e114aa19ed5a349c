/*
 * Shows the leading items of a bound collection in a Grid, one item per cell, with each cell built
 * from ItemTemplate. When ItemsSource is replaced, the old collection's handler is detached and
 * its items get RenderingStopped; the first cells' worth of new items get RenderingStarted before
 * the handler is attached. Each collection change sends stop and start notices to the affected
 * items, then FillItems rebuilds every child. The notification loops cast items to
 * IVirtualizingAware.
 */
using Ellemex.Library;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Elnolin.Controls
{
    public class GridVirtualPanel : Grid
    {
        #region Dependency Properties

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(GridVirtualPanel), new PropertyMetadata(null, new PropertyChangedCallback(ItemsSourceChanged)));


        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(GridVirtualPanel));

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }
        #endregion


        #region Event Handler
        private static void ItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GridVirtualPanel gvp = (GridVirtualPanel)d;
            // This is the number of cells: 3 rows by 4 columns gives 12, so at most 12 new items
            // are started.
            int itemCount = gvp.RowDefinitions.Count * gvp.ColumnDefinitions.Count;

            INotifyCollectionChanged existOldList = e.OldValue as INotifyCollectionChanged;
            if (existOldList != null)
            {
                // Detaching the handler means edits to the old collection no longer reach this
                // panel.
                existOldList.CollectionChanged -= new NotifyCollectionChangedEventHandler(gvp.ItemsSource_CollectionChanged);
                // Every item of the old collection is stopped, not just the ones that had a cell.
                foreach (object item in existOldList as ICollection)
                {
                    ((IVirtualizingAware)item).RenderingStopped(gvp);
                }
            }

            INotifyCollectionChanged existNewList = e.NewValue as INotifyCollectionChanged;
            if (existNewList != null)
            {
                int count = 0;
                foreach (object item in existNewList as ICollection)
                {
                    ((IVirtualizingAware)item).RenderingStarted(gvp);

                    count++;
                    // The check runs after the increment, so with 12 cells exactly the first 12
                    // items are started.
                    if (count >= itemCount) { break; }
                }
                // The handler is attached only after the start loop.
                existNewList.CollectionChanged += new NotifyCollectionChangedEventHandler(gvp.ItemsSource_CollectionChanged);
            }

            ((GridVirtualPanel)d).FillItems();
        }

        /// <summary>
        /// Stops removed items and starts added items that fit in the cells, then rebuilds the
        /// children.
        /// </summary>
        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    ((IVirtualizingAware)item).RenderingStopped(this);
                }
            }

            // On Reset, each shown child's DataContext is stopped, and then the first cells' worth
            // of current items are started.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (FrameworkElement child in this.Children.OfType<FrameworkElement>())
                {
                    ((IVirtualizingAware)child.DataContext).RenderingStopped(this);
                }
                foreach (object item in this.ItemsSource.OfType<object>().Take(RowDefinitions.Count * ColumnDefinitions.Count))
                {
                    ((IVirtualizingAware)item).RenderingStarted(this);
                }
            }

            if (e.NewItems != null)
            {
                // ItemsSource already contains the new items here, so count starts at the list
                // length without them.
                int itemCount = RowDefinitions.Count * ColumnDefinitions.Count;
                var listItems = this.ItemsSource.OfType<object>();
                // With 12 cells and 3 items added to a list that now holds 14, count starts at 11.
                // The first added item is started, which brings count to 12, and the other two are
                // skipped.
                int count = listItems.Count() - e.NewItems.Count;

                foreach (IVirtualizingAware item in e.NewItems)
                {

                    if (count >= itemCount) { break; }

                    item.RenderingStarted(this);
                    count++;
                }
            }

            this.FillItems();
        }
        #endregion

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        /// <summary>
        /// Children are cleared and rebuilt from scratch. When a source is set but there is no
        /// template, the children are left as they are.
        /// </summary>
        private void FillItems()
        {
            if (this.ItemsSource == null) { this.Children.Clear(); }
            if (this.ItemTemplate != null && this.ItemsSource != null)
            {

                this.Children.Clear();
                IEnumerator enu = this.ItemsSource.GetEnumerator();

                // The order is row-major because x is the inner loop. In a 2 by 3 grid, the fourth
                // item goes to row 1, column 0.
                for (int y = 0; y < RowDefinitions.Count; y++)
                {
                    for (int x = 0; x < ColumnDefinitions.Count; x++)
                    {
                        // When the items run out, the remaining cells stay empty.
                        if (enu.MoveNext() == false)
                        { return; }

                        // Each call creates a new element. If the template root is not a
                        // FrameworkElement, that item is used up but its cell stays empty.
                        var szje = ItemTemplate.LoadContent() as FrameworkElement;

                        if (szje != null)
                        {
                            szje.DataContext = enu.Current;

                            int col = x;
                            int row = y;

                            Grid.SetRow(szje, row);
                            Grid.SetColumn(szje, col);
                            this.Children.Add(szje);
                        }
                    }
                }
            }
        }
    }
}
