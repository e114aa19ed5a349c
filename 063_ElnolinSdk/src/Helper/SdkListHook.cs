/*
 * Registers with ListViewDisplayHelper.Instance a window of library items around what a list box
 * currently shows. Rows arriving through the static ListViewItemPanel.LoadingCompleted event are
 * tracked while they lie inside the box and forgotten on Unloaded, and their data contexts stand
 * for the visible items. Every change goes through BeginInvalid, which queues at most one
 * dispatcher pass at a time. That pass locates the first visible item in ItemsSource and swaps the
 * cached window when a visible item is not cached. A DVD video or non-local item, or Dispose,
 * leads to Destroy, which unregisters the cache and unhooks the binding and the static event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.Controls;
using Ellemex.Library;
using Elnolin.Sdk.List;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Helper
{
    class SdkListHook : IDisposable
    {
        private ListBox listBox;
        /// <summary>
        /// Items last handed to AddItems; RemoveItems gets this list before it is replaced or
        /// cleared.
        /// </summary>
        IList<LibraryItemViewModel> cacheItems = new List<LibraryItemViewModel>();
        List<ListViewItemPanel> listBoxItems = new List<ListViewItemPanel>();
        PropertyBinding<IEnumerable> itemsSources;
        /// <summary>
        /// Prevents a second pass from being queued while one is pending.
        /// </summary>
        bool isInvalid;
        /// <summary>
        /// Latched by Destroy; the row handlers return early once it is set.
        /// </summary>
        bool notCareThisListBox;

        public SdkListHook(ListBox panel)
        {
            if (panel == null)
            {
                throw new ArgumentNullException("panel");
            }
            this.listBox = panel;
            // Static event: the hook stays reachable through it until Destroy unsubscribes.
            ListViewItemPanel.LoadingCompleted += ListViewItemPanel_LoadingCompleted;

            this.itemsSources = new PropertyBinding<IEnumerable>(this.listBox, ListBox.ItemsSourceProperty);
            this.itemsSources.ValueChanged += itemsSources_ValueChanged;

            this.BeginInvalid();
        }

        void ListViewItemPanel_LoadingCompleted(object sender, EventArgs e)
        {
            if (this.notCareThisListBox)
                return;
            var listItem = sender as ListViewItemPanel;
            // The static event fires for panels of every list, so only rows inside this box are
            // kept.
            if (this.listBox.IsAncestorOf(listItem))
            {
                this.listBoxItems.Add(listItem);

                listItem.DataContextChanged += ListBoxItem_DataContextChanged;
                listItem.Unloaded += ListBoxItem_Unloaded;

                this.BeginInvalid();
            }
        }

        void ListBoxItem_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.notCareThisListBox)
                return;
            this.BeginInvalid();
        }

        void ListBoxItem_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.notCareThisListBox)
                return;
            var listBoxItem = sender as ListViewItemPanel;
            // An unloaded row stops triggering passes and no longer counts as visible.
            listBoxItem.DataContextChanged -= ListBoxItem_DataContextChanged;

            this.listBoxItems.Remove(listBoxItem);

            this.BeginInvalid();
        }

        void itemsSources_ValueChanged(object sender, Ellemex.Library.PropertyChangedEventArgs<IEnumerable> e)
        {
            if (this.cacheItems.Any())
            {
                // A new source invalidates the cached items at once; the next pass rebuilds from
                // the new source.
                ListViewDisplayHelper.Instance.RemoveItems(this.cacheItems);
                this.cacheItems.Clear();
            }
            this.BeginInvalid();
        }

        private void BeginInvalid()
        {
            if (isInvalid)
                return;
            isInvalid = true;
            // With no current application or dispatcher, nothing is queued.
            Application.Current?.Dispatcher?.BeginInvoke(new Action(() =>
            {
                this.isInvalid = false;

                var items = this.listBoxItems
                    .Select(listBoxItem => listBoxItem.DataContext)
                    .OfType<LibraryItemViewModel>();

                var availableItem = items.FirstOrDefault();
                if (availableItem == null)
                {
                    return;
                }
                // One remote or DVD video first item detaches the hook permanently.
                if (availableItem.MediaKind == MediaKind.DVD_Video || !availableItem.IsLocalFile)
                {
                    this.Destroy();
                    return;
                }

                // Needed because Destroy sets the binding to null while a pass may still be
                // queued.
                if (this.itemsSources == null || this.itemsSources.Value == null)
                {
                    return;
                }

                var fullItems = this.itemsSources.Value.OfType<LibraryItemViewModel>();
                // The window is centred on where the first visible item sits in the full source;
                // no match leaves the cache untouched.
                int startIndex = fullItems.IndexOf(availableItem);
                if (startIndex >= 0)
                {
                    // Rebuild only when nothing is cached or a visible item is missing from the
                    // cache.
                    if (!this.cacheItems.Any() || !items.All(item => this.cacheItems.Any(cachedItem => cachedItem == item)))
                    {
                        if (this.cacheItems.Any())
                        {
                            ListViewDisplayHelper.Instance.RemoveItems(this.cacheItems);
                        }
                        // With start 0, 20 rows and 60 items: skip 0, last index min(120, 59) =
                        // 59, so all 60 items are taken.
                        this.cacheItems = fullItems.Take(startIndex, this.listBoxItems.Count(), 100).ToList();
                        if (this.cacheItems.Any())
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
        ~SdkListHook()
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
            if (isDisposing)
            {
                this.Destroy();
            }
        }

        /// <summary>
        /// Idempotent through notCareThisListBox: unregisters cached items, disposes the binding,
        /// leaves the static event and drops the box reference.
        /// </summary>
        void Destroy()
        {
            if (this.notCareThisListBox)
                return;
            this.notCareThisListBox = true;

            if (this.cacheItems.Any())
            {
                ListViewDisplayHelper.Instance.RemoveItems(this.cacheItems);
                this.cacheItems.Clear();
            }

            if (this.itemsSources != null)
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
