/*
 * An Anchor subclass whose child window is a VideoPlaybackStateWindow built from the DataContext
 * as a GenericPlaybackController, with anchor point and opacity changes passed on to it.
 */
using System.Windows;

namespace Ellemex.Recode.Controls
{
	public class VideoPlaybackStateControl : Anchor   
	{

		protected VideoPlaybackStateWindow Child
		{
			get { return (VideoPlaybackStateWindow)base.Child; }
		}

		protected override Window CreateChild()
		{
			return new VideoPlaybackStateWindow(this.DataContext as Helper.GenericPlaybackController);
		}

		/// <summary>
		/// Before the window exists, changes go only to the base; after that, anchor point and
		/// opacity are copied to the window first.
		/// </summary>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			var sandbox = Child;
			if (sandbox == null)
			{
				base.OnPropertyChanged(e);
				return;
			}

			if (e.Property == CurrentAnchorPointProperty)
				sandbox.AnchorPoint = CurrentAnchorPoint;
			else if (e.Property == OpacityProperty)
				sandbox.Opacity = (double)e.NewValue;

			base.OnPropertyChanged(e);
		}
	}
}
