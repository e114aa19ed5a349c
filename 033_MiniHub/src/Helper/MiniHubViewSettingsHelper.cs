using System;
using System.IO;
using Elnolin.Sdk.Helper;

namespace MiniHub.Helper
{
    /// <summary>
    /// The view settings of the browser's views (thumbnail size, display mode, sorting), by view
    /// name, kept in the browser's own ViewSettings.xml. Views bind to
    /// Settings[view name].Property.
    /// </summary>
    public class MiniHubViewSettingsHelper
    {
        private static readonly Lazy<MiniHubViewSettingsHelper> instance = new Lazy<MiniHubViewSettingsHelper>(() => new MiniHubViewSettingsHelper());

        private readonly ViewSettingCollection collection;

        private MiniHubViewSettingsHelper()
        {
            collection = new ViewSettingCollection(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ellemex", "MediaBrowser", "ViewSettings.xml"));
            Settings = new ViewSettingIndexer(collection);
        }

        public static MiniHubViewSettingsHelper Instance
        {
            get { return instance.Value; }
        }

        /// <summary>
        /// The settings collection itself.
        /// </summary>
        public static ViewSettingCollection Value
        {
            get { return Instance.collection; }
        }

        /// <summary>
        /// The setting of a view by its name (a new one shows tiles).
        /// </summary>
        public ViewSettingIndexer Settings { get; private set; }

        public class ViewSettingIndexer
        {
            private readonly ViewSettingCollection collection;

            internal ViewSettingIndexer(ViewSettingCollection collection)
            {
                this.collection = collection;
            }

            public ViewSetting this[string view]
            {
                get { return collection.GetSettingDefaultTile(view); }
            }
        }
    }
}
