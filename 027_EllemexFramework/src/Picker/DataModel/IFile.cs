/*
 * Describes a browsable item: its names, location, icons and folder flag, a Populate method that
 * reports through a callback, and an apartment state for that work.
 */
using System.Windows.Media;
using System;
using System.Threading;

namespace Ellemex.Framework.Picker.DataModel
{
    interface IFile
    {
        string DisplayName { get; }
        bool IsFolder { get; }
        string Key { get; }
        Uri Uri { get; }
        string NetWorkPath { get; }
        ImageSource SmallIcon { get; }
        ImageSource SmallIconOpen { get; }
        ApartmentState WorkApartmentState { get; }

        void Populate(PopulateCallback callback);
    }
}
