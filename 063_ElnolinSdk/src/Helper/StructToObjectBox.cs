/*
 * Wraps a value type in a reference object that raises PropertyChanged when its Value changes, so
 * one instance can be handed out and shared while edits to the wrapped struct still reach
 * listeners.
 */
namespace Elnolin.Sdk.Helper
{
    using System;
    using System.ComponentModel;

    public class StructToObjectBox<T> : INotifyPropertyChanged where T : struct
    {
        private T backValue;

        public T Value
        {
            get
            {
                return this.backValue;
            }

            set
            {
                // Uses the struct's Equals, so setting an equal value raises nothing.
                if (!this.backValue.Equals(value))
                {
                    this.backValue = value;
                    this.ReportPropertiesChanged(nameof(this.Value));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void ReportPropertiesChanged(params string[] properties)
        {
            if (properties == null)
            {
                throw new ArgumentNullException(nameof(properties));
            }

            // The handler is copied to a local before the null check; a null array throws, and
            // each name gets its own event.
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                foreach (string property in properties)
                {
                    propertyChanged(this, new PropertyChangedEventArgs(property));
                }
            }
        }
    }
}
