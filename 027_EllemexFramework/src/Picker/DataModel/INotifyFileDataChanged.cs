/*
 * Defines the reasons an item can change (rename, delete, add) and an event a source raises to
 * report such changes.
 */
using System;

namespace Ellemex.Framework.Picker.DataModel
{
    enum FileDataChangedReason
    {
        Renamed, Deleted, Added
    }
    interface INotifyFileDataChanged
    {
        event EventHandler<FileDataChangedEventArgs> DataChanged;
    }
}
