/*
 * Abstracts a picker entry with its name, key, URI, icons and required thread apartment. Its
 * Populate method passes child entries to a PopulateCallback.
 */
using System;
using System.Windows.Media;
using System.Threading;

namespace Ellemex.Framework.Picker.DataModel
{
    internal interface IFile
    {
        string DisplayName { get; }

        bool IsFolder { get; }

        string Key { get; }

        Uri Uri { get; }

        ImageSource SmallIcon { get; }

        ImageSource SmallIconOpen { get; }

        ApartmentState WorkApartmentState { get; }

        void Populate(PopulateCallback callback);
    }
}
