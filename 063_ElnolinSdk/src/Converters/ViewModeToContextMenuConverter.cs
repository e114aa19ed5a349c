using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Automation;
using Elnolin.Sdk.Helper;


namespace Elnolin.Sdk.Converters
{
    /// <summary>
    /// Looks up the context menu for a view key and wraps its items in a new ContextMenu, or
    /// returns null when the key has no items.
    /// </summary>
    public class ViewModeToContextMenuConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //make sure it's a string or token e.g. AllAlbumsCollectionView
            var key = value == null ? null : (value as string ?? value.ToString());

            if (key == null)
            {
                return null;
            }

            // for some MenuItems, only the parameter differs, e.g. tracks in audio artist view have an extra context menu.
            // So, in this case, an optional parameter  overrides the value.
            if (parameter != null)
            {
                // The parameter is appended as "key-parameter", so the same view key can map to
                // different item lists.
                key = key + "-" + parameter;
            }

            var items = ContextMenuHelper.GetMenuItems(key);

            if (items.Any())
            {
                var menu = new ContextMenu();
                // The automation id carries the full key, including any parameter suffix, so UI
                // automation can tell the menus apart.
                menu.SetValue(AutomationProperties.AutomationIdProperty, "ContextMenu." + key);
                menu.ItemsSource = items;
                return menu;
            }
            // Returning null rather than an empty menu means the element shows no context menu at
            // all.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }


    /// <summary>
    /// Create Simple ContextMenu for MHList Item
    /// </summary>
    public class ViewModeToContextMenuWithDataContextConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        #region Static
        /// <summary>
        /// Static, so the reflection lookup runs once per process and every converter instance
        /// shares the result.
        /// </summary>
        private static bool? shallHaveContextMenu;
        #endregion
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            if (values.Length < 2)
            {
                throw new ArgumentException("values.Length < 2");
            }

            //make sure it's a string or token e.g. AllAlbumsCollectionView
            if (values[0] == null)
            {
                return null;
            }

            if (!this.ShallAppHaveContextMenu)
            {
                return null;
            }

            // Non-string values are turned into keys through ToString, such as an enum token.
            var key = values[0] as string ?? values[0].ToString();

            // for some MenuItems, only the parameter differs, e.g. tracks in audio artist view have an extra context menu.
            // So, in this case, an optional parameter  overrides the value.
            if (parameter != null)
            {
                key = key + "-" + parameter;
            }

            var items = ContextMenuHelper.GetMenuItems(key);

            if (items.Count() == 0)
                return null;

            var menu = new ContextMenu();
            menu.SetValue(AutomationProperties.AutomationIdProperty, "ContextMenu." + key);
            menu.ItemsSource = items;

            // The menu is not in the visual tree of values[1], so it would not inherit
            // DataContext; this binding takes it from values[1] one way.
            BindingOperations.SetBinding(menu, FrameworkElement.DataContextProperty,
               new Binding("DataContext") { Source = values[1], Mode = BindingMode.OneWay });

            return menu;
        }
        /// <summary>
        /// Reads a public readable "ShallHaveContextMenu" property from the running Application
        /// subclass by reflection, defaulting to true when there is no application or no such
        /// property.
        /// </summary>
        private bool ShallAppHaveContextMenu
        {
            get
            {
                if (!shallHaveContextMenu.HasValue)
                {
                    shallHaveContextMenu = true; // default to true
                    var app = System.Windows.Application.Current;
                    if (app != null)
                    {
                        var props = app.GetType().GetProperties();
                        foreach (var prop in props)
                        {
                            if (prop.CanRead && prop.Name == "ShallHaveContextMenu")
                            {
                                // The cast throws if the property is not a bool. The cached value
                                // was already set to true before this, so a failure here still
                                // leaves true in the cache.
                                shallHaveContextMenu = (bool)prop.GetValue(app, null);
                                break;
                            }
                        }
                    }
                }
                return shallHaveContextMenu.Value;
            }
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
        #endregion
    }
}
