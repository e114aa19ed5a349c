/*
 * Gives a context menu item two header texts and shows one or the other according to a bound
 * value. SetHeader replaces the base header with a Grid holding both TextBlocks in the same cell,
 * each with its own visibility binding on one shared path.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Elnolin.Sdk.Composition
{
    using Ellemex.Library.Converters;

    public class ToggleContextMenuItemFactory : ContextMenuItemFactory
    {
        public string ToggledHeader { get; set; }

        public Binding ToggleBinding { get; set; }

        protected override void SetHeader(MenuItem instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            // Only the path and converter of ToggleBinding are reused; other settings on it such
            // as Source or Mode are not carried over, and a missing binding or path binds to the
            // data context itself through ".".
            IValueConverter valueConverter = (ToggleBinding == null) ? null : ToggleBinding.Converter;
            string path = (ToggleBinding != null && ToggleBinding.Path != null) ? ToggleBinding.Path.Path : ".";

            // The two chains differ only by NotConverter, so for a boolean result one text is
            // visible and the other collapsed. Example: value true makes the toggled text visible
            // and the untoggled text collapsed.
            var untoggledBindingVisibility = new Binding(path)
                                              {
                                                  Converter =
                                                      FactoryHelper.GetCompositeConverter(valueConverter, new NotConverter(),
                                                                                          new BooleanToVisibilityConverter())
                                              };
            var toggledBindingVisibility = new Binding(path)
                                              {
                                                  Converter =
                                                      FactoryHelper.GetCompositeConverter(valueConverter,
                                                                                          new BooleanToVisibilityConverter())
                                              };

            // Create wrapper
            var headerWrapper = new Grid();

            // Untoggled header
            var untoggledHeaderText = new TextBlock { Text = Header };
            untoggledHeaderText.SetBinding(UIElement.VisibilityProperty, untoggledBindingVisibility);

            // Toggled header
            var toggledHeaderText = new TextBlock { Text = ToggledHeader };
            toggledHeaderText.SetBinding(UIElement.VisibilityProperty, toggledBindingVisibility);

            // Create Header
            headerWrapper.Children.Add(untoggledHeaderText);
            headerWrapper.Children.Add(toggledHeaderText);
            
            instance.Header = headerWrapper;
        }
    }
}
