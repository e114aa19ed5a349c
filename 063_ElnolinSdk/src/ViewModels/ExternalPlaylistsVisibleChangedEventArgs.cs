/*
 * Event data holding one settable bool, Value, supplied when the args are constructed.
 */
using System;

namespace Elnolin.Sdk.ViewModels
{
    public class ExternalPlaylistsVisibleChangedEventArgs : EventArgs
    {
        public ExternalPlaylistsVisibleChangedEventArgs(bool value)
        {
            this.Value = value;
        }

        public bool Value { get; set; }
    }
}
