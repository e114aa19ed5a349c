/*
 * Abstract content control that stores its items in an ItemsSource dependency property and calls
 * the virtual CreateContainer hook each time that property changes, so subclasses rebuild their
 * visuals from the list.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Elnolin.Sdk.Controls
{
    public abstract class DragDropControlBase : ContentControl
    {
        public int MaxVisibleChildren { get; set; }
        public Size StackOffset { get; set; }

        public static readonly DependencyProperty HiddenItemsCountProperty =
            DependencyProperty.Register("HiddenItemsCount", typeof(int), typeof(DragDropControlBase));

        public int HiddenItemsCount
        {
            get { return (int)GetValue(HiddenItemsCountProperty); }
            set { SetValue(HiddenItemsCountProperty, value); }
        }

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(List<object>), typeof(DragDropControlBase),
                new FrameworkPropertyMetadata(ItemsSource_Changed));

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public List<object> ItemsSource
        {
            get { return (List<object>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Runs only when ItemsSource receives a different list reference, null included; adding to
        /// or removing from the same List raises nothing, so the hook does not rerun.
        /// </summary>
        private static void ItemsSource_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender != null)
            {
                ((DragDropControlBase)sender).CreateContainer();
            }
        }

        /// <summary>
        /// Empty by default; overrides must cope with a null ItemsSource.
        /// </summary>
        protected virtual void CreateContainer()
        {
        }
    }
}
