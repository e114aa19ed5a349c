/*
 * IFile implementation for a single named item with a URI. It reports itself as a non-folder and
 * uses its display name as the key until another key is set. It carries settable icons and follows
 * the standard dispose pattern, with an empty overridable Dispose(bool) for derived types that
 * hold resources.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Media;

namespace Ellemex.Framework.Picker.DataModel
{
    internal class FileSystemFileData : IFile, IDisposable
    {
        private string key;
        private readonly string displayName;
        
        internal FileSystemFileData(string displayName, Uri uri) : this(displayName)
        {
            Uri = uri;
        }

        /// <summary>
        /// Leaves Uri unset; derived types assign it through the protected setter.
        /// </summary>
        protected FileSystemFileData(string displayName)
        {
            this.displayName = displayName;
        }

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
            get
            {
                return this.displayName;
            }
        }

        public Uri Uri
        {
            get;
            protected set;
        }

        public string NetWorkPath
        {
            get;
            protected set;
        }

        public virtual bool IsFolder
        {
            get
            {
                return false;
            }
        }

        public string Key
        {
            get
            {
                // Until a key is assigned, the display name serves as the key, so two such items
                // with the same name share a key.
                return this.key ?? this.displayName;
            }
            protected set
            {
                this.key = value;
            }
        }

        public ImageSource SmallIcon { get; set; }
        
        public ImageSource SmallIconOpen { get; set; }

        public ApartmentState WorkApartmentState
        {
            get
            {
                // FolderItemDataModel.BeginPopulate gives its loading thread this apartment state.
                return ApartmentState.STA;
            }
        }

        public virtual void Populate(PopulateCallback callback)
        {
            // Population is meant for folders only; here it reports a failure through Trace and
            // loads nothing.
            Trace.Fail("Trying to populate a file!");
        }
    }
}
