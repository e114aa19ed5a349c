/*
 * Plain settable holder for one file entry: naming and type fields, a metadata dictionary, the
 * media library File it maps to and its thumbnail state, with no behavior of its own.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Ellemex.Framework.MediaLibrary;

namespace Elnolin.Sdk.Helper
{
    public class FileItem
    {
        /// <summary>
        /// The dictionary is exposed and replaceable, so callers share whatever instance they
        /// assign.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public IDictionary<string, object> Metadata
        {
            get;
            set;
        }

        public string MediaKind
        {
            get;
            set;
        }
        public string Name
        {
            get;
            set;
        }
        public string Path
        {
            get;
            set;
        }
        public string MimeType
        {
            get;
            set;
        }
        public long Size
        {
            get;
            set;
        }
        public File File
        {
            get;
            set;
        }
        public ThumbnailState ThumbnailState
        {
            get;
            set;
        }
    }
}
