/*
 * Bolds the TextBlock for the current weekday among TextBlocks registered through the CurrentDay
 * attached property. The stored blocks, the chosen day and a running position counter are static,
 * so every user of the class in the process shares them. Each registration bumps the counter and
 * bolds the block whose position matches the day. SetDayOfWeek resets the counter and re-applies
 * bold or normal weight to every stored block.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Ellemex.Duplicate.Helper
{
    public static class DayOfWeeksHelper
    {
        private static List<TextBlock> textBlocks = new List<TextBlock>();
        private static int currentDayOfWeek;
        private static int dayOfWeekCount;

        public static readonly DependencyProperty CurrentDayProperty =
           DependencyProperty.RegisterAttached("CurrentDay", typeof(object), typeof(DayOfWeeksHelper), new FrameworkPropertyMetadata(CurrentDay_Changed));

        /// <summary>
        /// Sets the current day.
        /// </summary>
        /// <param name="day">The day.</param>
        public static void SetDayOfWeek(int day)
        {
            dayOfWeekCount = 0;
            currentDayOfWeek = day;
            if (textBlocks.Any())
            {
                foreach (var tb in textBlocks)
                {
                    dayOfWeekCount++;
                    // Positions are 1-based, so for day 3 the third stored block is bold.
                    if (currentDayOfWeek.Equals(dayOfWeekCount) || currentDayOfWeek.Equals(dayOfWeekCount - 7))
                    {
                        tb.FontWeight = FontWeights.Bold;
                    }
                    else
                    {
                        tb.FontWeight = FontWeights.Normal;
                    }
                }
            }
        }

        public static object GetCurrentDay(DependencyObject obj)
        {
            if (obj == null) throw new System.ArgumentNullException("obj");
            return obj.GetValue(CurrentDayProperty);
        }

        public static void SetCurrentDay(DependencyObject obj, object value)
        {
            if (obj == null) throw new System.ArgumentNullException("obj");
            obj.SetValue(CurrentDayProperty, value);
        }

        private static void CurrentDay_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null) return;
            // Any non-null value registers the sender, and the value itself is not read. Once
            // seven blocks are stored, the list starts over. The counter is not reset here, so
            // later positions run from 8 to 14 and match through the day + 7 test.
            if (textBlocks.Count >= 7)
            {
                textBlocks.Clear();
            }
            var tb = sender as TextBlock;
            if (tb != null)
            {
                textBlocks.Add(tb);
                dayOfWeekCount++;
                // Registration only ever sets Bold, never Normal.
                if (currentDayOfWeek.Equals(dayOfWeekCount) || currentDayOfWeek.Equals(dayOfWeekCount - 7))
                {
                    tb.FontWeight = FontWeights.Bold;
                }
            }
        }
    }
}
