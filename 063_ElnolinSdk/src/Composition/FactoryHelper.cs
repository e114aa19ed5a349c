/*
 * Assembles converter chains for the composition factories, always returning a new composite even
 * when nothing is added to it.
 */
namespace Elnolin.Sdk.Composition
{
    using System.Windows.Data;

    using Ellemex.Library.Converters;

    internal static class FactoryHelper
    {
        /// <summary>
        /// The optional caller converter goes first, then the extra converters in argument order;
        /// ToggleContextMenuItemFactory uses this to put a binding's own converter before
        /// NotConverter and BooleanToVisibilityConverter.
        /// </summary>
        internal static IValueConverter GetCompositeConverter(IValueConverter valueConverter,
            params IValueConverter[] converters)
        {
            var compositeConverter = new CompositeConverter();

            if (valueConverter != null)
            {
                compositeConverter.Converters.Add(valueConverter);
            }

            foreach (var converter in converters)
            {
                compositeConverter.Converters.Add(converter);
            }

            return compositeConverter;
        }

        /// <summary>
        /// The multi-value converter is set only when non-null, and the single-value converters are
        /// appended after it in argument order.
        /// </summary>
        internal static IMultiValueConverter GetCompositeMultiValueConverter(
            IMultiValueConverter multiValueConverter,
            params IValueConverter[] converters)
        {
            var compositeConverter = new CompositeMultiValueConverter();
            if (multiValueConverter != null)
            {
                compositeConverter.MultiValueConverter = multiValueConverter;
            }

            foreach (var converter in converters)
            {
                compositeConverter.Converters.Add(converter);
            }

            return compositeConverter;
        }
    }
}
