/*
 * Runs a bindable OverCommand when the pointer moves onto the button, instead of waiting for a
 * click. While the button is loaded, a DependencyPropertyDescriptor watches IsMouseOver. Each
 * change runs OverCommand with OverCommandParameter if the pointer is now over the button and
 * CanExecute allows it. Leaving the button runs nothing.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SelleVan.Common
{
    /// <summary>
    /// a button with commands excute on mouse over instead of mouse left button down.
    /// </summary>
    public class OverButton : Button
    {
        static OverButton()
        {
            // Both properties default to null, so the handler does nothing until a command is set.
            OverCommandProperty = DependencyProperty.Register("OverCommand", typeof(ICommand), typeof(OverButton), new PropertyMetadata(null));
            OverCommandParameterProperty = DependencyProperty.Register("OverCommandParameter", typeof(object), typeof(OverButton), new PropertyMetadata(null));
            // The default style key makes WPF look up a style keyed by OverButton instead of
            // Button's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OverButton), new FrameworkPropertyMetadata(typeof(OverButton)));

        }

        public OverButton()
        {
            // Handlers attached through DependencyPropertyDescriptor hold a strong reference to
            // the button, so they are attached while loaded and removed when unloaded.
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs args)
        {
            var descriptor = DependencyPropertyDescriptor.FromProperty(OverButton.IsMouseOverProperty, typeof(OverButton));
            // Loaded can fire again after Unloaded, so the handler is removed before it is added
            // to keep a single subscription.
            descriptor.RemoveValueChanged(this, OnIsMouseOverChanged);
            descriptor.AddValueChanged(this, OnIsMouseOverChanged);
        }

        private void OnUnloaded(object sender, RoutedEventArgs args)
        {
            DependencyPropertyDescriptor.FromProperty(OverButton.IsMouseOverProperty, typeof(OverButton)).RemoveValueChanged(this, OnIsMouseOverChanged);
        }

        private void OnIsMouseOverChanged(object sender, EventArgs args)
        {
            // The check uses the current IsMouseOver, so only the change to true runs the command.
            if (this.IsMouseOver && this.OverCommand != null && this.OverCommand.CanExecute(this.OverCommandParameter))
            {
                // press down
                this.OverCommand.Execute(this.OverCommandParameter);
            }
        }

        public ICommand OverCommand
        {
            get
            {
                return (ICommand)GetValue(OverCommandProperty);
            }
            set
            {
                SetValue(OverCommandProperty, value);
            }
        }

        public object OverCommandParameter
        {
            get
            {
                return GetValue(OverCommandParameterProperty);
            }
            set
            {
                SetValue(OverCommandParameterProperty, value);
            }
        }

        public static readonly DependencyProperty OverCommandProperty;

        public static readonly DependencyProperty OverCommandParameterProperty;
    }
}
