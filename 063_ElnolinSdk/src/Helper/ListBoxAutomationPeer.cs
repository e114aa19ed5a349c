/*
 * Supplies UI Automation peers. The general peer reports whatever control type it was built with.
 * A subclass for GroupingListBox also acts as its own scroll provider: vertical scroll requests go
 * to the owner's AutomatedScroll, positions and view sizes always read as zero, and percent-based
 * scrolling is refused.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using Elnolin.Sdk.GroupingList;
using System.Windows.Controls;

namespace Elnolin.Sdk.Helper
{
	public class CustomAutomationPeer : FrameworkElementAutomationPeer
	{
		private AutomationControlType automationType;

		public CustomAutomationPeer(FrameworkElement owner, AutomationControlType automationType)
			: base(owner)
		{
			this.automationType = automationType;
		}

		/// <summary>
		/// For an owner given as an object; it must be a FrameworkElement.
		/// </summary>
		public CustomAutomationPeer(object owner, AutomationControlType automationType)
			: this((FrameworkElement)owner, automationType)
		{
		}

		/// <summary>
		/// Overriding this core method makes the peer report the stored type instead of the owner's
		/// default type.
		/// </summary>
		protected override AutomationControlType GetAutomationControlTypeCore()
		{
			return this.automationType;
		}
	}

	public class GroupingListBoxAutomationPeer : CustomAutomationPeer, IScrollProvider
	{
		public GroupingListBoxAutomationPeer(FrameworkElement owner, AutomationControlType automationType)
			: base(owner, automationType)
		{
		}

		public override object GetPattern(PatternInterface patternInterface)
		{
			// Returning this peer for the Scroll pattern lets automation clients call the
			// IScrollProvider members below; any other pattern falls back to the base peer.
			if (patternInterface == PatternInterface.Scroll)
			{
				return this;
			}

			return base.GetPattern(patternInterface);
		}

		public double HorizontalScrollPercent
		{
			get { return 0; }
		}

		public double HorizontalViewSize
		{
			get { return 0; }
		}

		public bool HorizontallyScrollable
		{
			get { return false; }
		}

		public void Scroll(ScrollAmount horizontalAmount, ScrollAmount verticalAmount)
		{
			// Horizontal amounts are ignored, and nothing happens when the owner is not a
			// GroupingListBox.
			if (verticalAmount != ScrollAmount.NoAmount)
			{
				Elnolin.Sdk.GroupingList.GroupingListBox listbox = Owner as Elnolin.Sdk.GroupingList.GroupingListBox;
				if (listbox != null)
					listbox.AutomatedScroll(verticalAmount);
			}
		}

		public void SetScrollPercent(double horizontalPercent, double verticalPercent)
		{
			// Clients can only scroll by amount through Scroll; a percent request raises
			// NotSupportedException.
			throw new NotSupportedException();
		}

		public double VerticalScrollPercent
		{
			get { return 0; }
		}

		public double VerticalViewSize
		{
			get { return 0; }
		}

		public bool VerticallyScrollable
		{
			get { return true; }
		}
	}
}
