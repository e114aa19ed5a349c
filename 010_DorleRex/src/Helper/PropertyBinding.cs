namespace DorleRex.Helper
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Simplifies creating binding for dependency properties
    /// </summary>
    /// <typeparam name="T">The type of the bound property</typeparam>
    public class PropertyBinding<T>
        : DependencyObject, IDisposable
    {
        /// <summary>
        /// Backing store reference
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(T),
            typeof(PropertyBinding<T>),
            new PropertyMetadata(Value_Changed));

        /// <summary>
        /// Occurs when the <see cref="Value"/> property has been changed
        /// </summary>
        public event EventHandler<PropertyChangedEventArgs<T>> ValueChanged;

        /// <summary>
        /// Set once the binding is cleared, so a second Dispose does nothing.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyBinding{T}"/> class.
        /// </summary>
        /// <param name="source">The source of the binding</param>
        /// <param name="path">The path of the binding</param>
        public PropertyBinding(object source, string path)
        : this(source, BindingMode.OneWay, path)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyBinding{T}"/> class.
        /// </summary>
        /// <param name="source">The source of the binding</param>
        /// <param name="propertyPath">The property path of the binding</param>
        public PropertyBinding(object source, params DependencyProperty[] propertyPath)
            : this(source, GetPathFromProperties(propertyPath))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyBinding{T}"/> class.
        /// </summary>
        /// <param name="source">The source of the binding</param>
        /// <param name="mode">Defines if binding is one-way or two-way</param>
        /// <param name="propertyPath">The property path of the binding</param>
        public PropertyBinding(object source, BindingMode mode, params DependencyProperty[] propertyPath)
            : this(source, mode, GetPathFromProperties(propertyPath))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyBinding{T}"/> class.
        /// </summary>
        /// <param name="source">The source of the binding</param>
        /// <param name="mode">Defines if binding is one-way or two-way</param>
        /// <param name="path">The path of the binding</param>
        public PropertyBinding(object source, BindingMode mode, string path)
        {
            // OneWay by default. With TwoWay, setting Value writes back to the source path.
            BindingOperations.SetBinding(
                this,
                ValueProperty,
                new Binding(path)
                {
                    Source = source,
                    Mode = mode,
                });
        }

        /// <summary>
        /// Gets the value of the binding
        /// </summary>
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

        private static void Value_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PropertyBinding<T> binding = (PropertyBinding<T>)d;

            // Casting to T fails when the bound value is null and T is a value type, or when the
            // value is of another type.
            binding.Value_Changed((T)e.OldValue, (T)e.NewValue);
        }

        private void Value_Changed(T oldValue, T newValue)
        {
            // Any code in a PropertyChangedCallback is critical, therefore if an exception
            // is thrown in the ValueChanged event handlers, this will cause a crash
            if (this.ValueChanged != null)
            {
                this.ValueChanged(this, new PropertyChangedEventArgs<T>() { OldValue = oldValue, NewValue = newValue });
            }
        }

        private static string GetPathFromProperties(DependencyProperty[] propertyPath)
        {
            // Each property's Name is joined with dots, e.g. [Width, Height] gives "Width.Height".
            // Attached properties are not written in parenthesized form.
            string[] path = propertyPath.Select(item => item.Name).ToArray();
            return string.Join(".", path);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!this.disposed)
                {
                    // Use Clear to avoid leaking in WPF, due to a WPF bug
                    BindingOperations.ClearBinding(this, ValueProperty);

                    this.disposed = true;
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public class PropertyChangedEventArgs<T> : EventArgs
    {
        public T OldValue { get; internal set; }

        public T NewValue { get; internal set; }
    }
}
