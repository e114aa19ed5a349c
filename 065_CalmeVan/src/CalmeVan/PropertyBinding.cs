/*
 * Wraps a WPF data binding in a standalone DependencyObject. The constructor binds its Value
 * property to a path on a source object. The property's change callback turns each change into a
 * typed ValueChanged event with old and new values. Dispose clears the binding, so the source
 * stops pushing updates.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace CalmeVan
{
    /// <summary>
    /// Provides a two way binding for a dependency object.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class PropertyBinding<T> : DependencyObject, IDisposable
    {
        /// <summary>
        /// The metadata callback is static, so it reaches the instance through the DependencyObject
        /// argument and casts the boxed values to T.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(T), typeof(PropertyBinding<T>), new PropertyMetadata(Value_Changed));

        private bool disposed;

        #region Constructors and Destructor

        /// <summary>
        /// Path-only constructors bind OneWay; for TwoWay, the mode must be passed explicitly.
        /// </summary>
        public PropertyBinding(object source, string path)
            : this(source, BindingMode.OneWay, path)
        {
        }

        public PropertyBinding(object source, params DependencyProperty[] propertyPath)
            : this(source, GetPathFromProperties(propertyPath))
        {
        }

        public PropertyBinding(object source, BindingMode mode, params DependencyProperty[] propertyPath)
            : this(source, mode, GetPathFromProperties(propertyPath))
        {
        }

        public PropertyBinding(object source, BindingMode mode, string path)
        {
            // The binding takes effect at once, so the source's initial value is applied during
            // construction, before any ValueChanged handler can be attached.
            BindingOperations.SetBinding(this, ValueProperty, new Binding(path) { Source = source, Mode = mode });
        }

        #endregion

        #region Properties

        public T Value
        {
            get
            {
                return (T)this.GetValue(ValueProperty);
            }
            set
            {
                this.SetValue(ValueProperty, value);
            }
        }

        #endregion

        #region Events

        public event EventHandler<PropertyChangedEventArgs<T>> ValueChanged;

        private static void Value_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PropertyBinding<T>)d).Value_Changed((T)e.OldValue, (T)e.NewValue);
        }

        private void Value_Changed(T oldValue, T newValue)
        {
            if (this.ValueChanged != null)
            {
                this.ValueChanged(this, new PropertyChangedEventArgs<T> { OldValue = oldValue, NewValue = newValue });
            }
        }
        #endregion

        #region Methods
        #region Private Methods

        /// <summary>
        /// Joins the properties' registered names with dots: [Parent, Width] gives "Parent.Width",
        /// and an empty array gives an empty path.
        /// </summary>
        private static string GetPathFromProperties(DependencyProperty[] propertyPath)
        {
            string[] pathNames = propertyPath.Select(item => item.Name).ToArray();
            return string.Join(".", pathNames);
        }

        /// <summary>
        /// Dispose of the binding.
        /// </summary>
        /// <param name="disposing">Indicates if dispose should free up resources that are currently in use.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag ensures that repeated Dispose calls clear the binding only once.
            if (disposing && !disposed)
            {
                BindingOperations.ClearBinding(this, ValueProperty);

                this.disposed = true;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Dispose of the binding.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Provides the strongly typed values of the old and new value when a property changes.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class PropertyChangedEventArgs<T> : EventArgs
    {
        #region Properties

        public T OldValue { get; internal set; }

        public T NewValue { get; internal set; }

        #endregion
    }
}
