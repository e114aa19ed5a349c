using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using Ellemex.Framework.Toolkit;

namespace Ellemex.Framework.UXLibrary.Controls
{
	/// <summary>
	/// UX Progress bar
	/// </summary>
	public partial class UXProgressBar : ProgressBar
	{
		/// <summary>
		/// A property descriptor is used to observe changes of the inherited IsIndeterminate. It is
		/// subscribed on Loaded and removed on Unloaded, because the descriptor would otherwise
		/// keep this instance alive.
		/// </summary>
		private static readonly DependencyPropertyDescriptor IsIndeterminatePropertyDescriptor =
			DependencyPropertyDescriptor.FromProperty(ProgressBar.IsIndeterminateProperty, typeof(UXProgressBar));

		/// <summary>
		/// This private property runs from 0 to 100 under the indeterminate animation. Every change
		/// repaints the lit window of thumbs.
		/// </summary>
		private static readonly DependencyProperty IndeterminateValProperty = DependencyProperty.Register(
			"IndeterminateVal",
			typeof(double),
			typeof(UXProgressBar),
			new FrameworkPropertyMetadata(IndeterminateValChanged));

		private int NumberOfThumbs;
		private bool IsTrackInitialized; /* true if PART_Track is already initialized with thumbs */
		private double containerHeightCache = double.NaN;

		/// <summary>
		/// Creates instance of the <see cref="UXProgressBar"/>
		/// </summary>
		public UXProgressBar()
		{
			Speed = 1;
			Loaded += OnLoaded;
			Unloaded += OnUnloaded;
			ValueChanged += OnValueChanged;
			IsVisibleChanged += OnIsVisibleChanged;
			SizeChanged += OnSizeChanged;
			InitializeComponent();
		}

		/// <summary>
		/// Movement speed for indeterminate progress bar
		/// </summary>
		public double Speed { get; set; }

		/// <summary>
		/// Calculate how much value represents one thumb
		/// </summary>
		private double ValuePerThumb
		{
			// Example: with Maximum 100 and 20 thumbs each thumb covers 5. While NumberOfThumbs is
			// 0 this divides by zero.
			get { return (Maximum - Minimum) / NumberOfThumbs; }
		}

		/// <summary>
		/// Calculate the "value" of the thumb number i
		/// </summary>
		private double ThumbValue(int i)
		{
			// Each thumb is measured at its centre, e.g. thumb 3 with 5 per thumb gives 17.5. A
			// thumb lights once the value reaches half of its share.
			return Minimum + ValuePerThumb * (i + 0.5);
		}

		/// <summary>
		/// The number of animated thumbs for indeterminate case
		/// </summary>
		private int NumberOfAnimatedThumbsForIndeterminate
		{
			get
			{
				// Example: 10 thumbs gives 3 animated, while 1 or 2 thumbs would give 0 and are
				// raised to 1.
				int nAnimatedThumbs = NumberOfThumbs / 3;
				if (nAnimatedThumbs == 0)
					nAnimatedThumbs = 1; // on small widths, we need at least one thumb animated
				return nAnimatedThumbs;
			}
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			if (IsIndeterminatePropertyDescriptor != null)
				IsIndeterminatePropertyDescriptor.AddValueChanged(this, OnIsIndeterminateChanged);

			if (IsTrackInitialized == false)
				ArrangeThumbs();

			if (IsIndeterminate)
				StartIndeterminateAnimation();
			else
				AdjustThumbIllumination();
		}

		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			if (IsIndeterminatePropertyDescriptor != null)
				IsIndeterminatePropertyDescriptor.RemoveValueChanged(this, OnIsIndeterminateChanged);
			StopIndeterminateAnimation();
		}

		private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			bool oldValue = (bool)e.OldValue;
			bool newValue = (bool)e.NewValue;

			if (oldValue == newValue)
				return;

			if (newValue == false)
				return; // progress bar is invisible now, no need to waste time.

			// The thumbs are built here if Loaded ran while hidden, because sizes measured while
			// invisible are wrong.
			if (IsTrackInitialized == false)
				ArrangeThumbs();

			// Initializing changed on visibility case
			// We have to initialize here again, as non-visible container will produce wrong calculations on Loaded event.
			if (IsIndeterminate)
				StartIndeterminateAnimation();
			else
				AdjustThumbIllumination();
		}

		private void OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (IsIndeterminate == false)
				AdjustThumbIllumination();
		}

		private void OnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			// After a resize the animation is restarted so its duration matches the new width.
			ArrangeThumbs();

			if (IsIndeterminate)
			{
				StopIndeterminateAnimation();
				StartIndeterminateAnimation();
			}
			else
			{
				AdjustThumbIllumination();
			}
		}

		private void OnIsIndeterminateChanged(object sender, EventArgs e)
		{
			if (IsIndeterminate)
				StartIndeterminateAnimation();
			else
				StopIndeterminateAnimation();
			AdjustThumbIllumination();
		}

		/// <summary>
		/// Compute which thumbs are to be illuminated for the specified value
		/// </summary>
		private List<bool> CalculateIlluminationNormalMode(double value)
		{
			var illumination = new List<bool>(NumberOfThumbs);
			for (int i = 0; i < NumberOfThumbs; i++)
				illumination.Add(ShallThumbBeIlluminatedInNormalMode(i, value));
			return illumination;
		}

		private List<bool> CalculateIlluminationIndeterminateMode(double value)
		{
			// The 0..100 animation value is rescaled into Minimum..Maximum.
			value = (value / 100.0) * (Maximum - Minimum) + Minimum;

			// Example: range 0 to 100, 20 thumbs and 6 animated. A value of 50 gives nMax 16 and
			// nMin 10, lighting thumbs 11 to 16. A value of 95 gives nMax 25, wrapped to 5, and
			// nMin 19, lighting thumbs 0 to 5.
			int nMax = (int)((value - Minimum) / ValuePerThumb) + NumberOfAnimatedThumbsForIndeterminate;
			int nMin = nMax - NumberOfAnimatedThumbsForIndeterminate;
			if (nMin < 0)
				nMin += NumberOfThumbs;
			if (nMax >= NumberOfThumbs)
				nMax -= NumberOfThumbs;

			var illumination = new List<bool>(NumberOfThumbs);
			for (int i = 0; i < NumberOfThumbs; i++)
				illumination.Add(ShallThumbBeIlluminatedInIndeterminateMode(i, nMin, nMax));

			return illumination;
		}

		/// <summary>
		/// Compute which thumbs are to be highlighted, and change the illumination state accordingly (if it has to be changed)
		/// </summary>
		private void AdjustThumbIllumination()
		{
			// compute new illumination state
			List<bool> illumination = IsIndeterminate
			                          	? CalculateIlluminationIndeterminateMode(IndeterminateVal)
																: CalculateIlluminationNormalMode(Value);

			// adjust illumination of thumbs
			for (int i = 0; i < NumberOfThumbs; i++)
			{
				ProgressBarIndicator currentThumb = GetThumb(i);
				// Tag holds the last applied state as a bool. It starts as false when the thumb is
				// created, and it lets unchanged thumbs skip the visual update.
				bool prevState = (bool)currentThumb.Tag;

				if (prevState == illumination[i])
					continue; //because the current thumb already has the correct state

				// adjust illumination
				SetThumbIlluminate(i, illumination[i]);
				currentThumb.Tag = illumination[i];
			}
		}

		private static bool ShallThumbBeIlluminatedInIndeterminateMode(int i, int nMin, int nMax)
		{
			// When nMin is not below nMax the lit window wraps past the last thumb back to the
			// start.
			return nMin < nMax ? (i > nMin && i <= nMax) : (i > nMin || i <= nMax);
		}

		private bool ShallThumbBeIlluminatedInNormalMode(int i, double value)
		{
			return ThumbValue(i) <= value;
		}

		private void SetThumbIlluminate(int thumbNumber, bool state)
		{
			ProgressBarIndicator b = GetThumb(thumbNumber);
			b.IsInflated = state;
		}

		private void StartIndeterminateAnimation()
		{
			if (double.IsNaN(ActualWidth))
				return;

			// The sweep time grows with width. Example: 315 pixels at Speed 1 gives 4 seconds per
			// pass.
			double duration = ActualWidth / (78.75 * Speed);
			var animation = new DoubleAnimation(100, TimeSpan.FromSeconds(duration)) { RepeatBehavior = RepeatBehavior.Forever };
			BeginAnimation(IndeterminateValProperty, animation);
		}

		private void StopIndeterminateAnimation()
		{
			// Passing null removes the animation, so the property falls back to its base value.
			BeginAnimation(IndeterminateValProperty, null);
		}

		private double IndeterminateVal
		{
			get { return (double)GetValue(IndeterminateValProperty); }
			set { SetValue(IndeterminateValProperty, value); }
		}

		private static void IndeterminateValChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var self = (UXProgressBar)d;
			self.AdjustThumbIllumination();
		}

		/// <summary>
		/// Get illuminator object with specified name
		/// </summary>
		private ProgressBarIndicator GetThumb(int thumbNumber)
		{
			// This name format must match the one used when ArrangeThumbs creates the thumbs.
			string thumbName = "Thumb" + thumbNumber.ToString(CultureInfo.InvariantCulture) + "";

			var Track = GetTemplateChild("PART_Track") as Panel;
			if (Track == null)
				return null;

			return Track.Children.OfType<ProgressBarIndicator>().FirstOrDefault(b => b.Name.Equals(thumbName));
		}

		/// <summary>
		/// Add thumbs (if necessary) so the indicator strip is filled up.
		/// If not, delete some thumbs. This is called initially, after a resize.
		/// </summary>
		private void ArrangeThumbs()
		{
			var Track = GetTemplateChild("PART_Track") as Panel;
			var TrackContainer = GetTemplateChild("PART_TrackContainer") as Panel;
			if (Track == null || TrackContainer == null)
				return;

			double trackWidth = TrackContainer.ActualWidth;
			double trackHeight = TrackContainer.ActualHeight;

			if (Double.IsNaN(trackWidth) || Double.IsNaN(trackHeight))
				return;

			// Example: track height 24 gives margin 4, thumb 15 by 16 and 24 per slot, so a 240
			// pixel track holds 10 thumbs. At height 18 the margin is 3, giving 11 by 12 thumbs
			// and 18 per slot.
			double verticalMargin = 4; // vertical margin of the thumb
			if (trackHeight < 20)
				verticalMargin = 3;

			double h = trackHeight - (2 * verticalMargin + 1);
			double w = h + 1; // one pixel wider thumb

			// Tracks too short for a thumb leave the count and children untouched.
			if (h <= 0 || w <= 0)
				return;

			double space = w + 2 * verticalMargin;

			int nOldThumbs = NumberOfThumbs;
			NumberOfThumbs = (int)(trackWidth / space);

			// Only a height change resizes existing thumbs. A width-only change just adds or
			// removes thumbs at the end.
			bool arrange = !(Math.Abs(containerHeightCache - trackHeight) < Double.Epsilon);
			containerHeightCache = trackHeight;

			if (nOldThumbs < NumberOfThumbs)
			{
				for (int i = nOldThumbs; i < NumberOfThumbs; i++)
				{
					var newIndicator = new ProgressBarIndicator
					{
						Name = "Thumb" + i.ToString(CultureInfo.InvariantCulture) + "",
						Visibility = Visibility.Visible,
						Width = w,
						Height = h,
						Margin = new Thickness(verticalMargin, 0, verticalMargin, 0),
						VerticalAlignment = VerticalAlignment.Center,
						Tag = false
					};
					Track.Children.Add(newIndicator);
				}
			}
			else if (nOldThumbs > NumberOfThumbs)
				Track.Children.RemoveRange(NumberOfThumbs, nOldThumbs - NumberOfThumbs);

			if (arrange)
			{
				for (int i = 0; i < NumberOfThumbs; i++)
				{
					var thumb = (ProgressBarIndicator)Track.Children[i];
					thumb.Width = w;
					thumb.Height = h;
					thumb.Margin = new Thickness(verticalMargin, 0, verticalMargin, 0);
				}
			}

			// The layout is forced so newly added thumbs exist and are measured before their
			// illumination is set.
			UpdateLayout();
			IsTrackInitialized = true;
			Logger.DebugFormat("Number of thumbs in UXProgressBar: {0}", NumberOfThumbs);
		}
	}
}
