/*
 * Declares shared data-model contracts for the picker: reasons a file entry changed, the states a
 * folder goes through while it is populated, the file abstraction the view layer reads, and events
 * for data changes and stop requests.
 */
using System;
using SystemIO = System.IO;
using System.Threading;
using System.Windows.Media;

namespace Ellemex.Framework.Picker.DataModel
{
    internal enum FileDataChangedReason
    {
        Renamed,
        Deleted,
        Added,
    }

    enum FolderItemState
    {
        Initial,
        Populating,
        Ready,
        Aborted,
        Invalid,
    }

    interface IFile
    {
        string DisplayName { get; }
        bool IsFolder { get; }
        string Key { get; }
        Uri Uri { get; }
        string NetWorkPath { get; }
        ImageSource SmallIcon { get; }
        ImageSource SmallIconOpen { get; }
        System.Threading.ApartmentState WorkApartmentState { get; }

        void Populate(PopulateCallback callback);
    }

    interface INotifyFileDataChanged
    {
        event System.EventHandler<FileDataChangedEventArgs> DataChanged;
    }

    interface IPickerStopper
    {
        event StopEventHandler StopEvent;
    }
}
