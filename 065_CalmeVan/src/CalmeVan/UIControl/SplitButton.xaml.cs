using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace CalmeVan.UIControl
{
    /// <summary>
    /// This control represents a button with a split context menu.
    /// When user presses such button he receives possibility to press 
    /// one of system commands provided by control's context menu. 
    /// </summary>
    [ContentProperty("Items"), DefaultProperty("Items")]
    public partial class SplitButton : Button
    {
        #region Protected Methods

        #region Instance Constructor

        /// <summary>
        /// Is called when new instance of SplitButton class is being constructed.
        /// </summary> 
        public SplitButton()
        {
            InitializeComponent();

            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
        }

        #endregion

        /// <summary>
        /// Is called when instance of SplitButton is loaded.
        /// </summary> 
        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            // Handlers are attached on load and removed on unload, so a button that is loaded
            // repeatedly does not stack duplicate subscriptions.
            Click += self_Click;
            PreviewMouseLeftButtonDown += self_PreviewMouseLeftButtonDown;

            if (ContextMenu == null)
            {
                ContextMenu = new ContextMenu();
            }
            ContextMenu.Closed += ContextMenu_Closed;
            ContextMenu.PlacementTarget = this;
            // MousePoint placement would open the menu wherever the user clicked; the menu is
            // pinned below the button instead.
            if (ContextMenu.Placement == System.Windows.Controls.Primitives.PlacementMode.MousePoint)
            {
                ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            }
        }

        /// <summary>
        /// Is called when instance of SplitButton is unloaded.
        /// </summary>        
        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            Click -= self_Click;
            PreviewMouseLeftButtonDown -= self_PreviewMouseLeftButtonDown;

            if (ContextMenu != null)
            {
                ContextMenu.Closed -= ContextMenu_Closed;
            }
        }

        /// <summary>
        /// Closing the menu by any means clears the flag so the button behaves normally again.
        /// </summary>
        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            IsContextMenuButtonPressed = false;
        }

        /// <summary>
        /// Is called when instance of button is clicked.
        /// </summary>        
        private void self_Click(object sender, RoutedEventArgs e)
        {
            // Clicks raised by menu items bubble up as Click on this button; only a click whose
            // source is the button itself goes on to outside handlers.
            e.Handled = !ReferenceEquals(e.OriginalSource, this);
        }

        /// <summary>
        /// Is called when the mouse left button is pressed over button.
        /// </summary>  
        private void self_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // While the menu is flagged open, a left press on the button is swallowed so it does
            // not also click the button.
            e.Handled = IsContextMenuButtonPressed;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets context menu's item collection.
        /// </summary>
        public ItemCollection Items
        {
            // Creates the context menu on first use if none was given from outside.
            get
            {
                if (ContextMenu == null)
                {
                    ContextMenu = new ContextMenu();
                }
                return ContextMenu.Items;
            }
        }

        /// <summary>
        /// Override this method to hook up mouse right button down and let 
        /// nothing of it happen in the end.
        /// Is called when the right mouse button is pressed.
        /// </summary>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            e.Handled = true;
        }

        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            e.Handled = true;
        }

        /// <summary>
        /// Gets \ sets dependency property IsContextMenuButtonPressed's value.
        /// </summary>
        public bool IsContextMenuButtonPressed
        {
            get { return (bool)GetValue(IsContextMenuButtonPressedProperty); }
            set { SetValue(IsContextMenuButtonPressedProperty, value); }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Is called when a key is pressed.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            // Up or Down opens the menu from the keyboard and Escape closes it; other keys get
            // normal button handling.
            if ((e.Key == Key.Up) || (e.Key == Key.Down))
            {
                ContextMenu.IsOpen = true;
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Escape)
            {
                ContextMenu.IsOpen = false;
                e.Handled = true;
                return;
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Is called when a property value is changed.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Setting the flag to true opens the menu; setting it to false does not close it.
            if (e.Property == IsContextMenuButtonPressedProperty && IsContextMenuButtonPressed)
            {
                ContextMenu.IsOpen = true;
            }
        }

        #endregion

        #region Dependency Properties
        /// <summary>
        /// Define IsContextMenuButtonPressed property
        /// </summary>
        public static readonly DependencyProperty IsContextMenuButtonPressedProperty =
            DependencyProperty.Register("IsContextMenuButtonPressed", typeof(bool), typeof(SplitButton));

        #endregion
    }
}
