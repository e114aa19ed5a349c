/*
 * Keeps a playback slider and a player controller's position in step in both directions, and in
 * trim mode holds the playhead between a lower and an upper slider. Loaded takes the DataContext
 * as a MasterPlaybackVM, subscribes to the controller's PropertyChanged and attaches the slider
 * handlers, and Unloaded undoes all of it. Slider changes reach the controller through
 * UpdatePlayerPosition, and controller Position changes reach the slider through
 * SetSliderPosition. Both set _skipNotification while they write, so the change that comes back
 * from the other side is ignored rather than looping.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.Recode.Converters;
using Ellemex.Recode.ViewModels;

namespace Ellemex.Recode.Controls
{
    /// <summary>Interaction logic for RangeSlider.xaml</summary>
    public partial class RangeSlider : UserControl , INotifyPropertyChanged
    { 
        #region Members

        /// <summary>
        /// Taken from DataContext in Loaded and cleared in Unloaded, so every handler checks it for
        /// null first.
        /// </summary>
        private MasterPlaybackVM _playbackVM;
		/// <summary>
		/// True only while this control is writing the slider value or the controller position;
		/// both change handlers return early while it is set.
		/// </summary>
		private bool _skipNotification;
		/// <summary>
		/// Set by mouse down on either trim slider and cleared by mouse up.
		/// </summary>
		protected bool IsTrimming { get; private set; }
        /// <summary>
        /// One shared converter turns controller TimeSpan positions into slider doubles and back.
        /// </summary>
        private static TimeSpanToSecondsConverter _timeSpanToSecondsConverter = new TimeSpanToSecondsConverter();
        /// <summary>
        /// The change callback re-clamps the playhead whenever trim mode is switched on.
        /// </summary>
        public static readonly DependencyProperty IsTrimModeProperty =
            DependencyProperty.Register("IsTrimMode", typeof(bool), typeof(RangeSlider), new UIPropertyMetadata(OnTrimModeChanged));


        #endregion

        #region Ctor

        public RangeSlider()
        {

            this.InitializeComponent();

            // Event wiring waits for Loaded because that handler reads the DataContext.
            this.Loaded += new RoutedEventHandler(RangeSlider_Loaded);
			this.Unloaded += new RoutedEventHandler(RangeSlider_Unloaded);

            // Re-raises the view model's ChapterMarkers notification whenever the marker area is
            // resized.
            this.ItemChapterMarkers.SizeChanged += ItemChapterMarkers_SizeChanged;
		}

        private void ItemChapterMarkers_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_playbackVM != null)
            {
                this._playbackVM.ReportPropertyChanged("ChapterMarkers");
            }
        }
        #endregion

        #region Methods

        private void RangeSlider_Unloaded(object sender, RoutedEventArgs e)
        {
            this.PlaybackSlider.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(this.PlaybackSlider_ValueChanged);
            this.LowerSlider.PreviewMouseDown -= new MouseButtonEventHandler(OnSliderPreviewMouseDown);
            this.LowerSlider.PreviewMouseUp -= new MouseButtonEventHandler(OnSliderPreviewMouseUp);
            this.LowerSlider.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(this.LowerSlider_ValueChanged);
            this.UpperSlider.PreviewMouseDown -= new MouseButtonEventHandler(OnSliderPreviewMouseDown);
            this.UpperSlider.PreviewMouseUp -= new MouseButtonEventHandler(OnSliderPreviewMouseUp);
            this.UpperSlider.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(this.UpperSlider_ValueChanged);

            // The controller is checked as well because Loaded only subscribes when a controller
            // exists.
            if (this._playbackVM != null && this._playbackVM.Controller != null)
                this._playbackVM.Controller.PropertyChanged -= Controller_PropertyChanged;
            // Clearing the field lets a later Loaded subscribe again, since Loaded returns early
            // while it is set.
            _playbackVM = null;
        }


        private void RangeSlider_Loaded( object sender, RoutedEventArgs e)
		{
			// Stops a second Loaded without an Unloaded in between from attaching every handler
			// twice.
			if (_playbackVM != null)
				return;

			// If the DataContext is not a MasterPlaybackVM the field stays null; the slider
			// handlers are still attached, but every controller call is skipped.
			_playbackVM = this.DataContext as MasterPlaybackVM;
            if (_playbackVM != null && _playbackVM.Controller != null)
            {
                _playbackVM.Controller.PropertyChanged += Controller_PropertyChanged;
            }

		    this.LowerSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(this.LowerSlider_ValueChanged);
			this.LowerSlider.PreviewMouseDown += new MouseButtonEventHandler(OnSliderPreviewMouseDown);
			this.LowerSlider.PreviewMouseUp += new MouseButtonEventHandler(OnSliderPreviewMouseUp);
			this.UpperSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(this.UpperSlider_ValueChanged);
			this.UpperSlider.PreviewMouseDown += new MouseButtonEventHandler(OnSliderPreviewMouseDown);
			this.UpperSlider.PreviewMouseUp += new MouseButtonEventHandler(OnSliderPreviewMouseUp);
			this.PlaybackSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(this.PlaybackSlider_ValueChanged);
		}

        /// <summary>
        /// A playing controller is paused before a trim handle is dragged, so playback does not
        /// move the playhead during the drag.
        /// </summary>
        private void OnSliderPreviewMouseDown(object sender,MouseButtonEventArgs e)
		{
			if (_playbackVM != null && _playbackVM.Controller != null && _playbackVM.Controller.IsPlaying)
				_playbackVM.Controller.Pause();

			IsTrimming = true;
		}

        private void OnSliderPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            IsTrimming = false;
        }

        /// <summary>
        /// With trim bounds 10 and 40, a value of 55 snaps the slider to 40, pauses playback and
        /// seeks to 40. A value of 5 snaps to 10 without pausing. A value of 25 only seeks.
        /// OnTrimModeChanged calls this with null arguments, which works because only the slider
        /// values are read.
        /// </summary>
        private void PlaybackSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (_skipNotification)
				return;

		
			var newValue = this.PlaybackSlider.Value;

            if (IsTrimMode)
			{
				if (newValue > UpperSlider.Value)
					UpdatePlayerPosition(this.UpperSlider.Value,true,true);
				else if (newValue < LowerSlider.Value)
					UpdatePlayerPosition(this.LowerSlider.Value, false, true);
				else
					UpdatePlayerPosition(newValue, false, false);
			}
			else
			{
				UpdatePlayerPosition(newValue, false,false);
			}
		}

		/// <summary>
		/// Moves the slider without re-entering PlaybackSlider_ValueChanged.
		/// </summary>
		private void SetSliderPosition(double value)
		{
			_skipNotification = true;
			this.PlaybackSlider.Value = value;
			_skipNotification = false;
		}

		/// <summary>
		/// Handles the controller-to-slider direction: in trim mode, playback that passes the upper
		/// bound is paused at that bound, and a position before the lower bound jumps forward to
		/// it.
		/// </summary>
		private void Controller_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Position")
			{ 

				// The flag is set when this Position change was caused by UpdatePlayerPosition
				// itself.
				if (_skipNotification || this._playbackVM == null)
					return;

                var position = (double)_timeSpanToSecondsConverter.Convert(this._playbackVM.Controller.Position, typeof(double), null, null);
                if (IsTrimMode)
				{
					if(position > UpperSlider.Value)
						UpdatePlayerPosition(this.UpperSlider.Value, true, true);
					else if(position < LowerSlider.Value)
						UpdatePlayerPosition(this.LowerSlider.Value, false, true);
					else
						SetSliderPosition(position);
				}
				else
				{
					SetSliderPosition(position);
				}
			}
		}
        #region Methods
        /// <summary>
        /// The value is a slider value. A true stop pauses a playing controller, and a true update
        /// also moves the playback slider. The flag stays set for the whole method, so neither the
        /// slider change nor the controller's Position notification comes back here.
        /// </summary>
        private void UpdatePlayerPosition(double value,bool stop,bool update)
		{
			_skipNotification = true;
			if (update)
			{
				this.PlaybackSlider.Value = value;
			}
			if (this._playbackVM != null && this._playbackVM.Controller != null)
			{
				if (stop && this._playbackVM.Controller.IsPlaying)
					_playbackVM.Controller.Pause();

                this._playbackVM.Controller.Position = (TimeSpan)_timeSpanToSecondsConverter.ConvertBack(value, typeof(TimeSpan), null, null);
			}
			_skipNotification = false;
		}

		
		/// <summary>
		/// Moves the playhead to the new upper bound in trim mode, unless the controller position
		/// is exactly zero.
		/// </summary>
		private void UpperSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (IsTrimMode && this._playbackVM != null && this._playbackVM.Controller.Position != TimeSpan.Zero)
			{
				UpdatePlayerPosition(this.UpperSlider.Value, false, true);
			}
		}

		/// <summary>
		/// Moves the playhead to the new lower bound in trim mode, with no position check.
		/// </summary>
		private void LowerSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (IsTrimMode)
			{
				UpdatePlayerPosition(this.LowerSlider.Value, false, true);
			}

		}

        public bool IsTrimMode
        {
            get { return (bool)GetValue(IsTrimModeProperty); }
            set { SetValue(IsTrimModeProperty, value); }
        }

        /// <summary>
        /// Only a change to true does anything. It first re-clamps the playhead, then reads the
        /// live guide's level one and level two selections. For the trim or crop view with a
        /// matching dragger option it calls SelectBack at level three with a fixed value; any other
        /// combination leaves the guide as it is.
        /// </summary>
        public static void OnTrimModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = d as RangeSlider;
            if (item != null && e.NewValue.Equals(true))
            {
                item.PlaybackSlider_ValueChanged(item, null);

                int levelOneOption = Helper.Locator.Instance.MasterVM.liveGuide.GetLevelValue(NeGuide.OperationLevel.OperationLevel1);
                int levelTwoOption = Helper.Locator.Instance.MasterVM.liveGuide.GetLevelValue(NeGuide.OperationLevel.OperationLevel2);
                Helper.Locator.Instance.MasterVM.liveGuide.GetLevelValue(NeGuide.OperationLevel.OperationLevel3);
                if (levelOneOption == (int)Ellemex.Recode.ViewModels.VideoEditingView.VideoEditingViewIndex.trim)
                {
                    if (levelTwoOption == (int)Ellemex.Recode.ViewModels.TrimView.TrimViewIndex.twoDraggers)
                    {
                        Helper.Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.OperationLevel3, 13);
                    } 
                    else if (levelTwoOption == (int)Ellemex.Recode.ViewModels.TrimView.TrimViewIndex.oneDragger)
                    {
                        Helper.Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.OperationLevel3, 15);
                    }
                }
                else if (levelOneOption == (int)Ellemex.Recode.ViewModels.VideoEditingView.VideoEditingViewIndex.crop)
                {
                    if (levelTwoOption == (int)Ellemex.Recode.ViewModels.CropPanView.CropPanViewIndex.fourDraggers)
                    {
                        Helper.Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.OperationLevel3, 12);
                    }
                    else if (levelTwoOption == (int)Ellemex.Recode.ViewModels.CropPanView.CropPanViewIndex.oneDragger)
                    {
                        Helper.Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.OperationLevel3, 15);
                    }
                }
            }
        }


        #endregion



        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name, and does nothing when there are no
        /// subscribers.
        /// </summary>
        public void ReportPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion
    }
}
