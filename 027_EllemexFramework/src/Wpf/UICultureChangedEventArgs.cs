/*
 * Carries the new UI culture to handlers of a culture change; the value is fixed at construction.
 */
using System;
using System.Globalization;

namespace Ellemex.Framework.Wpf
{
    public class UICultureChangedEventArgs : EventArgs
    {
        public UICultureChangedEventArgs(CultureInfo culture)
        {
            Culture = culture;
        }

        public CultureInfo Culture { get; private set; }
    }
}
