/*
 * Provides one shared adapter for the device media library, built on LibraryAdapter with a fixed
 * set of constructor arguments. The nested Singleton holder builds that adapter in its static
 * constructor, which the runtime runs on the first read of Instance. When the base class reports a
 * library upgrade, the adapter stores the upgrade content between the old and new versions so
 * other code can read it afterwards. Trace marks record when each type is initialised and when the
 * instance is constructed.
 */
namespace Elnolin.DataModel
{
    using System.Collections.Generic;
    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using Ellemex.Library.Diagnostics;
    using Ellemex.MediaLibrary;

    public sealed class DeviceMediaLibraryAdapter : LibraryAdapter
    {
        static DeviceMediaLibraryAdapter()
        {
            Trace.SetMark(typeof(DeviceMediaLibraryAdapter).FullName + " (.cctor)");
        }

        /// <summary>
        /// Private, so the instance built by Singleton is the only way to get an adapter.
        /// </summary>
        private DeviceMediaLibraryAdapter()
            : base(
                "MediaHub_Device",
                false,
                LibraryFeatures.DefaultCaching,
                SmmComponents.SimpleIpc,
                SmmComponents.GlobalMetadataProvider,
                SmmComponents.GlobalStreamThumbnailProvider,
                SmmComponents.PathMapper)
        {
            Trace.SetMark(GetType().FullName + " (.ctor)");
        }

        public static DeviceMediaLibraryAdapter Instance
        {
            // The first read triggers Singleton's static constructor, which the runtime runs once,
            // so creation is deferred until first use and never repeated.
            get { return Singleton.Instance; }
        }

        /// <summary>
        /// Stays null until an upgrade event with a non-null argument arrives, and each later such
        /// event replaces it.
        /// </summary>
        public IEnumerable<UpgradeContent> UpgradeContent { get; private set; }

        public override bool ReportImmediately
        {
            get { return true; }
        }

        protected override void OnMediaLibraryUpgrading(MediaLibraryUpgradingEvent upgradingArgument)
        {
            // The base handler runs first and is called even when the argument is null.
            base.OnMediaLibraryUpgrading(upgradingArgument);

            if (upgradingArgument != null)
            {
                UpgradeContent = UpgradeInfoHelp.GetUpgradeContent(upgradingArgument.OldVersion, upgradingArgument.NewVersion, LibraryType.MediaSource);
            }
        }

        private static class Singleton
        {
            static Singleton()
            {
                Trace.SetMark(typeof(Singleton).FullName + " (.cctor)");
                Instance = new DeviceMediaLibraryAdapter();
            }

            public static DeviceMediaLibraryAdapter Instance { get; private set; }
        }
    }
}
