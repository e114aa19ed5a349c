/*
 * Menu item that opens its submenu while the pointer is over it and closes it when the pointer
 * leaves, with no click needed, and that uses FloatMenuItem for its own children.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Controls.Primitives;

namespace SelleVan.Common
{
    public class FloatMenuItem : MenuItem
    {
        public FloatMenuItem()
        {
            // Watches IsMouseOver for this instance through its property descriptor, so hovering
            // drives IsSubmenuOpen.
            DependencyPropertyDescriptor.FromProperty(IsMouseOverProperty, typeof(FloatMenuItem))
                .AddValueChanged(this, OnIsMouseOverChanged);
        }

        void OnIsMouseOverChanged(object sender, EventArgs args)
        {
            if (IsMouseOver)
            {
                if (IsSubmenuOpen == false)
                    IsSubmenuOpen = true;
            }
            else
            {
                if (IsSubmenuOpen == true)
                    IsSubmenuOpen = false;
            }
        }


        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return (item is FloatMenuItem);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new FloatMenuItem();
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Header roles swallow the press, so a click does not toggle a submenu that hover
            // already controls.
            if (Role == MenuItemRole.TopLevelHeader ||
                Role == MenuItemRole.SubmenuHeader)
            {
                e.Handled = true;
            }
            else
            {
                // A top-level item captures the mouse on press so the matching release can be
                // recognised.
                if (Role == MenuItemRole.TopLevelItem)
                    Mouse.Capture(this);
                else
                    base.OnPreviewMouseLeftButtonDown(e);
            }
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (Role == MenuItemRole.TopLevelItem)
            {
                // The click reaches base only when this item still holds the capture from its own
                // press; a release whose press started elsewhere is marked handled and dropped.
                if (Mouse.Captured == this)
                {
                    Mouse.Capture(null);
                    base.OnPreviewMouseLeftButtonUp(e);
                }
                else
                    e.Handled = true;
            }
            else
                base.OnPreviewMouseLeftButtonUp(e);
        }
    }
}
