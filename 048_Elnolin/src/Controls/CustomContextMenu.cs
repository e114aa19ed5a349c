/*
 * A context menu acts as a genre picker over a tree of GracenoteGenre objects and keeps the chosen
 * name in its Text property. Clicking an item that has CanSelect set writes that genre's Name into
 * Text and closes the menu. When the menu opens, or a CustomPopup under one of its items opens,
 * selection at that level is rebuilt: SetCurrentItem clears IsSelected, then the entry on the path
 * to Text is marked. GetParent links clicked elements and popups to their MenuItem and
 * CustomContextMenu.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Elnolin.Controls
{
    /// <summary>
    /// Node of the genre tree. It raises PropertyChanged only for IsSelected, and only when the
    /// value actually changes, so repeated clears from SetCurrentItem send no extra notifications.
    /// </summary>
    public class GracenoteGenre : System.ComponentModel.INotifyPropertyChanged
    {
        public uint Id { get; set; }

        public string Name { get; set; }

        public uint Level { get; set; }

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;

                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsSelected"));
                }
            }
        }

        private Elnolin.Sdk.Helper.CustomObservableCollection<GracenoteGenre> subitems = new Elnolin.Sdk.Helper.CustomObservableCollection<GracenoteGenre>();
        public Elnolin.Sdk.Helper.CustomObservableCollection<GracenoteGenre> Subitems
        {
            get { return subitems; }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public override string ToString()
        {
            return Name;
        }
    }

    public class CustomContextMenu : System.Windows.Controls.ContextMenu
    {
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// Clears every genre below ItemsSource, then marks the top-level entry whose subtree holds
        /// the name in Text. For example, with Text "Jazz" and Blues containing Jazz, Blues is
        /// marked, and Jazz is marked only when Blues's popup opens. The clearing pass is needed
        /// because the second pass stops at the first match and leaves later siblings untouched.
        /// </summary>
        protected override void OnOpened(RoutedEventArgs e)
        {
            base.OnOpened(e);

            CustomMenuItem.SetCurrentItem(this.ItemsSource.OfType<GracenoteGenre>(), null);
            GracenoteGenre genre = CustomMenuItem.SetCurrentItem(this.ItemsSource.OfType<GracenoteGenre>(), Text);
            if (genre != null)
                genre.IsSelected = true;
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.RegisterAttached("Text", typeof(string), typeof(CustomContextMenu));
    }

    /// <summary>
    /// When the popup opens, it finds the hosting MenuItem and repeats the clear-then-mark pass
    /// over that item's child genres, using the enclosing CustomContextMenu's Text. Nothing happens
    /// if either ancestor is missing.
    /// </summary>
    public class CustomPopup : System.Windows.Controls.Primitives.Popup
    {
        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);

            MenuItem subMenuItem = CustomMenuItem.GetParent<MenuItem>(this);
            if (subMenuItem != null)
            {
                GracenoteGenre selectedGenre = (GracenoteGenre)subMenuItem.DataContext;

                CustomContextMenu ccm = CustomMenuItem.GetParent<CustomContextMenu>(subMenuItem);
                if (ccm != null)
                {
                    CustomMenuItem.SetCurrentItem(selectedGenre.Subitems.OfType<GracenoteGenre>(), null);
                    GracenoteGenre genre = CustomMenuItem.SetCurrentItem(selectedGenre.Subitems.OfType<GracenoteGenre>(), ccm.Text);
                    if (genre != null)
                        genre.IsSelected = true;
                }
            }
        }
    }

    public class CustomMenuItem : System.Windows.Controls.MenuItem
    {
        public static bool GetIsSelected(DependencyObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            return (bool)obj.GetValue(IsSelectedProperty);
        }

        /// <summary>
        /// SetCurrentValue changes the effective value without replacing a binding already on the
        /// property.
        /// </summary>
        public static void SetIsSelected(DependencyObject obj, Object value)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            obj.SetCurrentValue(IsSelectedProperty, value);
        }

        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.RegisterAttached("IsSelected", typeof(bool), typeof(CustomMenuItem),
                new PropertyMetadata(false, IsSelectedChangedCallback));

        /// <summary>
        /// Runs only on an actual change; true moves keyboard focus to the item, and false does
        /// nothing.
        /// </summary>
        private static void IsSelectedChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
                ((MenuItem)d).Focus();
        }

        public static bool GetCanSelect(DependencyObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            return (bool)obj.GetValue(CanSelectProperty);
        }

        public static void SetCanSelect(DependencyObject obj, Object value)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            obj.SetCurrentValue(CanSelectProperty, value);
        }

        public static readonly DependencyProperty CanSelectProperty =
            DependencyProperty.RegisterAttached("CanSelect", typeof(bool), typeof(CustomMenuItem),
                new PropertyMetadata(false, CanSelectChangedCallback));

        /// <summary>
        /// Hooks the click handler once CanSelect becomes true; turning it false does not unhook
        /// it.
        /// </summary>
        private static void CanSelectChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                ((MenuItem)d).PreviewMouseUp += MenuItem_PreviewMouseUp;
            }
        }

        /// <summary>
        /// The MenuItem is found from OriginalSource, not from the sender. Marking the event
        /// handled keeps it from reaching later handlers on its route.
        /// </summary>
        private static void MenuItem_PreviewMouseUp(Object sender, MouseButtonEventArgs e)
        {
            MenuItem menuItem = GetParent<MenuItem>(e.OriginalSource);
            if (menuItem != null)
            {
                CustomContextMenu ccm = GetParent<CustomContextMenu>(menuItem);
                if (ccm != null)
                {
                    ccm.Text = ((GracenoteGenre)menuItem.DataContext).Name;
                    ccm.IsOpen = false;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Tests the start object itself first, then climbs visual parents and falls back to the
        /// logical parent where there is no visual one; this lets the walk cross from popup content
        /// to the popup's owner. Returns null when the start is not a DependencyObject or when no T
        /// is found.
        /// </summary>
        public static T GetParent<T>(Object original) where T : class
        {
            DependencyObject item = original as DependencyObject;

            while (item != null)
            {
                T typedItem = item as T;

                if (typedItem != null)
                    return typedItem;

                DependencyObject tempItem = VisualTreeHelper.GetParent(item);

                if (tempItem == null)
                    item = LogicalTreeHelper.GetParent(item);
                else
                    item = tempItem;
            }

            return null;
        }

        /// <summary>
        /// For each item in order, searches its descendants before comparing its own Name, and
        /// returns the item at this level that is or contains the match, so only one entry per
        /// level gets marked. Items passed on the way are cleared. With null text nothing matches,
        /// so the whole tree is cleared and null is returned. With duplicate names, the first in
        /// depth-first order wins.
        /// </summary>
        public static GracenoteGenre SetCurrentItem(System.Collections.Generic.IEnumerable<GracenoteGenre> items, string text)
        {
            if (items == null)
                throw new ArgumentNullException("items");

            foreach (GracenoteGenre individualItem in items)
            {
                if (SetCurrentItem(individualItem.Subitems, text) != null)
                {
                    return individualItem;
                }
                else
                {
                    if (text != null && individualItem.Name == text)
                        return individualItem;

                    individualItem.IsSelected = false;
                }
            }

            return null;
        }
    }
}
