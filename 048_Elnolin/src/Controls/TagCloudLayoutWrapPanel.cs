/*
 * Works out how many tags fit in the panel when laid out in left-to-right rows, and publishes the
 * result to TagCloudHelper.Instance. ArrangeOverride records the panel size and each child's
 * TagItemViewModel with its desired size, then OnIsShowPartTagsChanged schedules one dispatcher
 * pass. In partial mode, that pass hands CalcLayout to a worker thread, which picks the most
 * frequent tags that still fit when shown in title order and posts them back to the UI thread. In
 * show-all mode, the pass publishes every tag. runningReference serves as a generation token, so
 * stale or unloaded calculations stop early.
 */
using Ellemex.Library.Extensions;
using Ellemex.BC.Resources;
using Elnolin.Helper;
using Elnolin.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Elnolin.Controls
{
	public class TagCloudLayoutWrapPanel : Panel
	{
		public static readonly DependencyProperty IsShowPartTagsProperty =
			DependencyProperty.Register(
				"IsShowPartTags",
				typeof(bool),
				typeof(TagCloudLayoutWrapPanel),
				new UIPropertyMetadata(true, new PropertyChangedCallback((sender, e) => ((TagCloudLayoutWrapPanel)sender).OnIsShowPartTagsChanged())));

		/// <summary>
		/// Filled by ArrangeOverride and read by CalcLayout on a worker thread.
		/// </summary>
		private List<TagItemViewModel> tagItemViewModelList;
		/// <summary>
		/// The list last published in show-all mode; setting it to null forces the next show-all
		/// pass to publish again.
		/// </summary>
		private List<TagItemViewModel> lastTagItemViewModelList;
		private Size sizeOfPanel;
		private const int chunk_size = 200;
		/// <summary>
		/// Each scheduled pass and each Unloaded increments this; a CalcLayout holding a smaller
		/// token abandons its work at the next check.
		/// </summary>
		private long runningReference;

		public TagCloudLayoutWrapPanel()
		{
			this.Unloaded += this.self_Unloaded;
		}

		/// <summary>
		/// Stop the background calculation job if the page is unloaded
		/// </summary>
		private void self_Unloaded(object sender, RoutedEventArgs e)
		{
			Interlocked.Increment(ref this.runningReference);
		}

		public bool IsShowPartTags
		{
			get { return (bool)GetValue(IsShowPartTagsProperty); }
			set { SetValue(IsShowPartTagsProperty, value); }
		}

		// Measure the child elements before arranging them.
		protected override Size MeasureOverride(Size availableSize)
		{
			// Measure each of the Children
			foreach (UIElement child in base.InternalChildren)
			{
				// Each child is measured against the full available size, and the panel claims all
				// of that size.
				child.Measure(availableSize);
			}

			return availableSize;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			this.sizeOfPanel = finalSize;

			// Cache tagItemViewModelList
			this.tagItemViewModelList = this.InternalChildren.OfType<FrameworkElement>()
				.Select((item) =>
				{
					// Every child's DataContext is expected to be a TagItemViewModel; the desired
					// size measured above is copied onto it for the background layout.
					var tagVM = item.DataContext as TagItemViewModel;
					tagVM.ItemWidth = item.DesiredSize.Width;
					tagVM.ItemHeight = item.DesiredSize.Height;
					return tagVM;
				})
				.ToList();

			this.OnIsShowPartTagsChanged();
			return finalSize;
		}

		private bool isInvalid = false;
		private void OnIsShowPartTagsChanged()
		{
			// Calls made before the dispatcher runs the queued action collapse into a single pass.
			if (this.isInvalid)
			{
				return;
			}

			this.isInvalid = true;

			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				// The flag is cleared before the work runs, so a change that arrives during this
				// pass schedules another one.
				this.isInvalid = false;

				long currentReference = Interlocked.Increment(ref this.runningReference);

				if (this.IsShowPartTags)
				{
					this.lastTagItemViewModelList = null;

					Ellemex.Library.Helper.CustomThreadPool.QueueUserWorkItem(
						(p) => CalcLayout((long)p),
						currentReference);
					return;
				}

				// Show-all mode publishes only when the list differs from the last published one,
				// comparing counts first and then items with EqualAll.
				if (this.lastTagItemViewModelList == null || 
					this.lastTagItemViewModelList.Count() != this.tagItemViewModelList.Count() ||
					!this.lastTagItemViewModelList.EqualAll(this.tagItemViewModelList))
				{
					this.lastTagItemViewModelList = this.tagItemViewModelList;

					// The height is set here only if no earlier pass has set it.
					if (TagCloudHelper.Instance.ItemHeight == 0)
					{
						TagCloudHelper.Instance.ItemHeight = this.tagItemViewModelList.IsNullOrEmpty() ?
							0 :
							(from item in this.tagItemViewModelList select item.ItemHeight).Max();
					}

					TagCloudHelper.Instance.PartialTagsCollection = this.lastTagItemViewModelList;

					// This is default tag ui. Therefore, we don't need to calculate its size. Leave it to show more tag.
					TagCloudHelper.Instance.IsTagsOversize = true;
				}
			}));
		}

		private void CalcLayout(long currentReference)
		{
			if (currentReference < this.runningReference)
			{
				return;
			}

			var size = this.sizeOfPanel;
			double itemHeight = this.tagItemViewModelList.IsNullOrEmpty() ?
				0 :
				(from item in this.tagItemViewModelList select item.ItemHeight).Max();

			// Most frequent tags come first, so the prefix that JustItemsPosition returns keeps
			// the most frequent tags that fit.
			var sourceItems = (from item in this.tagItemViewModelList orderby item.Occurrence descending select item).ToList();

			var items = this.JustItemsPosition(
				size,
				itemHeight,
				sourceItems)
				.ToList();

			int iIndex = -1;
			var cosTagItems = new List<TagItemViewModel>();

			// Kept tags are shown in title order, which may wrap differently from occurrence
			// order. The loop therefore drops the least frequent kept tag (the last of items) from
			// both lists until the title-ordered layout fits all of them; iIndex counts the drops.
			var unOrderItems = (from item in items orderby item.Title select item)
				.ToList();
			do
			{
				if (currentReference < this.runningReference)
				{
					return;
				}

				iIndex++;
				if (iIndex > 0 && items.Any())
				{
					unOrderItems.Remove(items.Last());
					items.RemoveAt(items.Count() - 1);
				}

				cosTagItems = this.JustItemsPosition(
					size,
					itemHeight,
					unOrderItems)
					.ToList();
			} while (cosTagItems.Count() < unOrderItems.Count());

			if (currentReference < this.runningReference)
			{
				return;
			}

			// When nothing had to be dropped, space may remain. Leftover tags are tried in
			// occurrence order, each inserted before the first title that compares greater
			// ignoring case, and the last layout that fit everything is kept; trying stops at the
			// first tag that does not fit.
			if (iIndex == 0 && cosTagItems.Count() < sourceItems.Count())
			{
				foreach (var item in sourceItems.Except(unOrderItems).ToList())
				{
					int index = unOrderItems.FindIndex(x => String.Compare(x.Title, item.Title, StringComparison.CurrentCultureIgnoreCase) > 0);
					if (index >= 0)
					{
						unOrderItems.Insert(index, item);
					}
					else
					{
						unOrderItems.Add(item);
					}
					var anotherCalcItems = this.JustItemsPosition(
						size,
						itemHeight,
						unOrderItems)
						.ToList();
					if (anotherCalcItems.Count() != unOrderItems.Count())
					{
						break;
					}
					else
					{
						cosTagItems = anotherCalcItems;
					}
				}
			}

			// Results go back through the dispatcher and are ignored if the mode has switched to
			// show-all in the meantime.
			this.Dispatcher.BeginInvoke(new Action(() =>
			   {

				   // Show part tags or all tags?
				   if (this.IsShowPartTags)
				   {
					   TagCloudHelper.Instance.ItemHeight = itemHeight;
					   TagCloudHelper.Instance.PartialTagsCollection = cosTagItems;

					   // True when at least one tag is left out.
					   TagCloudHelper.Instance.IsTagsOversize = !(cosTagItems.Count() == this.tagItemViewModelList.Count());
				   }
			   }));
		}

		/// <summary>
		/// Calculate the tags position to let the rerendering tags align the container position
		/// </summary>
		/// <param name="size">The size of the panel</param>
		/// <param name="itemHeight">The row height</param>
		/// <param name="source">ItemUI list</param>
		/// <returns></returns>
		private IEnumerable<TagItemViewModel> JustItemsPosition(Size size, double itemHeight, IList<TagItemViewModel> source)
		{
			// Lazily yields the longest prefix of source that fits; an item that overflows a row
			// is retried at the start of the next row. Example: width 100, height 50, itemHeight
			// 20 gives rows at 0 and 20, since a row at 40 would end at 60. Widths 60, 30 and 50
			// put 60 and 30 in the first row and 50 in the second. An item wider than the panel
			// fits no row, so it and every later item are left out.
			int index = 0;
			double currTop = 0;
			while (currTop + itemHeight <= size.Height)
			{
				double currLeft = 0;
				while (currLeft < size.Width)
				{
					if (index >= source.Count())
					{
						yield break;
					}

					var item = source[index];
					if (currLeft + item.ItemWidth > size.Width)
					{
						break;
					}

					yield return item;
					currLeft += item.ItemWidth;
					index++;
				}

				currTop += itemHeight;
			}
		}
	}
}
