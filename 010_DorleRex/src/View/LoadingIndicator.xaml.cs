using System;
using System.Windows;
using System.Windows.Controls;
using DorleRex.Resources;
using System.Windows.Media.Animation;
using DorleRex.Helper;

namespace DorleRex.View
{
	public partial class LoadingIndicator : UserControl
	{

		/// <summary>
		/// Routed events definition of a StartAnimation event.
		/// </summary>
		public static readonly RoutedEvent StartAnimationEvent = EventManager.RegisterRoutedEvent("StartAnimation",
			RoutingStrategy.Bubble,
			typeof(System.EventHandler<RoutedEventArgs>),
			typeof(LoadingIndicator));

		/// <summary>
		/// Routed events definition of a StopAnimation event.
		/// </summary>
		public static readonly RoutedEvent StopAnimationEvent = EventManager.RegisterRoutedEvent("StopAnimation",
			RoutingStrategy.Bubble,
			typeof(System.EventHandler<RoutedEventArgs>),
			typeof(LoadingIndicator));

		/// <summary>
		/// Dependency Property definition of IsVisible
		/// </summary>
		private static readonly DependencyProperty IsVisibleProperty =
			DependencyProperty.Register("IsVisible", typeof(bool), typeof(LoadingIndicator), new UIPropertyMetadata(false, new PropertyChangedCallback(IsVisible_Changed)));

		/// <summary>
		/// This hides the inherited UIElement.IsVisible; the new property is a separate dependency
		/// property, so setting it changes only the clock animation, not layout visibility.
		/// </summary>
		public bool IsVisible
		{
			get { return (bool)GetValue(IsVisibleProperty); }
			set { SetValue(IsVisibleProperty, value); }
		}

		/// <summary>
		/// Event handler indicating that the IsVisibleProperty has changed
		/// </summary>
		/// <param name="sender">The sender of the event</param>
		/// <param name="e">Event arguments</param>
		private static void IsVisible_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			LoadingIndicator control = (LoadingIndicator)sender;
			// Any new value other than false, including the default becoming true, raises
			// StartAnimation; false raises StopAnimation, which the XAML triggers map to beginning
			// or stopping ClockStoryboard.
			if (false.Equals(e.NewValue))
			{
				RoutedEventArgs args = new RoutedEventArgs();
				args.RoutedEvent = StopAnimationEvent;
				// Both events bubble from the control, so ancestors can also handle them.
				control.RaiseEvent(args);
			}
			else
			{
				RoutedEventArgs args = new RoutedEventArgs();
				args.RoutedEvent = StartAnimationEvent;
				control.RaiseEvent(args);
			}
		}

		/// <summary>
		/// Dependency Property definition of ShowInstantly
		/// </summary>
		public static readonly DependencyProperty ShowInstantlyProperty =
			DependencyProperty.Register("ShowInstantly", typeof(bool), typeof(LoadingIndicator), new UIPropertyMetadata(true));

		/// <summary>
		/// Defaults to true, but nothing in this class reads it.
		/// </summary>
		public bool ShowInstantly
		{
			get { return (bool)GetValue(ShowInstantlyProperty); }
			set { SetValue(ShowInstantlyProperty, value); }
		}

		/// <summary>
		/// Dependency Property definition of Text
		/// </summary>
		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register("Text", typeof(string), typeof(LoadingIndicator), new UIPropertyMetadata(Strings.IDS_LOADING));

		/// <summary>
		/// Defaults to the localized loading string and is shown by the TextBlock below the clock.
		/// </summary>
		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LoadingIndicator" /> class.
		/// </summary>
		public LoadingIndicator()
		{
			InitializeComponent();
		}
	}
}
