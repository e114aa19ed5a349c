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
    }
}
