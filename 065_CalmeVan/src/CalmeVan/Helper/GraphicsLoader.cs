using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using CalmeVan.Resources;
using CalmeVan.ViewModels;

namespace CalmeVan.Helper
{
    /// <summary>
    /// The clip art catalogue, loaded once in the background from the ClipArt folder beside the
    /// program: one subfolder per category (Bubbles, Fields, Frames, Lines, Vignettes), each image
    /// file in it one clip art named after the file. ClipArts stays null until the load has
    /// finished; LoadCompleted is raised then.
    /// </summary>
    public class GraphicsLoader
    {
        private static readonly GraphicsLoader instance = new GraphicsLoader();

        public static GraphicsLoader Instance
        {
            get { return instance; }
        }

        private readonly BackgroundWorker worker = new BackgroundWorker();

        public event RunWorkerCompletedEventHandler LoadCompleted;

        public bool IsInitialized { get; private set; }

        public ObservableCollection<ClipArt> ClipArts { get; private set; }

        public string ClipArtFolder { get; set; }

        private GraphicsLoader()
        {
            ClipArtFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ClipArt");
            worker.DoWork += (sender, e) => e.Result = Load(ClipArtFolder);
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
        }

        /// <summary>
        /// Starts the load; a call while one runs, or after it has finished, does nothing.
        /// </summary>
        public void LoadAsync()
        {
            if (IsInitialized || worker.IsBusy)
                return;
            worker.RunWorkerAsync();
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MHStackTrace.Instance.Trace(e.Error);
                ClipArts = new ObservableCollection<ClipArt>();
            }
            else
            {
                ClipArts = new ObservableCollection<ClipArt>((List<ClipArt>)e.Result);
            }
            IsInitialized = true;

            LoadCompleted?.Invoke(this, e);
        }

        private static List<ClipArt> Load(string folder)
        {
            var categories = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "Bubbles", Strings.IDS_BUBBLES },
                { "Fields", Strings.IDS_FIELDS },
                { "Frames", Strings.IDS_FRAMES },
                { "Lines", Strings.IDS_LINES },
                { "Vignettes", Strings.IDS_VIGNETTES },
            };

            var clipArts = new List<ClipArt>();
            if (!Directory.Exists(folder))
                return clipArts;

            foreach (var directory in Directory.GetDirectories(folder))
            {
                string category;
                if (!categories.TryGetValue(Path.GetFileName(directory), out category))
                    continue;

                foreach (var file in Directory.GetFiles(directory).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
                {
                    string ext = Path.GetExtension(file);
                    if (!ClipArtPropertyViewModel.clipArtExtensions.Any(e => string.Compare(e.TrimStart('.'), ext.TrimStart('.'), StringComparison.OrdinalIgnoreCase) == 0))
                        continue;

                    clipArts.Add(new ClipArt
                    {
                        Name = Path.GetFileNameWithoutExtension(file),
                        AbsolutePath = file,
                        Category = category,
                        Thumbnail = LoadThumbnail(file),
                    });
                }
            }
            return clipArts;
        }

        /// <summary>
        /// A frozen picture of the file, so the UI thread can show it; none for SVG (drawn by the
        /// WIC helper when placed) or a file that can't be decoded.
        /// </summary>
        private static BitmapSource LoadThumbnail(string file)
        {
            if (string.Compare(Path.GetExtension(file), ".svg", StringComparison.OrdinalIgnoreCase) == 0)
                return null;
            try
            {
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.DecodePixelWidth = 96;
                bitmap.UriSource = new Uri(file);
                bitmap.EndInit();
                bitmap.Freeze();
                return bitmap;
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                return null;
            }
        }
    }
}
