/*
 * Checks WPF value converters and validation rules by calling Convert and Validate directly with
 * InvariantCulture, without any binding. The visibility converters map a value and an optional
 * parameter string to a Visibility, DateTimeConverter picks a part of a date by parameter, and
 * each rule is tried on null or empty input before its own check.
 */
using System;
using System.Globalization;
using System.Windows;
using BackItUp.Infrastructure.Converters;
using BackItUp.Infrastructure.Validation;
using BIUCore.Models;
using Xunit;

namespace BackItUp.Infrastructure.Tests
{
    public class ConvertersAndRulesTests
    {
        private static readonly CultureInfo Culture = CultureInfo.InvariantCulture;

        [Fact]
        public void Visibility_converters_hide_what_their_rules_say()
        {
            var position = new IndexAndItemsCountToVisibilityConverter();
            // The values are an item's index and the item count: index 2 of 3 is the last item, so
            // "IsLastItem" collapses it, while index 0 of 3 is shown for IsLastItem and collapsed
            // for IsFirstItem.
            Assert.Equal(Visibility.Collapsed, position.Convert(new object[] { 2, 3 }, null, "IsLastItem", Culture));
            Assert.Equal(Visibility.Visible, position.Convert(new object[] { 0, 3 }, null, "IsLastItem", Culture));
            Assert.Equal(Visibility.Collapsed, position.Convert(new object[] { 0, 3 }, null, "IsFirstItem", Culture));

            var nullable = new NullableToVisibilityConverter();
            // Null collapses by default; the parameter "Hidden" gives Hidden instead.
            Assert.Equal(Visibility.Collapsed, nullable.Convert(null, null, null, Culture));
            Assert.Equal(Visibility.Hidden, nullable.Convert(null, null, "Hidden", Culture));
            // Inverted, the test expects Collapsed for UnsetValue even with "Hidden" as the
            // parameter, just as for the non-null "job".
            Assert.Equal(Visibility.Collapsed, new NullableToVisibilityConverter { IsInverse = true }.Convert(DependencyProperty.UnsetValue, null, "Hidden", Culture));
            Assert.Equal(Visibility.Collapsed, new NullableToVisibilityConverter { IsInverse = true }.Convert("job", null, null, Culture));

            // The Online target shows the element, and the inverted converter shows it for Local.
            Assert.Equal(Visibility.Visible, new JobTargetToBrowseOnlineConverter().Convert(JobTarget.Online, null, null, Culture));
            Assert.Equal(Visibility.Visible, new JobTargetToBrowseOnlineConverter { IsInverse = true }.Convert(JobTarget.Local, null, null, Culture));
        }

        [Fact]
        public void Date_converter_gives_the_part_asked_for()
        {
            var converter = new DateTimeConverter();
            // The expected text is built with ToShortTimeString and ToShortDateString, which use
            // the current culture; the parameters "Time" and "date" differ in case and both must
            // be recognized.
            var earlier = DateTime.Now.Date.AddDays(-3).AddHours(9.5);

            Assert.Equal(earlier.ToShortTimeString(), converter.Convert(earlier, null, "Time", Culture));
            Assert.Equal(earlier.ToShortDateString(), converter.Convert(earlier, null, "date", Culture));
            // With no parameter, the result is the date and the time joined by one space.
            Assert.Equal(earlier.ToShortDateString() + " " + earlier.ToShortTimeString(), converter.Convert(earlier, null, null, Culture));
        }

        [Fact]
        public void Validation_rules_fail_on_missing_input_before_their_own_check()
        {
            Assert.False(new EmptyInputRule().Validate(null, Culture).IsValid);
            Assert.False(new EmptyInputRule().Validate(string.Empty, Culture).IsValid);
            // A single space passes, so EmptyInputRule fails only null and empty strings.
            Assert.True(new EmptyInputRule().Validate(" ", Culture).IsValid);

            // Null gets its own error text before any check of the address.
            Assert.Equal("NULL source!", new UrlValidationRule().Validate(null, Culture).ErrorContent);
            Assert.False(new UrlValidationRule().Validate("not an address", Culture).IsValid);
            Assert.True(new UrlValidationRule().Validate("https://dav.example.org/remote.php", Culture).IsValid);

        }
    }
}
