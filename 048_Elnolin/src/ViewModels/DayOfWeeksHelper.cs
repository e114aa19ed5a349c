/*
 * Makes bold the TextBlock that stands for the current day of the week, among TextBlocks that
 * register themselves by getting a non-null CurrentDay attached value. Registered blocks go into
 * one static list shared by every use of the helper, and SetDayOfWeek restyles all of them. A
 * block is bold when its 1-based place in the list equals the stored day, or equals the day plus
 * seven.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;

namespace Elnolin.ViewModels
{
	public static class DayOfWeeksHelper
	{
		static int currentDayOfWeek;
		static int dayOfWeekCount;
		static List<TextBlock> textBlocks = new List<TextBlock>();

		public static void SetDayOfWeek(int day)
		{
			dayOfWeekCount = 0;
			currentDayOfWeek = day;
			if (textBlocks.Any())
			{
				foreach (TextBlock tb in textBlocks)
				{
					dayOfWeekCount++;
					// The second test lets a day of 0 match the seventh block, because 7 - 7 = 0.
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

		public static readonly DependencyProperty CurrentDayProperty = DependencyProperty.RegisterAttached("CurrentDay", typeof(object), typeof(DayOfWeeksHelper), new FrameworkPropertyMetadata(CurrentDay_Changed));

		public static object GetCurrentDay(DependencyObject obj)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");
			return obj.GetValue(CurrentDayProperty);
		}

		public static void SetCurrentDay(DependencyObject obj, object value)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");
			obj.SetValue(CurrentDayProperty, value);
		}

		static void CurrentDay_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue == null)
			{
				return;
			}
			// The list is emptied when it already holds seven blocks, so it never holds more than
			// seven.
			if (textBlocks.Count >= 7)
			{
				textBlocks.Clear();
			}
			var textBlock = sender as TextBlock;
			if (textBlock != null)
			{
				textBlocks.Add(textBlock);
				// Unlike SetDayOfWeek, this count is not reset here, so it carries on from earlier
				// calls.
				dayOfWeekCount++;
				if (currentDayOfWeek.Equals(dayOfWeekCount) || currentDayOfWeek.Equals(dayOfWeekCount - 7))
				{
					textBlock.FontWeight = FontWeights.Bold;
				}
			}
		}
	}
}
