/*
 * Watches a property of another DependencyObject by binding it one way onto its own Value, so the
 * static change callback of Value can raise a plain PropertyChanged event, after which subscribers
 * read Value. Dispose clears the binding.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Ellemex.Duplicate.Controls
{
    public class DependencyPropertyWatcher<T> : DependencyObject,IDisposable
    {
        /// <summary>
        /// Registered once per closed generic type, because the owner type differs for each T.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            name: "Value",
            propertyType: typeof(object),
            ownerType: typeof(DependencyPropertyWatcher <T>),
            typeMetadata: new PropertyMetadata(defaultValue: null, propertyChangedCallback: new PropertyChangedCallback(OnPropertyChanged)));

        /// <summary>
        /// Carries no old or new value. A change pushed while the constructor sets the binding
        /// finds no handler yet, so callers read the starting state themselves after subscribing.
        /// </summary>
        public event EventHandler PropertyChanged;

        public DependencyPropertyWatcher(DependencyObject target, string propertyPath)
        {
            Target = target;

            // 将绑定的目标属性设为Value，当值变动时会触发PropertyChanged事件
            BindingOperations.SetBinding(this, ValueProperty, new Binding
            {
                Source = target,
                Path = new PropertyPath(propertyPath),
                Mode = BindingMode.OneWay
            });
        }

        public DependencyObject Target
        {
            get;
            private set;
        }

        public T Value
        {
            get
            {
                return ((T)this.GetValue(ValueProperty));
            }
        }

        public static void OnPropertyChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            DependencyPropertyWatcher<T> watcher = (DependencyPropertyWatcher<T>)sender;

            // 发送PropertyChanged事件
            watcher.PropertyChanged?.Invoke(watcher, EventArgs.Empty);
        }

        public void Dispose()
        {
            ClearValue(ValueProperty);
        }
    }
}
