/*
 * Resolves a track's pixel height from its TrackHeight setting, a custom height and the track's
 * view model type. Custom uses the bound double directly, and every other setting is looked up
 * through TimeLineConstant.GetTrackHeightByType. All three casts happen before the assignment, so
 * a failure in any of them keeps the default of 20.
 */
using System;
using System.Windows.Data;
using SelleVan.Editing;
using MotionTracker.EditingUI;
using SelleVan.Common;
using System.Globalization;

namespace MotionTracker.Converters
{
    /// <summary>
    /// convert track type to height
    /// </summary>
    [ValueConversion(typeof(TrackHeight), typeof(double))]
    public class TrackHeightConverter : IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            double height = 20;
            try
            {
                TrackHeight type = (TrackHeight)values[0];

                double trackHeight = (double)values[1];

                TrackViewModelType trackType = (TrackViewModelType)values[2];

                height = TrackHeight.Custom == type ? trackHeight : TimeLineConstant.GetTrackHeightByType(type, trackType);
            }
            catch { }

            // A height of exactly zero, for example a Custom height of 0, returns
            // Binding.DoNothing, so the target keeps its previous height instead of collapsing.
            if (height == 0)
            {
                return Binding.DoNothing;
            }

            return height;
        }

        public object[] ConvertBack(object value, System.Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("TrackHeightConverter only support OneWay Binding");
        }
    }
}
