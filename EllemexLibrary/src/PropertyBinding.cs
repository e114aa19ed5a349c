using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Ellemex.Library
{
    /// <summary>
    /// Follows a property of a source object through a one-way binding: <see cref="Value"/> is the
    /// property's current value, and <see cref="ValueChanged"/> is raised whenever it changes.
    /// Dispose clears the binding.
    /// </summary>
    public class PropertyBinding<T> : DependencyObject, IDisposable
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(T), typeof(PropertyBinding<T>), new PropertyMetadata(default(T), OnValueChanged));

        private bool disposed;

        /// <summary>
        /// Binds to the property path (e.g. "CurrentViewModel.ContentViewMode") of the source.
        /// </summary>
        public PropertyBinding(object source, string path)
        {
            BindingOperations.SetBinding(this, ValueProperty, new Binding(path) { Source = source, Mode = BindingMode.OneWay });
        }

        /// <summary>
        /// Binds to the dependency properties of the source, one after the other.
        /// </summary>
        public PropertyBinding(object source, params DependencyProperty[] propertyPath)
            : this(source, string.Join(".", propertyPath.Select(property => property.Name)))
        {
        }

        public event EventHandler<PropertyChangedEventArgs<T>> ValueChanged;

        public T Value
        {
            get { return (T)GetValue(ValueProperty); }
        }

        public void Dispose()
        {
            if (!disposed)
            {
                disposed = true;
                BindingOperations.ClearBinding(this, ValueProperty);
            }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var binding = (PropertyBinding<T>)d;
            var handler = binding.ValueChanged;
            if (handler != null)
            {
                handler(binding, new PropertyChangedEventArgs<T>(ToValue(e.OldValue), ToValue(e.NewValue)));
            }
        }

        // An unset or mismatching value (e.g. null for a value type) counts as the default.
        private static T ToValue(object value)
        {
            return value is T ? (T)value : default(T);
        }
    }
}
