/*
 * Declares a bubbling routed event, NcHitTest, and its argument type, whose settable HitTest
 * integer travels with the event up the element tree.
 */
using System;
using System.Windows;

namespace Elnolin.Helper
{
    internal static class NcHitTest
    {
        public static readonly RoutedEvent NcHitTestEvent =
            EventManager.RegisterRoutedEvent("NcHitTest", RoutingStrategy.Bubble, typeof(EventHandler<NcHitTestEventArgs>), typeof(NcHitTest));

    }

    internal class NcHitTestEventArgs : RoutedEventArgs
    {
        public NcHitTestEventArgs()
        {
            // Binding the event here lets callers raise these arguments directly.
            this.RoutedEvent = NcHitTest.NcHitTestEvent;
        }

        public Int32 HitTest { get; set; }
    }
}
