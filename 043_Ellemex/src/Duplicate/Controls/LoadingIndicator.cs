/*
 * Loading indicator control whose bindable IsVisible flag becomes bubbling StartAnimation and
 * StopAnimation routed events, so listeners can start or stop the animation whenever the flag
 * changes. It also exposes a ShowInstantly flag and a Text caption that defaults to the localized
 * loading string.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ellemex.Duplicate.Resources;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// LoadingIndicator.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingIndicator : UserControl
    {
        #region Routed Event

        /// <summary>
        /// Raised by IsVisible_Changed whenever IsVisible becomes true, and bubbles from the
        /// indicator up through its ancestors.
        /// </summary>
        public static readonly RoutedEvent StartAnimationEvent = EventManager.RegisterRoutedEvent(
       "StartAnimation", RoutingStrategy.Bubble, typeof(EventHandler<RoutedEventArgs>), typeof(LoadingIndicator));

        /// <summary>
        /// Raised when IsVisible becomes false, and bubbles the same way as StartAnimationEvent.
        /// </summary>
        public static readonly RoutedEvent StopAnimationEvent = EventManager.RegisterRoutedEvent(
       "StopAnimation", RoutingStrategy.Bubble, typeof(EventHandler<RoutedEventArgs>), typeof(LoadingIndicator));

        #endregion

        #region VisibleProperty

        /// <summary>
        /// Private registration on this control with a default of false; its change callback is
        /// what raises the animation events.
        /// </summary>
        private static readonly DependencyProperty IsVisibleProperty = DependencyProperty.Register(
           "IsVisible", typeof(bool), typeof(LoadingIndicator), new UIPropertyMetadata(false, IsVisible_Changed));

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        /// <summary>
        /// Compares the new value against false rather than casting it, so only false raises
        /// StopAnimation and any other new value raises StartAnimation. Setting the same value
        /// again does not run this callback, so each event fires once per real change.
        /// </summary>
        private static void IsVisible_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            LoadingIndicator sdr = (LoadingIndicator)sender;

            if (false.Equals(e.NewValue))
            {
                RoutedEventArgs args = new RoutedEventArgs { RoutedEvent = LoadingIndicator.StopAnimationEvent };
                sdr.RaiseEvent(args);
            }
            else
            {
                RoutedEventArgs args = new RoutedEventArgs { RoutedEvent = LoadingIndicator.StartAnimationEvent };

                sdr.RaiseEvent(args);
            }
        }

        #endregion

        #region ShowInstantlyProperty

        public static readonly DependencyProperty ShowInstantlyProperty = DependencyProperty.Register(
            "ShowInstantly", typeof(bool), typeof(LoadingIndicator), new UIPropertyMetadata(false));

        public bool ShowInstantly
        {
            get { return (bool)GetValue(ShowInstantlyProperty); }
            set { SetValue(ShowInstantlyProperty, value); }
        }

        #endregion

        #region TextProperty

        /// <summary>
        /// The caption defaults to the localized IDS_LOADING string, which is read once when the
        /// static registration runs.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(LoadingIndicator), new UIPropertyMetadata(Strings.IDS_LOADING));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        #endregion

        public LoadingIndicator()
        {
            InitializeComponent();
        }
    }
}
