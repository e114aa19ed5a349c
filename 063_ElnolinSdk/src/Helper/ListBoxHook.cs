/*
 * Keeps a window of library items around the visible rows of a ListBox registered with
 * ListViewDisplayHelper.Instance. Realized rows arrive through the static
 * ListViewItemPanel.LoadingCompleted event. They are kept while they belong to this box and
 * dropped on Unloaded, and their data contexts are taken as the visible items. Row changes,
 * data-context changes and a new ItemsSource all call BeginInvalid, which merges them into one
 * dispatcher pass. That pass finds the first visible item in ItemsSource and rebuilds the cached
 * window when needed; a non-local or DVD video item, or Dispose, ends in Destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.Controls;
using Ellemex.Library;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Helper
{
    class ListBoxHook : IDisposable
    {
        private ListBox listBox;
        IList<LibraryItemViewModel> cacheItems = new List<LibraryItemViewModel>();
        /// <summary>
        /// Realized rows inside this box, in load order; the first one whose data context is a
        /// LibraryItemViewModel anchors the window.
        /// </summary>
        List<ListViewItemPanel> listBoxItems = new List<ListViewItemPanel>();
        PropertyBinding<IEnumerable> itemsSources;
        bool isInvalid;
        bool notCareThisListBox;

        public ListBoxHook(ListBox panel)
        {
            if( panel == null )
            {
                throw new ArgumentNullException("panel");
            }
            this.listBox = panel;
            // The static event holds a delegate to this hook, keeping it reachable until Destroy
            // unsubscribes, so the finalizer cannot run before Dispose is called.
            ListViewItemPanel.LoadingCompleted += ListViewItemPanel_LoadingCompleted;

            this.itemsSources = new PropertyBinding<IEnumerable>(this.listBox, ListBox.ItemsSourceProperty);
            this.itemsSources.ValueChanged += itemsSources_ValueChanged;

            this.BeginInvalid();
        }

        void ListViewItemPanel_LoadingCompleted(object sender, EventArgs e)
        {
            if( this.notCareThisListBox )
                return;
            var listItem = sender as ListViewItemPanel;
            // The event is raised for panels of every list, so only rows inside this box are
            // tracked.
            if( this.listBox.IsAncestorOf(listItem) )
            {
                this.listBoxItems.Add(listItem);

                listItem.DataContextChanged += ListBoxItem_DataContextChanged;
                listItem.Unloaded += ListBoxItem_Unloaded;

                this.BeginInvalid();
            }
        }

        void ListBoxItem_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if( this.notCareThisListBox )
                return;
            this.BeginInvalid();
        }

        void ListBoxItem_Unloaded(object sender, RoutedEventArgs e)
        {
            if( this.notCareThisListBox )
                return;
            var listBoxItem = sender as ListViewItemPanel;
            listBoxItem.DataContextChanged -= ListBoxItem_DataContextChanged;

            // Dropping the row lowers the visible count that the next pass passes to Take.
            this.listBoxItems.Remove(listBoxItem);

            this.BeginInvalid();
        }

        void itemsSources_ValueChanged(object sender, Ellemex.Library.PropertyChangedEventArgs<IEnumerable> e)
        {
            // Items of the previous source are unregistered at once; the next pass builds a window
            // from the new source.
            if( this.cacheItems.Any() )
            {
                ListViewDisplayHelper.Instance.RemoveItems(this.cacheItems);
                this.cacheItems.Clear();
            }
            this.BeginInvalid();
        }

        private void BeginInvalid()
        {
            if( isInvalid )
                return;
            isInvalid = true;
            Application.Current?.Dispatcher?.BeginInvoke(new Action(() =>
            {
                this.isInvalid = false;

                // Lazy query over the current rows, evaluated again by both FirstOrDefault and
                // All.
                var items = this.listBoxItems
                    .Select(listBoxItem => listBoxItem.DataContext)
                    .OfType<LibraryItemViewModel>();

                var availableItem = items.FirstOrDefault();
                if( availableItem == null )
                {
                    return;
                }
                // The first visible item decides for the whole box: DVD video or a non-local item
                // detaches the hook for good.
                if( availableItem.MediaKind == MediaKind.DVD_Video || !availableItem.IsLocalFile )
                {
                    this.Destroy();
                    return;
                }

                if( this.itemsSources == null || this.itemsSources.Value == null )
                {
                    return;
                }

                var fullItems = this.itemsSources.Value.OfType<LibraryItemViewModel>();
                // Position of the first tracked item in the full source; when it is not found the
                // cache is left as it is.
                int startIndex = fullItems.IndexOf(availableItem);
                if( startIndex >= 0 )
                {
                    if( !this.cacheItems.Any() || !items.All(item => this.cacheItems.Any(cachedItem => cachedItem == item)) )
                    {
                        if( this.cacheItems.Any() )
                        {
                            ListViewDisplayHelper.Instance.RemoveItems(this.cacheItems);
                        }
                        // Reaches 100 items beyond each end: start 250, 12 rows and 1,000 items
                        // give Skip(150).Take(213), positions 150 to 362.
                        this.cacheItems = fullItems.Take(startIndex, this.listBoxItems.Count(), 100).ToList();
                        if( this.cacheItems.Any() )
                        {
                            ListViewDisplayHelper.Instance.AddItems(this.cacheItems);
                        }
                    }
                }

            }));
        }

        /// <summary>
        /// Only calls Dispose(false), which does nothing.
        /// </summary>
        ~ListBoxHook()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposing)
        {
            if( isDisposing )
            {
                this.Destroy();
            }
        }

        /// <summary>
        /// Runs once: unregisters cached items, disposes the ItemsSource binding and leaves the
        /// static event; the row handlers then return early through notCareThisListBox.
        /// </summary>
        void Destroy()
        {
            if( this.notCareThisListBox )
                return;
            this.notCareThisListBox = true;

            if( this.cacheItems.Any() )
            {
                ListViewDisplayHelper.Instance.RemoveItems(this.cacheItems);
                this.cacheItems.Clear();
            }

            if( this.itemsSources != null )
            {
                this.itemsSources.ValueChanged -= itemsSources_ValueChanged;
                this.itemsSources.Dispose();
                this.itemsSources = null;
            }

            ListViewItemPanel.LoadingCompleted -= ListViewItemPanel_LoadingCompleted;

            this.listBox = null;
        }
    }
}
