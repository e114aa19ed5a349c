using System;
using System.Collections.Generic;
using System.Windows;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Registers elements under a name so that code elsewhere can find them (e.g. the main window,
    /// the taskbar's create button). An element is held weakly: a closed window is not kept alive.
    /// </summary>
    public static class RegisterElementHelper
    {
        private static readonly Dictionary<string, WeakReference> elements = new Dictionary<string, WeakReference>();

        public static readonly DependencyProperty RegisterElementNameProperty =
            DependencyProperty.RegisterAttached("RegisterElementName", typeof(string), typeof(RegisterElementHelper), new FrameworkPropertyMetadata(null, OnRegisterElementNameChanged));

        public static void SetRegisterElementName(DependencyObject element, string value)
        {
            element.SetValue(RegisterElementNameProperty, value);
        }

        /// <summary>
        /// The element last registered under the name, or null.
        /// </summary>
        public static object FindElement(string name)
        {
            if (name == null)
            {
                return null;
            }

            lock (elements)
            {
                WeakReference reference;
                return elements.TryGetValue(name, out reference) ? reference.Target : null;
            }
        }

        private static void OnRegisterElementNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            lock (elements)
            {
                var oldName = e.OldValue as string;
                WeakReference reference;
                if (oldName != null && elements.TryGetValue(oldName, out reference) && ReferenceEquals(reference.Target, d))
                {
                    elements.Remove(oldName);
                }

                var newName = e.NewValue as string;
                if (newName != null)
                {
                    elements[newName] = new WeakReference(d);
                }
            }
        }
    }
}
