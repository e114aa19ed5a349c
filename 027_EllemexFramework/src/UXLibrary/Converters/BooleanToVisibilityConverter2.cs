using System;
using System.Windows;

namespace Ellemex.Framework.UXLibrary.Converters
{
    /// <summary>
    /// Convert a <see cref="bool"/> to <see cref="Visibility"/> element
    /// </summary>
    public sealed class BooleanToVisibilityConverter2 : BooleanConverter<Visibility>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BooleanToVisibilityConverter2"/> class.
        /// </summary>
        public BooleanToVisibilityConverter2()
            : base(Visibility.Visible, Visibility.Collapsed)
        { }
    }
}
