using System.Windows;

namespace Ellemex.Framework.UXLibrary.Controls
{
    /// <summary>
    /// Defines an argument that can be included into a <see cref="NamedFormatHelper"/> element.
    /// </summary>
    public class NamedFormatArgument : FrameworkElement
    {
        /// <summary>
        /// Arguments with a null Key are skipped by a named format, but they still count by
        /// position for a positional Format.
        /// </summary>
        public static readonly DependencyProperty KeyProperty =
            DependencyProperty.Register("Key", typeof (string), typeof (NamedFormatArgument));

        /// <summary>
        /// The value is a string, so numeric or date specifiers in a positional format, such as
        /// {0:N2}, have no effect on it.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof (string), typeof (NamedFormatArgument));

        /// <summary>
        /// Gets or sets the key of the argument.
        /// </summary>
        public string Key
        {
            get { return (string)GetValue(KeyProperty); }
            set { SetValue(KeyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of the argument.
        /// </summary>
        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
    }
}
