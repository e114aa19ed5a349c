/*
 * Lets subscribers receive DataChanged events carrying FileDataChangedEventArgs.
 */
using System;

namespace Ellemex.Framework.Picker.DataModel
{
    internal interface INotifyFileDataChanged
    {
        event EventHandler<FileDataChangedEventArgs> DataChanged;
    }
}
