/*
 * Keeps the most-recent-first list of project files for the home screen and persists it as XML in
 * Projects.xml under the app data folder. Each RecentProject exposes commands that call back into
 * the RecentProjectsManager singleton to open or remove itself. Every add, move to top or removal
 * rewrites the whole file. Load must run before any save, because it reads the maximum count;
 * until then the limit is 0 and Save writes no paths.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Xml.Serialization;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.EditingUI;

namespace SelleVan
{
    /// <summary>
    /// Represents recent project model.
    /// </summary>
    class RecentProject : IRecentProject
    {
        public RecentProject(string path)
        {
            FullPath = path;
        }

        public string FullPath { get; set; }

        /// <summary>
        /// A new DelegateCommand is built on every read of this property.
        /// </summary>
        public ICommand OpenRecentProjectCommand
        {
            get
            {
                return new DelegateCommand<object>(OpenRecentProject);
            }
        }

        public ICommand RemoveRecentProjectCommand
        {
            get
            {
                return new DelegateCommand<object>(RemoveRecentProject);
            }
        }

        public void OpenRecentProject(object sender)
        {
            SingletonObject<RecentProjectsManager>.Instance.OpenProject(this);
        }

        public void RemoveRecentProject(object sender)
        {
            SingletonObject<RecentProjectsManager>.Instance.RemoveProject(this);
        }
    }

    /// <summary>
    /// Represents recent project manager.
    /// </summary>
    public class RecentProjectsManager : SingletonObject<RecentProjectsManager>
    {
        private string _projectsPath = AppData.AppDataFolder + "\\Projects.xml";

        /// <summary>
        /// Read from configuration in Load. Save writes only this many leading entries, while the
        /// in-memory list can be longer.
        /// </summary>
        private int _maxCount;



        public ObservableCollection<IRecentProject> Projects { get; private set; }

        RecentProjectsManager()
        {
            Projects = new ObservableCollection<IRecentProject>();
        }

        /// <summary>
        /// Move to top.
        /// </summary>
        /// <param name="oldIndex"></param>
        private void MoveToTop(int oldIndex)
        {
            // An entry already at the top needs neither a move nor a save.
            if (oldIndex == 0)
            {
                return;
            }

            Projects.Move(oldIndex, 0);
            Save();
        }

        /// <summary>
        /// Remove project.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public bool RemoveProject(IRecentProject project)
        {
            // Saves even when the project was not in the list and Remove returned false.
            bool r = Projects.Remove(project);
            Save();

            return r;
        }

        /// <summary>
        /// Open recent project.
        /// </summary>
        /// <param name="project">Aim project file path.</param>
        public void OpenProject(IRecentProject project)
        {
            string path = project.FullPath;

            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            // Set before the open command so the timeline treats this as the first setting of an
            // opened project.
            TimelineSetting.IsFirstTimelineSetting = true;
            TimelineSetting.IsProject = true;

            GAnalyticsHelper.Instance.TrackEvent("Level 3", "Open Ellemex Video project", "General", "Home screen");

            // Clear MTProjectManager.
            SingletonObject<MTProjectManager>.Instance.ClearAll();

            // The path is copied to unmanaged UTF-16 memory for the AMC open command.
            bool r = AMCMethods.CommandHandler(AMCCommandId.MainOpenMtProject, Marshal.StringToHGlobalUni(path), IntPtr.Zero);

            // if not exist, remove from recent. Call CommandOpenNVCProject will release path buffer.
            if (!File.Exists(project.FullPath))
            {
                RemoveProject(project);
                return;
            }

            // The extension check ignores case, so Demo.NVC also becomes the auto-load project.
            // Configuration is saved only when the value changes.
            if (r && Path.GetExtension(path).ToLower() == ".nvc")
            {
                if (AppSolution.Configuration.Projects.AutoLoadProject != path)
                {
                    AppSolution.Configuration.Projects.AutoLoadProject = path;
                    AppSolution.Configuration.Save();
                }
            }

            MoveToTop(Projects.IndexOf(project));
        }

        /// <summary>
        /// Accepts only .nvc paths. A path already listed, compared case-insensitively, is moved to
        /// the top instead of being duplicated; for example, adding C:\P\A.nvc when c:\p\a.nvc is
        /// listed moves that entry. A new path goes to index 0 and the list is saved.
        /// </summary>
        public void Add(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            var ext = Path.GetExtension(path).ToLower();

            if (ext != ".nvc")
            {
                return;
            }

            foreach (var p in Projects)
            {
                if (p.FullPath.ToLower().CompareTo(path.ToLower()) == 0)
                {
                    MoveToTop(Projects.IndexOf(p));
                    return;
                }
            }

            var pr = new RecentProject(path);
            Projects.Insert(0, pr);

            Save();
        }

        /// <summary>
        /// Returns false with the list untouched when the file is missing or deserializes to null.
        /// On success the list is replaced in file order. Any exception is traced and returns
        /// false.
        /// </summary>
        public bool Load()
        {
            _maxCount = AppSolution.Configuration.Projects.MaxProjectsCount;

            try
            {
                SerializableProjects result = null;
                if (File.Exists(_projectsPath))
                {
                    using (var fileStream = new FileStream(_projectsPath, FileMode.Open))
                    {
                        fileStream.Seek(0, SeekOrigin.Begin);

                        var xml = new XmlSerializer(typeof(SerializableProjects));
                        result = xml.Deserialize(fileStream) as SerializableProjects;
                        fileStream.Close();
                    }
                }

                if (result == null)
                {
                    return false;
                }

                Projects.Clear();

                for (var i = 0; i < result.FullPaths.Length; i++)
                {
                    Projects.Add(new RecentProject(result.FullPaths[i]));
                }
            }
            catch (System.Exception ex)
            {
                Trace.TraceError(ex.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Serializes into memory before opening the file with FileMode.Create, so a serialization
        /// error leaves the previous file intact. For example, 12 projects with _maxCount 10 write
        /// the first 10. Returns false on any exception.
        /// </summary>
        public bool Save()
        {
            try
            {
                using (var memStream = new MemoryStream())
                {

                    var serializeProject = new SerializableProjects();

                    var count = Projects.Count > _maxCount ? _maxCount : Projects.Count;

                    serializeProject.FullPaths = new string[count];

                    for (var i = 0; i < count; i++)
                    {
                        serializeProject.FullPaths[i] = Projects[i].FullPath;
                    }

                    var xml = new XmlSerializer(typeof(SerializableProjects));
                    xml.Serialize(memStream, serializeProject);

                    memStream.Seek(0, SeekOrigin.Begin);

                    using (var xmlFile = new FileStream(_projectsPath, FileMode.Create, FileAccess.ReadWrite))
                    {
                        xmlFile.Write(memStream.ToArray(), 0, (int)memStream.Length);
                    }
                }
            }
            catch (System.Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Represents Serializable projects.
    /// </summary>
    public class SerializableProjects : SerializableObject
    {
        /// <summary>
        /// Current dialog box definition version.
        /// </summary>
        private const int DEFINITIONVERSION = 1;

        /// <summary>
        /// Each new instance is stamped with the current definition version. DefinitionVersion
        /// itself is kept out of the XML.
        /// </summary>
        public SerializableProjects()
        {
            Version = DEFINITIONVERSION;
        }

        /// <summary>
        /// Full paths.
        /// Note : File extension must be nvc.
        /// </summary>
        public string[] FullPaths;

        [XmlIgnore]
        public override int DefinitionVersion
        {
            get { return DEFINITIONVERSION; }
        }
    }
}
