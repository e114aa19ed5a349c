using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Ellemex.Framework.Oops;
using Ellemex.Framework.Policy;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Ellemex.MediaLibrary
{
    /// <summary>
    /// The shared media-management components that every library adapter is built on. They are the
    /// MEF exports of the framework's assemblies beside the program (Ellemex.Framework.*: the thumbnail
    /// providers of Ellemex.Framework.GlobalThumbnailProvider, the metadata provider, ...), composed once on
    /// first use, with the configuration they import: the running licensed application's id, no
    /// policy parameters, and this process's end of the library's broadcast channel (one SimpleIpc,
    /// also handed out as ISimpleBroadcast). A component that no assembly exports is null.
    /// </summary>
    public static class SmmComponents
    {
        private static readonly Guid ChannelId = new Guid("5D0C4B7E-3A51-4F0B-9C2E-7E1A6B2F8D43");
        private static readonly object sync = new object();
        private static CompositionContainer container;
        private static SimpleIpc ipc;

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
                    ipc.Dispose();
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
                    container = new CompositionContainer(new DirectoryCatalog(folder, "Ellemex.Framework.*.dll"), true);
                    var application = Application.Current as ILicensedApplication;
                    container.ComposeExportedValue("SmmConfiguration.EllemexApplicationId", application == null ? 0 : (int)application.AppId);
                    container.ComposeExportedValue("SmmConfiguration.PolicyParameters", PolicyParameters.None);
                    ipc = new SimpleIpc(ChannelId, Process.GetCurrentProcess().Id);
                    container.ComposeExportedValue<ISimpleIpc>(ipc);
                    container.ComposeExportedValue<ISimpleBroadcast>(ipc);
                }
                return container.GetExportedValueOrDefault<T>();
            }
        }
    }
}
