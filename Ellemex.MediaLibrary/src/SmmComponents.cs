using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Ellemex.MediaLibrary
{
    /// <summary>
    /// The shared media-management components that every library adapter is built on. They are the
    /// MEF exports of the assemblies beside the program (the thumbnail providers of
    /// Ellemex.Framework.GlobalThumbnailProvider, the metadata provider, ...), composed once on
    /// first use. A component that no assembly exports is null.
    /// </summary>
    public static class SmmComponents
    {
        private static readonly object sync = new object();
        private static CompositionContainer container;

        public static ISimpleIpc SimpleIpc
        {
            get { return Get<ISimpleIpc>(); }
        }

        public static IGlobalMetadataProvider GlobalMetadataProvider
        {
            get { return Get<IGlobalMetadataProvider>(); }
        }

        public static IGlobalThumbnailProvider GlobalThumbnailProvider
        {
            get { return Get<IGlobalThumbnailProvider>(); }
        }

        public static IGlobalStreamThumbnailProvider GlobalStreamThumbnailProvider
        {
            get { return Get<IGlobalStreamThumbnailProvider>(); }
        }

        public static IObjectIdPathMapper PathMapper
        {
            get { return Get<IObjectIdPathMapper>(); }
        }

        public static ISharedIndexedFolderSettings SharedIndexerSettings
        {
            get { return Get<ISharedIndexedFolderSettings>(); }
        }

        /// <summary>
        /// Releases the components; a later use composes them again.
        /// </summary>
        public static void Shutdown()
        {
            lock (sync)
            {
                if (container != null)
                {
                    container.Dispose();
                    container = null;
                }
            }
        }

        private static T Get<T>() where T : class
        {
            lock (sync)
            {
                if (container == null)
                {
                    var folder = AppDomain.CurrentDomain.BaseDirectory;
                    var catalog = new AggregateCatalog(new DirectoryCatalog(folder, "*.dll"), new DirectoryCatalog(folder, "*.exe"));
                    container = new CompositionContainer(catalog, true);
                }
                return container.GetExportedValueOrDefault<T>();
            }
        }
    }
}
