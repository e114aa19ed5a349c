/*
 * An element whose Value is Source, or Fallback when Source is null, recomputed by UpdateValue
 * whenever either input changes.
 */
using System.Windows;

namespace Ellemex.Framework.UXLibrary.Controls
{
    public class NullFallback : InvisibleHelperElement
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof (string), typeof (NullFallback),
                                        new PropertyMetadata(UpdateValue));

        public static readonly DependencyProperty FallbackProperty =
            DependencyProperty.Register("Fallback", typeof (string), typeof (NullFallback),
                                        new PropertyMetadata(UpdateValue));

        /// <summary>
        /// Has no callback, so a Value set directly lasts only until Source or Fallback next
        /// changes. It stays null until either is first set.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof (string), typeof (NullFallback));

        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public string Fallback
        {
            get { return (string)GetValue(FallbackProperty); }
            set { SetValue(FallbackProperty, value); }
        }

        /// <summary>
        /// Gets the current value of the element.
        /// </summary>
        /// <remarks>
        /// <para>If <see cref="Source"/> is null <see cref="Fallback"/> will be used as a fallback.</para>
        /// </remarks>
        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Both properties' metadata share this callback, so it ignores e and reads the current
        /// values of both.
        /// </summary>
        private static void UpdateValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var self = (NullFallback) d;
            // Only null falls back. A null Source with Fallback "n/a" gives "n/a", but an empty
            // Source gives an empty Value.
            self.Value = self.Source ?? self.Fallback;
        }
    }
}
