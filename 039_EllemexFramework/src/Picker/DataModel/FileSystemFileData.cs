/*
 * IFile for a plain file: it holds the display name and Uri, reports itself as not a folder, and
 * cannot be populated. Derived classes may override IsFolder and Populate, set Key, NetWorkPath
 * and Uri, and add cleanup through the virtual Dispose(bool). Both Dispose and the finalizer reach
 * that method.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace Ellemex.Framework.Picker.DataModel
{
    class FileSystemFileData : IFile, IDisposable
    {
        private string key;
        private readonly string displayName;

        internal FileSystemFileData(string displayName, Uri uri)
            : this(displayName)
        {
            Uri = uri;
        }

        protected FileSystemFileData(string displayName)
        {
            this.displayName = displayName;
        }
        #region IFile Members
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~FileSystemFileData()
        {
            Dispose(false);
        }

        public string DisplayName
        {
            get { return displayName; }
        }

        public Uri Uri { get; protected set; }

        public string NetWorkPath { get; protected set; }

        public virtual bool IsFolder
        {
            get { return false; }
        }

        public string Key
        {
            get
            {
                // When no derived class has set Key, it falls back to the display name on first
                // read. For example, a file shown as report.txt gets the Key report.txt.
                if (key == null)
                    key = displayName;

                return key;
            }
            protected set { key = value; }
        }

        public System.Windows.Media.ImageSource SmallIcon { get; set; }

        public System.Windows.Media.ImageSource SmallIconOpen { get; set; }

        public ApartmentState WorkApartmentState
        {
            // FolderItemDataModel.BeginPopulate starts its worker thread in this apartment.
            get { return ApartmentState.STA; }
        }

        public virtual void Populate(PopulateCallback callback)
        {
            //log it as failure because only folders can be populated
            Trace.Fail("Trying to populate a file!");
        }
        #endregion
    }
}
