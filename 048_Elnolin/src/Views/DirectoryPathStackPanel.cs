/*
 * Panel that decides how many path buttons fit in its width. Each arrange pass records the final
 * size, copies every child's desired width into its SelectablePathButton and queues a layout
 * calculation on the dispatcher. The calculation takes items from the end of the list while they
 * fit, publishes them in list order through PathItemHelper and tells the browsing view model
 * whether any were left out. A generation counter lets a newer calculation or unloading abandon an
 * older one.
 */
namespace Elnolin.Views
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;

    using Elnolin.ViewModels;

    public class DirectoryPathStackPanel : Panel
    {
        #region fields

        private List<SelectablePathButton> itemList;

        #endregion

        private Size sizeOfPanel;

        /// <summary>
        /// Each queued calculation and each Unloaded increments this; a calculation holding a lower
        /// number stops.
        /// </summary>
        private long runningReference;

        #region Constructor
        public DirectoryPathStackPanel()
        {
            this.Unloaded += this.self_Unloaded;
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            Interlocked.Increment(ref this.runningReference);
        }

        #endregion

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (var it in this.InternalChildren)
            {
                ((UIElement)it).Measure(availableSize);
            }

            // Claims the whole available size, whatever the children asked for.
            return availableSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            this.sizeOfPanel = finalSize;

            this.itemList =
                this.InternalChildren.OfType<FrameworkElement>()
                    .Select(
                        item =>
                            {
                                // Finalize Widths
                                var sel = item.DataContext as SelectablePathButton;
                                // Each child's DataContext must be a SelectablePathButton; its
                                // measured width becomes the ItemWidth that CalcLayout sums.
                                sel.ItemWidth = item.DesiredSize.Width;
                                return sel;
                            }).ToList();

            this.OnItemsChanged();
            return finalSize;
        }

        private bool isInvalid = false;

        private void OnItemsChanged()
        {
            // While one calculation is queued, further arrange passes only refresh sizeOfPanel and
            // itemList, which the queued run then reads.
            if (!this.isInvalid)
            {
                this.isInvalid = true;
                this.Dispatcher.BeginInvoke(
                    new System.Action(() =>
                        {
                            this.isInvalid = false;
                            var currentReference = Interlocked.Increment(ref this.runningReference);
                            this.CalcLayout(currentReference);
                        }));
            }
        }

        private void CalcLayout(long currentReference)
        {
            if (currentReference < this.runningReference)
            {
                return;
            }
            var size = this.sizeOfPanel;

            var pos = this.itemList.Count() - 1; // first directory is last in list
            var sumWidth = 0.0;
            var hiddenPathSegements = false;
            var items = new List<SelectablePathButton>();
            // Example: width 200 and widths from the end of 80, 70 and 60 take 80 and 70 (sum
            // 150); 60 would reach 210, so the loop stops with hiddenPathSegements true. If the
            // sum reaches exactly the width, the loop ends with the flag still false.
            while (sumWidth < size.Width)
            {
                if (currentReference < this.runningReference || pos < 0)
                {
                    // terminate the enumeration
                    break;
                }
                var item = this.itemList[pos];
                if (sumWidth + item.ItemWidth <= size.Width)
                {
                    sumWidth += item.ItemWidth;
                    pos--;
                    items.Add(item);
                }
                else
                {
                    // not enough room don't show further items!
                    hiddenPathSegements = true;
                    break;
                }
            }

            var currentViewModel = this.DataContext as BackItUpBrowsingViewModel;
            if (currentViewModel != null)
            {
                currentViewModel.HasHiddenPath = hiddenPathSegements;
            }

            // When nothing fits, PathItems keeps its previous value and only HasHiddenPath
            // changes.
            if (items.Any())
            {
                this.Dispatcher.BeginInvoke(
                    new System.Action(() =>
                        {
                            // restore ordering
                            items.Reverse();
                            items.ForEach(it => { it.IsFirst = false; });
                            // After the reversal the first element is the first path segment, and
                            // it alone gets IsFirst.
                            items.First().IsFirst = true;

                            PathItemHelper.Instance.PathItems = items;
                        }));
            }
        }
    }
}
