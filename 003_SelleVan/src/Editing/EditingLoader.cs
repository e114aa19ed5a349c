/*
 * Builds the editing title for a session and drives its asynchronous load. PreSetting or
 * PreLoad(TitleLoadInfo) stores the movie setting, the title options and, when a compressed
 * project string is given, the deserialized project. PreLoad() then creates an EditTitle with an
 * advanced-mode EditItem, registers it with EditingSolution.Manager and sets the status to
 * loading. LoadAsync waits for CategoryManager to finish initializing, then either hands the
 * stored project to a MovieLoader or finishes at once through LoadCompleted. LoadCompleted
 * switches the status to editing and publishes EditingLoadedEvent on the WPF dispatcher. Clear
 * then resets the stored state for the next load.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Serialization;
using SelleVan.Assets.Interface;
using SelleVan.AssetsManager;
using SelleVan.Common;
using SelleVan.Editing.Interface;
using SelleVan.Editing.Serialization;
using SelleVan.Movie.Interface;
using SelleVan.MovieOption;
using SelleVan.MovieOption.Interface;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan.Editing
{
    public class EditingLoader
    {
        /// <summary>
        /// Set only by PreLoad(TitleLoadInfo) from its NVStream. When it is non-null, LoadAsync
        /// starts a project load instead of completing immediately.
        /// </summary>
        private EditingProject editingProject;
        private IMovieSetting preSetting;
        private TitleOptions projectOption;
        private MovieLoader movieLoader;

        /// <summary>
        /// Stores values that the next PreLoad() reads, so it must be called before PreLoad().
        /// Clear nulls both values after every completed load.
        /// </summary>
        public void PreSetting(IMovieSetting setting, TitleOptions option)
        {
            this.preSetting = setting;
            this.projectOption = option;
        }

        /// <summary>
        /// The host's title: its options, and its saved project (NVStream), which LoadAsync then
        /// loads. Then the title is built as by PreLoad().
        /// </summary>
        public void PreLoad(TitleLoadInfo info)
        {
            // A null info is allowed: the title is then built only from what PreSetting stored.
            if (info != null)
            {
                // Options replace the stored ones only when present, so options from PreSetting
                // survive when info.Options is null.
                if (info.Options != null)
                {
                    this.projectOption = info.Options;
                }
                // With a null or empty NVStream the stored project stays as it was, which is null
                // after Clear. LoadAsync then completes without loading a project.
                if (!string.IsNullOrEmpty(info.NVStream))
                {
                    this.editingProject = GetEditingProject(info.NVStream);
                }
            }
            PreLoad();
        }

        public void PreLoad()
        {
            try
            {
                EditTitle editTitle = new EditTitle();
                // The title is registered before its AdvMovie exists, and the CurrentTitle setter
                // adds it to the manager's title list.
                EditingSolution.Manager.SetCurrentTitle(editTitle);
                editTitle.AdvMovie = new EditItem();
                // Each title gets its own undo history keyed by a fresh GUID, with MaxSize set to
                // 50.
                editTitle.AdvMovie.History = new History(Guid.NewGuid().ToString());
                editTitle.AdvMovie.History.MaxSize = 50;
                editTitle.AdvMovie.Setting = new MovieSetting(preSetting);
                // When the tracker option names a video path, the setting copied from preSetting
                // is overridden from the tracker option.
                if (!string.IsNullOrEmpty(EditingSolution.TrackerOption.video.path))
                {
                    (editTitle.AdvMovie.Setting as MovieSetting).SetSettingFromTrackerOption(EditingSolution.TrackerOption);
                }
                editTitle.ActiveMode = MovieMode.AdvancedMode;
                editTitle.ProjectOption = projectOption;
                // CreateAdvMovie builds the timeline and library here because AdvMovie.Movie is
                // still null on a new EditItem.
                EditingSolution.Manager.CreateAdvMovie(editTitle);
                EditingSolution.Manager.SetEditingStatus(EditingStatus.IsInLoading);
                // ActiveMode was just set to AdvancedMode, so the advanced setting is the one that
                // gets logged.
                NVTrace.TraceOutput("Movie Setting: {0}", new object[]
                {
                    editTitle.ActiveMode == MovieMode.AdvancedMode ? editTitle.AdvMovie.Setting.ToString() : editTitle.EasyMovie.Setting.ToString()
                });
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, leaving a partly built title, unless editing
                // debug is enabled.
                NVTrace.ExceptionOutput(ex);
                if (EditingSolution.Configuration.Debug.IsEditingDebugEnable)
                {
                    throw ex;
                }
            }
        }


        /// <summary>
        /// IsProject reports whether a project load was started by this call. While CategoryManager
        /// is uninitialized, the method subscribes and returns false. The retry from the handler
        /// discards its own flag, so the original caller never sees true in that case.
        /// </summary>
        public void LoadAsync(ref bool IsProject)
        {
            IsProject = false;
            if (!CategoryManager.Instance.IsInitialized)
            {
                CategoryManager.Instance.InitializeCompleted += new EventHandler(CategoryManager_InitializeCompleted);
                return;
            }
            if (isNeedLoad && this.editingProject != null)
            {
                this.movieLoader = new MovieLoader();
                this.movieLoader.LoadNVProjectAsync(this.editingProject);
                IsProject = true;
                return;
            }
            // With no stored project, loading completes immediately with NoError and no file list.
            this.LoadCompleted(SelleVan.Editing.Interface.LoadError.NoError, null);
        }

        private void CategoryManager_InitializeCompleted(object sender, EventArgs e)
        {
            bool isProject = false;
            // Unsubscribing before the retry ensures the handler runs only once per subscription.
            CategoryManager.Instance.InitializeCompleted -= new EventHandler(this.CategoryManager_InitializeCompleted);
            LoadAsync(ref isProject);
        }

        /// <summary>
        /// Any error value other than zero is logged together with the offending files. The status
        /// change and the event are still delivered.
        /// </summary>
        internal void LoadCompleted(SelleVan.Editing.Interface.LoadError error, IList<string> files)
        {
            if (error != 0)
            {
                NVTrace.ErrorOutput("There are errors on loading movie: {0}", new object[]
				{
					error.ToString()
				});
                if (files != null && files.Count > 0)
                {
                    foreach (string text in files)
                    {
                        NVTrace.TraceOutput("Error file: {0}", new object[]
						{
							text
						});
                    }
                }
            }
            // The status change and the event are queued on the UI dispatcher at Normal priority.
            // Clear below runs first, so subscribers run after the loader's state has been reset.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                EditingSolution.Manager.SetEditingStatus(EditingStatus.IsInEditing);
                EditingSolution.GetEvent<EditingLoadedEvent>().Publish(new EditingLoadedEventArgs(error, files));
            }));
            this.Clear();
        }

        public void Clear()
        {
            this.editingProject = null;
            this.preSetting = null;
            this.projectOption = null;
            // Re-arming isNeedLoad lets the next LoadAsync load a project again.
            this.isNeedLoad = true;
            this.movieLoader = null;
        }

        /// <summary>
        /// Performs the reverse of EditingSaver's NVStream encoding: it decompresses the string to
        /// bytes and XML-deserializes an EditingProject. Deserialization errors are rethrown, and a
        /// root of another type yields null.
        /// </summary>
        private EditingProject GetEditingProject(string stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            EditingProject editingProject = null;
            MemoryStream memoryStream = new MemoryStream(Compression.DecompressStringToBytes(stream));
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(EditingProject));
                editingProject = (xmlSerializer.Deserialize(memoryStream) as EditingProject);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return editingProject;
        }

        /// <summary>
        /// Maps stored timeline formats back to a MovieSetting. PAL stays PAL, and every other TV
        /// format, including SECAM and Custom, becomes NTSC.
        /// </summary>
        private MovieSetting GetMevieSetting(string name, TimelineVideoFormat vFormat, TimelineAudioFormat aFormat)
        {
            return new MovieSetting
            {
                MovieName = name,
                AspectRatio = VMDAspectRatio.FromAspectRatio(vFormat.AspectRatio),
                FrameRate = VMDFrameRate.FromDouble(vFormat.CustomFps),
                Resolution = VMDResolution.FromInt(vFormat.Width, vFormat.Height),
                SampleFormat = VMDSampleFormat.FromSampleFormat((vFormat.TVFormat == TVFormat.PAL) ? SampleFormat.PAL : SampleFormat.NTSC),
                SamplingRate = VMDSamplingRate.FromInt(aFormat.SampleRate),
                AudioChannel = VMDAudioChannel.FromAudioChannel(aFormat.Channel)
            };
        }
        private bool isNeedLoad = true;
    }
}
