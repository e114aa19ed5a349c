using System;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Opens the data-services object behind a URI under one of its interfaces
    /// (INMDSCreateStream, INMDSGetObjectThumbnail2, ...).
    /// </summary>
    public static class UriAccessFactory
    {
        public static T OpenUriAs<T>(Uri uri) where T : class
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }
            T accessor = new NMDataServicesLib.DataServiceObjectClass(uri) as T;
            if (accessor == null)
            {
                throw new NotSupportedException(string.Format("{0} can't be opened as {1}.", uri, typeof(T).Name));
            }
            return accessor;
        }

        /// <summary>
        /// Opens the entry <paramref name="id"/> of the directory behind <paramref name="accessor"/>
        /// (any of its data-services interfaces) as <typeparamref name="T"/>; a null id opens the
        /// directory itself.
        /// </summary>
        public static T GetAccessorForId<T>(object accessor, string id) where T : class
        {
            var source = accessor as NMDataServicesLib.INMDSDirEntrySourceInfo;
            if (source == null)
            {
                throw new ArgumentException("The accessor is no data-services object.", "accessor");
            }
            Uri directoryUri = new Uri(source.GetUri());
            if (id == null)
            {
                return OpenUriAs<T>(directoryUri);
            }
            string directory = directoryUri.AbsoluteUri;
            if (!directory.EndsWith("/", StringComparison.Ordinal))
            {
                directory += "/";
            }
            return OpenUriAs<T>(new Uri(new Uri(directory), Uri.EscapeDataString(id)));
        }
    }
}
