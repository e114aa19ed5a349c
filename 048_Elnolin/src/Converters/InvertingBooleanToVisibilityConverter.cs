using System.Windows;
using Ellemex.Framework.UXLibrary.Converters;

namespace Elnolin.Converters
{
    /// <summary>
    /// Converts true to <see cref="Visibility.Collapsed"/> and false to <see cref="Visibility.Visible"/> (the hub's
    /// "InvertingBooleanToVisibilityConverter" resource).
    /// </summary>
    public sealed class InvertingBooleanToVisibilityConverter : BooleanConverter<Visibility>
    {
        public InvertingBooleanToVisibilityConverter()
            : base(Visibility.Collapsed, Visibility.Visible)
        {
        }
    }
}
