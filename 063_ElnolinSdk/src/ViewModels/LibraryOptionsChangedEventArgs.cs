/*
 * Carries a changed library option's name and its new Boolean value to event handlers.
 */
using System;

namespace Elnolin.Sdk.ViewModels
{
    public class LibraryOptionsChangedEventArgs : EventArgs
    {
        public LibraryOptionsChangedEventArgs(string propertyName, bool value)
        {
            Name = propertyName;
            Value = value;
        }

        public bool Value { get; set; }
        public string Name { get; set; }
    }
}
