using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// The view settings of every view, by view name, kept as XML in the user's roaming application
    /// data folder. A view asked for the first time gets a new setting; every change is saved.
    /// </summary>
    public class ViewSettingCollection
    {
        private const string FileName = "ViewSettings.xml";
        private const string VideoDefaultView = "Main.VideoDefault";

        private readonly object syncRoot = new object();
        private readonly string filePath;
        private readonly Dictionary<string, ViewSetting> settings;

        public ViewSettingCollection()
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ellemex", "MediaHub", FileName))
        {
        }

        public ViewSettingCollection(string filePath)
        {
            this.filePath = filePath;
            this.settings = Load(filePath).ToDictionary(setting => setting.View, StringComparer.Ordinal);
        }

        /// <summary>
        /// The setting of the view; a new one shows details.
        /// </summary>
        public ViewSetting GetSettingDefaultDetail(string view)
        {
            return GetSetting(view, MediaItemDisplayMode.Detail);
        }

        /// <summary>
        /// The setting of the view; a new one shows tiles.
        /// </summary>
        public ViewSetting GetSettingDefaultTile(string view)
        {
            return GetSetting(view, MediaItemDisplayMode.Tile);
        }

        /// <summary>
        /// The setting the video views share.
        /// </summary>
        public ViewSetting GetSettingVideoDefault()
        {
            return GetSetting(VideoDefaultView, MediaItemDisplayMode.Tile);
        }

        public string GetSortingColumns(string view)
        {
            return GetSettingDefaultTile(view).SortingColumns;
        }

        public void SetSortingColumns(string view, string value)
        {
            GetSettingDefaultTile(view).SortingColumns = value;
            Save();
        }

        public MediaItemDisplayMode GetMediaItemDisplayMode(string view)
        {
            return GetSettingDefaultTile(view).MediaItemDisplayMode.GetValueOrDefault();
        }

        public void SetMediaItemDisplayMode(string view, MediaItemDisplayMode value)
        {
            GetSettingDefaultTile(view).MediaItemDisplayMode = value;
            Save();
        }

        /// <summary>
        /// The thumbnail size of the view; 0 where none was chosen.
        /// </summary>
        public double GetThumbnailSize(string view)
        {
            return GetSettingDefaultTile(view).ThumbnailSize.GetValueOrDefault();
        }

        public void SetThumbnailSize(string view, double value)
        {
            GetSettingDefaultTile(view).ThumbnailSize = value;
            Save();
        }

        /// <summary>
        /// Writes every setting to the file.
        /// </summary>
        public void Save()
        {
            lock (syncRoot)
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                    using (var stream = File.Create(filePath))
                    {
                        new XmlSerializer(typeof(List<ViewSetting>)).Serialize(stream, settings.Values.ToList());
                    }
                }
                catch (IOException e)
                {
                    Trace.TraceError(e.Message);
                }
                catch (UnauthorizedAccessException e)
                {
                    Trace.TraceError(e.Message);
                }
            }
        }

        private ViewSetting GetSetting(string view, MediaItemDisplayMode displayMode)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }

            lock (syncRoot)
            {
                ViewSetting setting;
                if (!settings.TryGetValue(view, out setting))
                {
                    setting = new ViewSetting { View = view, MediaItemDisplayMode = displayMode };
                    settings.Add(view, setting);
                }

                return setting;
            }
        }

        private static IEnumerable<ViewSetting> Load(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    using (var stream = File.OpenRead(filePath))
                    {
                        var loaded = (List<ViewSetting>)new XmlSerializer(typeof(List<ViewSetting>)).Deserialize(stream);
                        return loaded.Where(setting => setting.View != null).GroupBy(setting => setting.View).Select(group => group.Last());
                    }
                }
            }
            catch (IOException e)
            {
                Trace.TraceError(e.Message);
            }
            catch (InvalidOperationException e)
            {
                // The file is not a list of view settings: the views start anew.
                Trace.TraceError(e.Message);
            }

            return Enumerable.Empty<ViewSetting>();
        }
    }
}
